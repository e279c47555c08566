/*
 * Shows a table for picking an event variable. Initialise builds the table from the sorted
 * variables once, starting a category header whenever the category changes, and connects the text
 * filter and the three complexity toggles. Setting SyntaxTree finds the current variable, clears
 * the search, refreshes the table and turns on that variable's complexity toggle. UpdateTree
 * recomputes each row's scope and selection and then each category's visibility, while SearchTree
 * hides the headers and shows only the in-scope rows that match. ClickedApply tells whichever
 * variable handle opened the overlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableSelectOverlay : HandleEditorOverlay
{
	[Header("Filters")]
	[SerializeField]
	protected UIInput textFilter;
	[Header("Variable Table")]
	[SerializeField]
	protected UITable table;
	[SerializeField]
	protected UIScrollView scrollView;
	[SerializeField]
	protected UIDragScrollView dragScrollView;
	[SerializeField]
	protected VariableSelectRow rowPrefab;
	[SerializeField]
	protected VariableSelectCategory categoryPrefab;
	[Header("Toggles")]
	[SerializeField]
	protected UIToggle toggleBasic;
	[SerializeField]
	protected UIToggle toggleAdvanced;
    [SerializeField]
    protected UIToggle toggleSuperAdvanced;

	private VariableSelectRow activeRow;
	private EventVariable currentVariable;
	private List<GameObject> tableContents = new List<GameObject>();
	private List<VariableSelectRow> tableRows = new List<VariableSelectRow>();
	private List<VariableSelectCategory> tableCategories = new List<VariableSelectCategory>();
	private HashSet<Disease.EDiseaseType> types;
	/// <summary>
	/// Kept so that toggle changes can run the same search again.
	/// </summary>
	private string lastSearch = string.Empty;

	public override EventNode SyntaxTree
	{
		get
		{
			// Data is the camel-case ID and Label is the target text, which are the two values the
			// handles pass to GetEventVariable.
			if (currentVariable != null) return new EventNode("variable", currentVariable.CamelCaseID, null, currentVariable.ReflectionTarget.ToString());
			else return EventNode.Null;
		}
        set
        {
            // A null node clears the selection. The lookup can also return null for an unknown
            // variable.
            if (value == null) currentVariable = null;
            else currentVariable = ScenarioCreatorAPI.Instance.GetEventVariable(value.Data, value.Label);
            textFilter.value = string.Empty;
            lastSearch = string.Empty;
            UpdateTree(true);

            if (currentVariable != null)
            {
				// Turning a toggle on fires OnToggleChange, which reruns the now-empty search and
				// so calls UpdateTree. The complexity names are compared case-sensitively here,
				// while IsInScope lowercases them.
				if (currentVariable.complexity == "Basic" && !toggleBasic.value) toggleBasic.value = true;
				else if (currentVariable.complexity == "Advanced" && !toggleAdvanced.value) toggleAdvanced.value = true;
				if (currentVariable.complexity == "Super Advanced" && !toggleSuperAdvanced.value) toggleSuperAdvanced.value = true;
            }
        }
	}
	public ExpressionMenu.Scope Scope { get; set; }
	public bool AllowNonNumeric { get; set; }

	public override void Initialise()
	{
		base.Initialise();

		// Create table
		VariableSelectCategory currCat = null;

		foreach (EventVariable evntVar in ScenarioCreatorAPI.Instance.sortedEventVariables)
		{
			// A new header is made only when the category differs from the previous variable's, so
			// the list must be grouped by category. A category that shows up again later gets a
			// second header.
			if (currCat == null || currCat.category != evntVar.category) currCat = CreateCategory(evntVar.category);
			currCat.AddRow(CreateVariableRow(evntVar));
		}

		// Set toggle values and listeners
		toggleBasic.value = true;
		toggleAdvanced.value = false;
        toggleSuperAdvanced.value = false;

		EventDelegate.Add(textFilter.onChange, OnTextFilterChange);
		EventDelegate.Add(toggleBasic.onChange, OnToggleChange);
		EventDelegate.Add(toggleAdvanced.onChange, OnToggleChange);
        EventDelegate.Add(toggleSuperAdvanced.onChange, OnToggleChange);
	}
	private VariableSelectCategory CreateCategory(string category)
	{
		GameObject contentObj = NGUITools.AddChild(table.gameObject, categoryPrefab.gameObject);
		VariableSelectCategory categoryObj = contentObj.GetComponent<VariableSelectCategory>();
		categoryObj.Configure(category);
		// The zero-padded index keeps creation order under name sorting, so index 7 gives "00007:
		// Category: X".
		categoryObj.name = tableContents.Count.ToString("D5") + ": " + categoryObj.name;
		categoryObj.overlay = this;

		tableContents.Add(contentObj);
		tableCategories.Add(categoryObj);
		return categoryObj;
	}
	private VariableSelectRow CreateVariableRow(EventVariable variable)
	{
		GameObject contentObj = NGUITools.AddChild(table.gameObject, rowPrefab.gameObject);
		VariableSelectRow rowObj = contentObj.GetComponent<VariableSelectRow>();
		rowObj.Configure(variable);
		rowObj.name = tableContents.Count.ToString("D5") + ": " + rowObj.name;
		// Set replaces any existing onSelect delegates with this handler.
		EventDelegate.Set(rowObj.onSelect, VariableRowSelected);

		tableContents.Add(contentObj);
		tableRows.Add(rowObj);
		return rowObj;
	}
	private void UpdateTree(bool clearCategoryToggles = false)
	{
        // The disease types are refreshed only when scenario data exists; otherwise the last set
        // is kept.
        if (ScenarioCreatorAPI.Instance != null && ScenarioCreatorAPI.Instance.ScenarioData != null)
        {
            types = ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes();
        }

		if (currentVariable != null) activeRow = tableRows.Find(a => a.variable == currentVariable);
		else activeRow = null;

		for (int i = 0; i < tableRows.Count; i++)
		{
			tableRows[i].IsScope = IsInScope(tableRows[i].variable);
			tableRows[i].SetSelected(tableRows[i] == activeRow);
		}
		// Runs after every row's IsScope is set, because each category's UpdateContents counts
		// IsScope.
		for (int i = 0; i < tableCategories.Count; i++)
		{
			tableCategories[i].UpdateVisibility(clearCategoryToggles);
		}
		for (int i = 0; i < tableRows.Count; i++)
		{
			tableRows[i].SetVisibility();
		}

		Reposition();
	}

	public void Reposition()
	{
		table.Reposition();
		scrollView.UpdateScrollbars();

		// The coroutine starts only when the overlay is active in the hierarchy. It waits one
		// frame before updating the scroll position, so the table layout is done first.
		if (gameObject.activeInHierarchy) StartCoroutine(RepositionOnVariable());
	}
	private System.Collections.IEnumerator RepositionOnVariable()
	{
		yield return null;

		scrollView.UpdatePosition();
	}

	private bool IsInScope(EventVariable variable)
	{
		bool retValue = true;

		// Non-numeric variables are excluded unless the handle allows them.
		if (!AllowNonNumeric)
			retValue = variable.NumberType;

		// && binds tighter than ||, so each complexity is checked against its own toggle. An
		// unknown complexity is never excluded here.
		if (variable.complexity.ToLowerInvariant() == "basic"
			&& !toggleBasic.value
			|| variable.complexity.ToLowerInvariant() == "advanced"
			&& !toggleAdvanced.value
            || variable.complexity.ToLowerInvariant() == "super advanced"
			&& !toggleSuperAdvanced.value)
			retValue = false;
        
		if (retValue)
		{
			// Outcome and Expression need a nonzero count, and when the open event is not local
			// they also drop variables from the "Country" file. Global always drops them, and
			// Local needs only a condition count.
			if (Scope == ExpressionMenu.Scope.Outcome)
            {
				retValue = variable.outcome > 0;
                if (retValue && CEventScreen.instance && !CEventScreen.instance.CurrentEventIsLocal())
                {
                    retValue = (variable.file != "Country" && variable.file != "country");
                }
            }
            else if (Scope == ExpressionMenu.Scope.Expression)
            {
                retValue = variable.expression > 0;
                if (retValue && CEventScreen.instance && !CEventScreen.instance.CurrentEventIsLocal())
                {
                    retValue = (variable.file != "Country" && variable.file != "country");
                }
            }
            else if (Scope == ExpressionMenu.Scope.Global)
				retValue = variable.condition > 0
				&& variable.file != "Country"
                && variable.file != "country";
			else if (Scope == ExpressionMenu.Scope.Local)
				retValue = variable.condition > 0;
		}
				
		// A variable tied to a disease type shows only if the scenario uses that type, and a parse
		// failure leaves the result as it was.
		if (retValue && !string.IsNullOrEmpty(variable.diseaseType))
        {
            try
            {
                Disease.EDiseaseType dType = (Disease.EDiseaseType)System.Enum.Parse(typeof(Disease.EDiseaseType), variable.diseaseType);
                retValue = types.Contains(dType);
            }
            catch { }
        }

		return retValue;

	}
	private void OnTextFilterChange()
	{
		if (UIInput.current) SearchTree(UIInput.current.value);
	}
	private void OnToggleChange()
	{
		SearchTree(lastSearch);
	}
	private void SearchTree(string search)
	{
		lastSearch = search;
		// An empty search brings back the grouped view. Any other search hides every header and
		// shows matching rows whatever their category toggle says.
		if (string.IsNullOrEmpty(search))
		{
			UpdateTree();
		}
		else
		{
			for (int i = 0; i < tableCategories.Count; i++)
				tableCategories[i].IsVisible = false;
			for (int i = 0; i < tableRows.Count; i++)
			{
				// IsScope is overwritten with the scope test combined with the text match, and
				// UpdateTree recomputes it once the search is cleared.
				tableRows[i].IsScope = IsInScope(tableRows[i].variable) && tableRows[i].Match(search);
				tableRows[i].gameObject.SetActive(tableRows[i].IsScope);
			}

			Reposition();
		}
	}
	public void VariableRowSelected()
	{
		// current is set only while a row's toggle callback runs, and a null value clears the
		// selection.
		VariableSelectRow trueActive = VariableSelectRow.current;
		if (trueActive)
		{
			if (activeRow) activeRow.SetSelected(false);
			activeRow = trueActive;
			activeRow.SetSelected(true);
			currentVariable = activeRow.variable;
		}
		else
		{
			currentVariable = null;
		}
	}

	public override void ClickedApply()
	{
		base.ClickedApply();

		// Both handle kinds are notified, so each fires its own onVariableSelected.
		if (Handle is VariableHandle) (Handle as VariableHandle).OnApply();
		if (Handle is VariableHandleFixed) (Handle as VariableHandleFixed).OnApply();
	}
}
