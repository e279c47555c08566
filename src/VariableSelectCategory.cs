/*
 * Groups the overlay's rows under one collapsible header whose toggle expands or collapses them.
 * UpdateContents marks every row as expanded or collapsed, checks each row's disease type against
 * the scenario, and hides the whole category when none of its rows passes both the type and the
 * scope check. It then asks the overlay to lay the table out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableSelectCategory : MonoBehaviour
{
	[SerializeField]
	protected UILabelAutotranslate labelTranslate;
	[SerializeField]
	protected UIToggle toggle;

	protected List<VariableSelectRow> contents = new List<VariableSelectRow>();

	internal VariableSelectOverlay overlay;
	public string category;

	public void AddRow(VariableSelectRow row)
	{
		contents.Add(row);
	}
	public void UpdateVisibility(bool clearToggle = false)
	{
		// The category starts visible if any row is currently expanded, and UpdateContents then
		// makes the final call.
		IsVisible = contents.Find(a => a.IsActive) != null;

		if (clearToggle) toggle.value = false;
		UpdateContents();
	}
	private void UpdateContents()
	{
        HashSet<Disease.EDiseaseType> types = ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes();

        int totalVisible = 0;
		for (int i = 0; i < contents.Count; i++)
		{
			// A closed toggle collapses every row, but the header still counts rows that pass type
			// and scope, so it stays visible.
			contents[i].IsActive = toggle.value;
            if (!string.IsNullOrEmpty(contents[i].variable.diseaseType))
            {
                // A disease type name that fails to parse is ignored, and IsType keeps its
                // previous value.
                try
                {
                    Disease.EDiseaseType dType = (Disease.EDiseaseType)System.Enum.Parse(typeof(Disease.EDiseaseType), contents[i].variable.diseaseType);
                    contents[i].IsType = types.Contains(dType);
                }
                catch { }
            }
            else contents[i].IsType = true;
            
			if (contents[i].IsType && contents[i].IsScope) totalVisible++;
			contents[i].SetVisibility();
		}

		// A category is hidden only when none of its rows has both IsType and IsScope set.
		gameObject.SetActive(totalVisible > 0);
		overlay.Reposition();
	}

	public void Configure(string cat)
	{
		category = cat;
		name = "Category: " + cat;
		// Spaces become underscores in the translation key, so "Disease Spread" gives
		// "UI_Event_Variable_Category_Disease_Spread".
		labelTranslate.SetInitialText("UI_Event_Variable_Category_" + cat.Replace(" ", "_"));

		EventDelegate.Add(toggle.onChange, UpdateContents);
	}

    public bool IsVisible
	{
		get { return this.gameObject.activeSelf; }
		set { this.gameObject.SetActive(value); }
	}
}
