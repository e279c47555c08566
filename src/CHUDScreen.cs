using UnityEngine;
using FlowCanvas;

public class CHUDScreen {
	public static CHUDScreen instance;

	public EHudMode HudInterfaceMode;
}
