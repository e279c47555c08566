/*
 * Options holder whose instance getter builds a fresh object on each read, always starting with
 * mbExtraPopups false.
 */
using UnityEngine;

public class COptionsManager {
	public bool mbExtraPopups = false;

	public static COptionsManager instance
	{
		get
		{
			return new COptionsManager();
		}
	}
}
