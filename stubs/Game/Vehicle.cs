// Stand-in for the game program (not rebuilt): a vehicle moving between countries (horde, plane, drone).
using System;

public class Vehicle
{
	public enum EVehicleType
	{
		ZombieHorde,
		Airplane
	}

	public enum EVehicleSubType
	{
		ApeLabPlane,
		MiniFort,
		TargetingDrone_Circular
	}

	private static int counter;

	public int id;
	public EVehicleType type;
	public EVehicleSubType subType;

	public Country currentCountry;
	public Country destination;
	public Country lastHordeCountry;

	public Disease actingDisease;

	public long[] apes;
	public long[] apesStashed;
	public float[] apesEnteringDead;
	public float[] apesHordeRatio;

	public static void ResetCounter(int value)
	{
		counter = value;
	}

	public void Destroy()
	{
		throw new NotImplementedException();
	}
}
