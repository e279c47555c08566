/*
 * On click, passes the dropdown's current value to the air routes screen, which is looked up once
 * and then cached.
 */
using UnityEngine;

public class RouteHelper : MonoBehaviour {

	public CAirRoutesScreen routeScreen;

	public UIDropdownPopupList list;

	void OnClick()
	{
		if (list == null) return;
		
		if (routeScreen == null)
		{
			routeScreen = (CAirRoutesScreen)CUIManager.instance.GetScreen ("Air_Routes_Panel");
		}

		routeScreen.SetLastRoute (list.thisCurrent.Value);

	}

}
