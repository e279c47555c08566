/*
 * Switches its game object off if active in the hierarchy, otherwise on.
 */
using UnityEngine;

public class MenuObjectToggle : MonoBehaviour
{
	private void SetObjectState()
	{
		base.gameObject.SetActive(!base.gameObject.activeInHierarchy);
	}
}
