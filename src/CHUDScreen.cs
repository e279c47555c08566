/*
 * Holds a static shared-instance slot and the HUD's current interface mode.
 */
using UnityEngine;

public class CHUDScreen {
	public static CHUDScreen instance;

	public EHudMode HudInterfaceMode;
}
