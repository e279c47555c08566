using UnityEngine;

/// <summary>
/// Shared base for event-screen marker components.
/// </summary>
public class ComponentBase : MonoBehaviour
{
	public static CEventScreen eventScreen;

	void Awake()
	{
		// Every instance overwrites the same static, so this panel path must exist.
		eventScreen = GameObject.Find ("UI Root (2D)/Camera/Event_Panel").GetComponent<CEventScreen>();
	} // End of Awake

	void Update() 
	{
	} // End of Update
} // End of ComponentBase
