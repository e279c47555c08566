/*
 * Keeps a static pool of deactivated GameObjects keyed by component type: Recycle parks an object
 * under its runtime type, and InstanciatePrefab<T> reuses the oldest parked object for T or
 * instantiates the prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecycleHelper : MonoBehaviour
{
	public static Dictionary<Type,List<GameObject>> buffer = new Dictionary<Type, List<GameObject>>();

	/// <summary>
	/// T must be the same runtime type that Recycle stored under, otherwise parked objects are
	/// never found.
	/// </summary>
	public static GameObject InstanciatePrefab<T>(GameObject prefab, Transform parent = null)
	{
		GameObject ret = null;
		Type type = typeof(T);
		if(buffer.ContainsKey(type) && buffer[type].Count>0)
		{
			ret = buffer[type][0];
			// A pooled object destroyed since (with its parent or scene) is dropped and a new one made below.
			if(ret != null)
				ret.SetActive(true);
			buffer[type].RemoveAt(0);
		}
		
		if(ret == null)
			ret = (GameObject)GameObject.Instantiate(prefab);
		
		// A reused or new object placed under a parent is reset to the parent's origin at unit
		// scale.
		if(parent != null)
		{
			ret.transform.parent = parent;
			ret.transform.localPosition = Vector3.zero;
			ret.transform.localScale = Vector3.one;
		}
		
		return ret;
	}
	
	public virtual void Recycle()
	{
		Type type = this.GetType();
		if(!buffer.ContainsKey(type))
			buffer[type] = new List<GameObject>();
		
		buffer[type].Add(this.gameObject);
		gameObject.SetActive(false);
	}
}
