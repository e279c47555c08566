/*
 * Edits the properties of one selected country. SelectCountry finds the mesh and the country by
 * id, then, with events suppressed, highlights its button, lets every variable setter load the
 * country, fills the name and extended-description inputs and shows the editor. AddEventDelegates
 * and RemoveEventDelegates attach and detach the name and description callbacks together with the
 * setters' own callbacks. Editing the name writes it straight to the country and relabels its
 * button. The description toggle switches between the localised default and custom text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CWorldScreen : CBaseCountryScreen
{
	public UIInput countryName;
	public UIInput extendedDescriptionInput;

	public GameObject noCountrySelectedObject;
	public GameObject extendedDescriptionObject;

	public ToggleSelector useDefaultDescriptionExtended;

	public UIScrollBar scrollBar;

	/// <summary>
	/// Button and label of the selected country, cached in SelectCountry so that SetCountryName can
	/// rename the list entry.
	/// </summary>
	private GameObject currentButton;
	private UILabel currentLabel;

	public GameObject apePopulationObject;
	public DiseaseObject apeDiseaseObjects;

	public override void Initialise()
	{
		base.Initialise();
		EnableCountryEditor(false);
	}

	public override void Enter()
	{
		base.Enter();

		// Ape-disease visibility is recomputed on each entry from the scenario's current disease
		// types.
		DiseaseChanged();

		scrollBar.value = 0.0f;
		if (CurrentCountry == null)
			selectedCountryTitle.text = string.Empty;
		else
			selectedCountryTitle.text = CurrentCountry.name;
	}

	protected override void AddEventDelegates()
	{
		base.AddEventDelegates();
		foreach (VariableSetter v in variableSetters)
			v.AddCallbacks();

		EventDelegate.Add(countryName.onChange, SetCountryName);
		useDefaultDescriptionExtended.selectionCallback += ToggleCountryExtendedDescription;
	}

	protected override void RemoveEventDelegates()
	{
		base.RemoveEventDelegates();
		foreach (VariableSetter v in variableSetters)
			v.RemoveCallbacks();

		EventDelegate.Remove(countryName.onChange, SetCountryName);
		useDefaultDescriptionExtended.selectionCallback -= ToggleCountryExtendedDescription;
	}

	protected override void InitialiseUIFromData()
	{
		if (m_currentCountryIndex == -1)
			EnableCountryEditor(false);

		base.InitialiseUIFromData();
	}

	public override void SelectCountry(string id, bool force = false)
	{
		if (!force && selectedMesh != null && selectedMesh.name == id)
			return;

		selectedMesh = countryMeshes.Find(go => go.name == id);

		if (selectedMesh == null)
		{
			Debug.Log("Couldnt find mesh");
			return;
		}

		// Read before the index is reassigned: it is true only for the first selection, and only
		// that selection resets the scroll bar.
		bool initialSelect = m_currentCountryIndex == -1;

		noCountrySelectedObject.SetActive(false);

		m_currentCountryIndex = ScenarioCreatorAPI.Instance.Countries.FindIndex(g => g.id == selectedMesh.name);

		Country country = ScenarioCreatorAPI.Instance.Countries[m_currentCountryIndex];

		// A description that carries a localisation tag counts as the default, so the toggle is
		// set and the custom text box is hidden; plain text does the reverse.
		useDefaultDescriptionExtended.SetState(CLocalisationManager.LanguageHasTag(country.countryDescriptionExtended.ToLower()));
		extendedDescriptionObject.SetActive(!CLocalisationManager.LanguageHasTag(country.countryDescriptionExtended.ToLower()));
		
		RunWithoutEvents(() =>
		{
			currentButton = countryButtons.Find(go => go.name == CurrentCountry.id);
			currentButton.GetComponent<UIToggle>().value = true;
			currentLabel = currentButton.transform.FindChild("Text").GetComponent<UILabel>();

			foreach (VariableSetter v in variableSetters)
				v.Initialise(country);

			countryName.value = CLocalisationManager.GetText(CurrentCountry.name, true, string.Empty);
			selectedCountryTitle.text = CurrentCountry.name;

			extendedDescriptionInput.value = country.countryDescriptionExtended;

			EnableCountryEditor(true);

			if (initialSelect)
				StartCoroutine(ResetScrollBar());
		});
	}
	
	IEnumerator ResetScrollBar()
	{
		// Waits one frame before zeroing the scroll bar, so the reset happens after the editor was
		// shown in SelectCountry.
		yield return null;
		scrollBar.value = 0.0f;
	}

	private void EnableCountryEditor(bool state)
	{
		NGUITools.SetActive(this.variableTable.gameObject, state);
	}

	void DiseaseChanged()
	{
		HashSet<Disease.EDiseaseType> types = ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes();
		// The ape disease objects are shown when they apply to all types or share at least one
		// type with the scenario.
		apeDiseaseObjects.IsActive = apeDiseaseObjects.allTypes || apeDiseaseObjects.HasTypes(types);
	}

	void SetCountryName()
	{
		string val = UIInput.current.value;

		CurrentCountry.name = val;

		// currentButton stays null until a country has been selected; currentLabel is assigned at
		// the same point.
		if (currentButton != null)
		{
			currentLabel.text = val;
			selectedCountryTitle.text = val;
		}
		
		// After the label changes, the country list is laid out again and its scrollbars are
		// refreshed.
		countryTable.Reposition();
		countryScrollView.UpdateScrollbars(true);
	}

	void ToggleCountryExtendedDescription(bool b, string v)
	{
		if (b)
		{
			extendedDescriptionObject.SetActive(false);
		}
		else
		{
			extendedDescriptionObject.SetActive(true);
			Country country = ScenarioCreatorAPI.Instance.Countries[m_currentCountryIndex];
			// Empty and tagged descriptions show placeholder text instead of the raw tag; a custom
			// text is shown as it is.
			if (string.IsNullOrEmpty(country.countryDescriptionExtended))
			{
				extendedDescriptionInput.value = "Edit Description";
			}
			else if(CLocalisationManager.LanguageHasTag(country.countryDescriptionExtended))
			{
				extendedDescriptionInput.value = "Edit Description";
			}
			else
			{
				extendedDescriptionInput.value = country.countryDescriptionExtended;
			}
		}
		// The table is flagged for relayout because the description box's visibility has just
		// changed.
		variableTable.repositionNow = true;
	}
}
