using System.Collections.Generic;
using UnityEngine;
using DiseaseUI;
using FlowCanvas;

/// <summary>
/// Holds interface state shared across screens; aaObjects starts empty and is never null.
/// </summary>
public class CInterfaceManager {

	public Vector3 splineStartPosition;

	public CountryView mpTargetBubbleStart;

	public List<TimedObject> aaObjects = new List<TimedObject>();

	public Disease localPlayerDisease;
}
