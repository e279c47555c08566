/*
 * Declares a sound manager class whose only member is a static shared-instance field.
 */
using UnityEngine;

public class CSoundManager {
	public static CSoundManager instance;
}
