// Stand-in for NGUI (a UI toolkit for Unity): NGUITools keeps AddChild (instantiate a prefab under a parent), SetActive/SetActiveSelf, FindInParents and the sound volume stored in PlayerPrefs "Sound".
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>NGUI's UI sound volume (0..1), kept in PlayerPrefs under "Sound".</summary>
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", Mathf.Clamp(value, 0f, 1f)); }
	}

	/// <summary>A copy of the prefab, made a child of parent with local position zero and scale one.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent.transform) : UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { SetActive(go, state); }

	public static void SetActiveSelf(GameObject go, bool state) { if (go && go.activeSelf != state) go.SetActive(state); }

	/// <summary>The first T on this transform or up its parents (never adds one), or null.</summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
			foreach (T c in t.GetComponents<T>()) return c;
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go ? FindInParents<T>(go.transform) : null; }

	internal static List<Transform> TableChildren(Transform parent, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t && t.gameObject.activeSelf) list.Add(t);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
