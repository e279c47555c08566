/*
 * Shows one of two containers to reflect validity. The enabled one appears when valid and active,
 * the disabled one when invalid and active, and neither appears when inactive.
 */
using UnityEngine;

public class GreyOutButton : GreyOutElement {

	[Header("UI Elements")]
	[Tooltip("This container is active when the element is active.")]
	[SerializeField] protected GameObject enabledContainer = null;
	[Tooltip("This container is active when the element is inactive.")]
	[SerializeField] protected GameObject disabledContainer = null;

	private bool _valid = false;
	private bool _active = true;

	public override bool Valid {
		get { return _valid; }
		set {
			_valid = value;
			if (enabledContainer) { enabledContainer.SetActive(value && Active); }
			if (disabledContainer) { disabledContainer.SetActive(!value && Active); }
		}
	}

	public override bool Active {
		get { return _active; }
		set {
			_active = value;
			// Reassigning Valid to itself reapplies both containers' visibility using the new
			// Active value.
			Valid = Valid;
		}
	}
}
