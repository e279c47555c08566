/*
 * Shows an overlay with one toggle per available event category, in the API's category order. The
 * chosen categories are kept in a set and mirrored into a comma-separated string. On open, both
 * are read from the scenario's scenDefaultEvents and pushed onto the toggles. Apply writes the
 * string back. Hovering a toggle shows that category's title and description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventDefaultsOverlay : CGameScreen {

	public UILabel openingNoteLabel;
	public EventCatagoryHelper catagoryPrefab;
	public UITable table;
	private GameObject hoveredObj = null;

	public UILabelAutotranslate nameTranslation;
	public UILabelAutotranslate descriptionTranslation;

	public UIButton acceptButton;
	public List<UIButton> cancelButtons;

	protected string catagoryData;
	protected HashSet<string> catagories = new HashSet<string>();
	protected List<EventCatagoryHelper> catagoryObjects = new List<EventCatagoryHelper>();


	public void ResetEventCategoryToggles() {
		// The stored string and set are emptied while every toggle is forced on.
		catagoryData = string.Empty;
		catagories.Clear();
		foreach (var obj in catagoryObjects) {
			obj.ForceState(true);
		}
		WriteToString();
	}
		
	public override void Initialise() {
		base.Initialise();
		foreach (string catagory in ScenarioCreatorAPI.Instance.eventCategoryOrder) {
			if (ScenarioCreatorAPI.Instance.IsCategoryAvailable(catagory)) {
				EventCatagoryHelper helper = RecycleHelper.InstanciatePrefab<EventCatagoryHelper>(catagoryPrefab.gameObject, table.transform).GetComponent<EventCatagoryHelper>();
				// Each helper is named with "00", its index and its category. For example, the
				// third one for category X becomes "002 X".
				helper.gameObject.name = "00" + catagoryObjects.Count + " " + catagory;
				helper.SetCatagory(catagory, ToggleCatagory);
				catagoryObjects.Add(helper);
			}
		}
	}

	public override void Enter() {
		base.Enter();
		nameTranslation.SetInitialText("UI_Catagory_News_Title");
		descriptionTranslation.SetInitialText("UI_Event_Category_News_Desc");
	}

	public override void Exit() {
		// The note label is flattened to zero height on the Y axis before the overlay closes.
		openingNoteLabel.transform.localScale = new Vector3(1f, 0, 1f);
		base.Exit();
	}

	#region Data <-> Interface
	protected override void AddEventDelegates() {
		base.AddEventDelegates();
		EventDelegate.Add(acceptButton.onClick, ClickedApply);
		foreach (UIButton button in cancelButtons) { EventDelegate.Add(button.onClick, ClickedClose); }
        // Toggle helpers hook up their own delegates alongside the overlay's buttons.
        // RemoveEventDelegates undoes them in the same way.
        foreach (var obj in catagoryObjects) { obj.AddDelegates(); }
	}
		
	protected override void RemoveEventDelegates() {
		base.RemoveEventDelegates();
        EventDelegate.Remove(acceptButton.onClick, ClickedApply);
		foreach (UIButton button in cancelButtons) { EventDelegate.Remove(button.onClick, ClickedClose); }
        foreach (var obj in catagoryObjects) { obj.RemoveDelegates(); }
	}

	protected override void InitialiseUIFromData() {
		base.InitialiseUIFromData();
		ReadFromString();
        foreach (var obj in catagoryObjects) {
            // A toggle is on only if its category appears in the string just read.
            obj.ForceState(catagories.Contains(obj.Catagory));
		}
	}
	#endregion

	#region Events
	private void Update() {
		if (UICamera.hoveredObject != null) {
			// The text is only updated when the hovered object changes. Clearing hoveredObj when
			// nothing is hovered lets the same toggle trigger again later.
			if (hoveredObj == null || UICamera.hoveredObject != hoveredObj) { 
				// The category helper is looked for on the hovered object's parent, not on the
				// object itself.
				EventCatagoryHelper p = UICamera.hoveredObject.transform.parent.GetComponent<EventCatagoryHelper>();
				if (p != null) {
					hoveredObj = UICamera.hoveredObject;
					StartCoroutine(CoSetText(p.Catagory));
				}
			}
		}
		else {
			hoveredObj = null;
		}
	}

	IEnumerator CoSetText(string category) {
		// The text is set one frame later.
		yield return null;
		nameTranslation.SetInitialText("UI_Catagory_" + category + "_Title");
		descriptionTranslation.SetInitialText("UI_Event_Category_" + category + "_Desc");
	}

	public void ClickedClose() {
		CUIManager.instance.HideOverlay(this);
	}

	public void ClickedApply() {
		Debug.Log("DATA: " + catagoryData);
		ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultEvents = catagoryData;
		CUIManager.instance.HideOverlay(this);
	}

	private void ToggleCatagory(string catagory, bool state) {
		// The string is rebuilt only when the set actually changes. Repeated toggles to the same
		// state are ignored.
		if (state && !catagories.Contains(catagory)) {
			catagories.Add(catagory);
			WriteToString();
		}
		else if (!state && catagories.Contains(catagory)) {
			catagories.Remove(catagory);
			WriteToString();
		}
	}
		
	private void WriteToString() {
		catagoryData = string.Empty;
		foreach (string catagory in catagories) {
			// Each category is followed by a comma. For example, {A, B} gives "A,B," in the set's
			// enumeration order.
			catagoryData += catagory + ",";
		}
	}
		
	private void ReadFromString() {
		catagories.Clear();
		catagoryData = ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultEvents;
		if (string.IsNullOrEmpty(catagoryData)) { return; }
		string[] data = catagoryData.Split(',');
		foreach (string catagory in data) {
			// Empty pieces, such as the one after the trailing comma, are skipped.
			if (string.IsNullOrEmpty(catagory)) { continue; }
			catagories.Add(catagory);
		}
	}
	#endregion
}
