/*
 * Holds interface state: a static instance, a spline start position, a target-bubble start view,
 * timed objects and the local player's disease.
 */
using System.Collections.Generic;
using UnityEngine;

public class CInterfaceManager {
	public static CInterfaceManager instance;

	public Vector3 splineStartPosition;

	public CountryView mpTargetBubbleStart;

	public List<TimedObject> aaObjects = new List<TimedObject>();

	public Disease localPlayerDisease;
}
