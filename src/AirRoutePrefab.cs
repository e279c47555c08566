using UnityEngine;
using System.Collections;

/// <summary>
/// Air-route row whose remove button starts disabled and asks the air routes screen to delete this
/// row.
/// </summary>
public class AirRoutePrefab : RecycleHelper
{
	/// <summary>
	/// Button to remove the route
	/// </summary>
	public UIButton removeButton;

	/// <summary>
	/// Dropdown of allowed countries
	/// </summary>
	public UIDropdownPopupList destination;

	/// <summary>
	/// Aniaml movement rate for this route. 
	/// </summary>
	public UIInput routeImportance;

	/// <summary>
	/// Just a variable containing this prefab's country's ID.
	/// </summary>
	public string countryID;

	private CAirRoutesScreen airRouteScreen;

	private void Awake()
	{
		this.HideRemoveButton();
		EventDelegate.Add(this.removeButton.onClick , this.OnRemoveClicked);
	}

	private void Start()
	{
		this.airRouteScreen = (CAirRoutesScreen)CUIManager.instance.GetScreen("Air_Routes_Panel");
	}

	void OnRemoveClicked()
	{
		this.airRouteScreen.DeleteRoute(this);
	}

	public void ShowRemoveButton()
	{
		// The change lands at end of frame, so reading isEnabled right after this call still gives
		// the old value.
		StartCoroutine(this.DoShowRemoveButton());
	}

	public void HideRemoveButton()
	{
		StartCoroutine (this.DoHideRemoveButton());
	}

	IEnumerator DoShowRemoveButton()
	{
		yield return new WaitForEndOfFrame();
		removeButton.isEnabled = true;
	}

	IEnumerator DoHideRemoveButton()
	{
		yield return new WaitForEndOfFrame();
		removeButton.isEnabled = false;
	}
}
