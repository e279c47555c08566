using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script, when added to an object with "Toggle" script, will activate or deactivate
/// the specified component objects when the toggle state changes.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIToggle))]
[AddComponentMenu("NGUI/Interaction/Toggled Components")]
public class UIToggledComponents : MonoBehaviour
{
	public List<MonoBehaviour> activate;
	public List<MonoBehaviour> deactivate;

	[HideInInspector][SerializeField] MonoBehaviour target;
	[HideInInspector][SerializeField] bool inverse = false;

	void Awake ()
	{
		if (target != null)
		{
			// The hidden single target is moved into a list only when both lists are empty;
			// otherwise it is dropped and the lists alone apply.
			if (activate.Count == 0 && deactivate.Count == 0)
			{
				// With inverse set, the target is enabled when the toggle is unchecked.
				if (inverse) deactivate.Add(target);
				else activate.Add(target);
			}
			else target = null;
		}
		
		UIToggle tog = GetComponent<UIToggle>();
		EventDelegate.Add(tog.onChange, Toggle);
	}

	/// <summary>
	/// Enable or disable the components.
	/// </summary>

	public void Toggle ()
	{
		// While this component is disabled, toggle changes leave the components as they are.
		if (enabled)
		{
			for (int i = 0; i < activate.Count; ++i)
			{
				MonoBehaviour mb = activate[i];
				mb.enabled = UIToggle.current.value;
			}

			for (int i = 0; i < deactivate.Count; ++i)
			{
				MonoBehaviour mb = deactivate[i];
				mb.enabled = !UIToggle.current.value;
			}
		}
	}
}
