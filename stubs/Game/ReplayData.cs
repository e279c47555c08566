// Stand-in for the game program (not rebuilt): the record of a game kept for its replay.
using System;

public class ReplayData
{
	public enum ReplayEventType
	{
		VEHICLE_ARRIVED,
		DRONE_CIRCLE,
		DRONE_DESTROYED
	}

	public void AddEvent(ReplayEventType eventType, int diseaseTurn, int eventTurn, Disease disease, int vehicleId)
	{
		throw new NotImplementedException();
	}
}
