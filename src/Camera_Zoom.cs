/*
 * Holds a zoom factor value and a static shared-instance field.
 */
using UnityEngine;

public class Camera_Zoom {

	public float ZoomFactor;
	public static Camera_Zoom instance;
}
