using UnityEngine;

/// <summary>
/// Keeps the target at this object's position and mirrors this object's active state onto it.
/// </summary>
public class AnchorElementToMe : MonoBehaviour
{
	public Transform target;	//The element that will be moved to this object's location

	/// <summary>
	/// The position is copied in both Update and LateUpdate so the target also follows moves made
	/// later in the frame.
	/// </summary>
	void Update () 
	{
		target.transform.position = this.transform.position;	
	}

	void LateUpdate () 
	{
		target.transform.position = this.transform.position;
	}

	/// <summary>
	/// Target must be assigned, or enabling or disabling throws.
	/// </summary>
	void OnEnable()
	{		
		target.gameObject.SetActive(true);	
	}

	void OnDisable()
	{
		target.gameObject.SetActive(false);
	}
}
