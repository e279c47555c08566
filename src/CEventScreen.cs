/*
 * Edits game events: a list of events, and for the selected GameEvent three block panels (global
 * conditions, local conditions, outcomes) plus an advanced subscreen. Switching events first saves
 * the previous one by turning the panels' syntax trees back into the event's fields with
 * XMLFromTree. It then builds a tree from the new event with TreeFromXML and loads it into the
 * panels. Simple and advanced mode switch the add buttons between direct add handlers and tab
 * menus. An "all events advanced" toggle can lock every event into advanced mode. Exit and the
 * pre-save hook write the current event back before leaving or saving.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class CEventScreen : CGameScreen
{
	/// <summary>
	/// Assigned in Initialise, so it holds the most recently initialised screen.
	/// </summary>
	public static CEventScreen instance;

	[Header("Event List")]
	[SerializeField]
	protected EventList eventList;

	[SerializeField]
	protected GameObject eventDetails;

	[SerializeField]
	protected GameObject noEvent;

	[Header("Event Details")]
	[SerializeField]
	protected ConditionPanel globalConditionsPanel;

	[SerializeField]
	protected ConditionPanel localConditionsPanel;

	[SerializeField]
	public OutcomePanel outcomesPanel;

	[SerializeField]
	protected CEventAdvancedSubscreen advancedScreen;

	[Header("Expression Menus")]
	public GameObject localExpression;

	public GameObject globalExpression;

	public GameObject outcomeExpression;

	public UIButton addGlobalConditionButton;

	public UIButton addLocalConditionButton;

	public UIButton addOutcomeButton;

	public UIToggle advancedModeToggle;

	public UIToggle enableAllEventsAdvanced;

	public Dictionary<ExpressionMenu.Scope, GameObject> expressionMenus;

	private GameEvent currentEvent;

	public EventListElement currentSelectedEventElement;

	/// <summary>
	/// Set by CreatedNewScenario and consumed by Enter, so the default-events overlay shows once
	/// after a new scenario.
	/// </summary>
	private bool firstEnter;

	/// <summary>
	/// Only AllEventsAdvancedCallBack sets this, and nothing in this class clears it. Once true,
	/// every selected event opens in advanced mode.
	/// </summary>
	private bool allEventsAdvanced;

	public bool isSimpleMode = true;

	/// <summary>
	/// The height budget shared by the three panels, split by UpdateHeights and thirded in
	/// Initialise.
	/// </summary>
	private int totalPanelsHeight = 1010;

	public Block SelectedBlock { get; set; }

	public GameEvent CurrentEvent
	{
		get
		{
			return currentEvent;
		}
	}

	public static void XMLFromTree(GameEvent event_, EventNode tree)
	{
		// Only local and disease conditions are written back, so any country condition on the
		// event is dropped when it is saved.
		event_.countryCondition = null;
		event_.localCondition = ConditionPanel.XMLFromTreeLocal(tree.Find("local"));
		event_.diseaseCondition = ConditionPanel.XMLFromTreeGlobal(tree.Find("global"));
		event_.eventOutcomes = OutcomePanel.XMLFromTree(tree.Find("outcomes")).ToArray();
	}

	/// <summary>
	/// Inverse of XMLFromTree. The child labels "global", "local" and "outcomes" are the names
	/// XMLFromTree and the SyntaxTree setter look up with Find.
	/// </summary>
	public static EventNode TreeFromXML(GameEvent event_)
	{
		EventNode eventNode = new EventNode("class", "event");
		EventNode eventNode2 = ConditionPanel.TreeFromXMLGlobal(event_.diseaseCondition);
		EventNode eventNode3 = ConditionPanel.TreeFromXMLLocal(event_.localCondition);
		EventNode eventNode4 = OutcomePanel.TreeFromXML(event_.eventOutcomes);
		eventNode2.Label = "global";
		eventNode3.Label = "local";
		eventNode4.Label = "outcomes";
		eventNode.Children.Add(eventNode2);
		eventNode.Children.Add(eventNode3);
		eventNode.Children.Add(eventNode4);
		return eventNode;
	}

	public EventNode SyntaxTree
	{
		// A fresh tree is assembled from the three panels on every read, so each access reflects
		// the panels' current state.
		get
		{
			EventNode eventNode = new EventNode("class", "event");
			EventNode eventNode2 = globalConditionsPanel.SyntaxTree;
			EventNode eventNode3 = localConditionsPanel.SyntaxTree;
			EventNode eventNode4 = outcomesPanel.SyntaxTree;
			eventNode2.Label = "global";
			eventNode3.Label = "local";
			eventNode4.Label = "outcomes";
			eventNode.Children.Add(eventNode2);
			eventNode.Children.Add(eventNode3);
			eventNode.Children.Add(eventNode4);
			return eventNode;
		}
		set
		{
			globalConditionsPanel.SyntaxTree = value.Find("global");
			localConditionsPanel.SyntaxTree = value.Find("local");
			outcomesPanel.SyntaxTree = value.Find("outcomes");
		}
	}

	public bool CurrentEventIsLocal()
	{
		// An event counts as local when either its local or its country condition has at least one
		// parameter condition; null conditions or null arrays count as none.
		if (currentEvent.localCondition != null && currentEvent.localCondition.parameterConditions != null && currentEvent.localCondition.parameterConditions.Length > 0)
		{
			return true;
		}
		if (currentEvent.countryCondition != null && currentEvent.countryCondition.parameterConditions != null && currentEvent.countryCondition.parameterConditions.Length > 0)
		{
			return true;
		}
		return false;
	}

	public void Update()
	{
		// Space triggers a debug round trip: it logs the panels' tree, builds a new GameEvent from
		// it, serialises that to XML and logs it, then logs the tree rebuilt from the event.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log(SyntaxTree);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameEvent));
				GameEvent event_ = new GameEvent();
				XMLFromTree(event_, SyntaxTree);
				xmlSerializer.Serialize(memoryStream, event_);
				memoryStream.Position = 0L;
				Debug.Log(Encoding.ASCII.GetString(memoryStream.ToArray()));
				Debug.Log("both ways\n" + TreeFromXML(event_));
			}
		}
	}

	public void UpdateHeights()
	{
		// Worked example with two panels expanded: num is 2, num3 is (3 - 2) * 8 = 8, and num4 is
		// (1010 - 8) / 2 = 501, so the expanded panels get 501 and the collapsed one gets 8. With
		// all collapsed, num is 0 and the division is skipped.
		int num = ((!globalConditionsPanel.Collapsed) ? 1 : 0) + ((!localConditionsPanel.Collapsed) ? 1 : 0) + ((!outcomesPanel.Collapsed) ? 1 : 0);
		int num2 = 8;
		int num3 = (3 - num) * num2;
		int num4 = totalPanelsHeight - num3;
		if (num > 0)
		{
			num4 /= num;
		}
		// The global panel's top stays where it is; each following panel starts at the previous
		// panel's top minus its TotalHeight, stacking them downward.
		int top = globalConditionsPanel.Top;
		globalConditionsPanel.Height = ((!globalConditionsPanel.Collapsed) ? num4 : num2);
		top -= globalConditionsPanel.TotalHeight;
		localConditionsPanel.Top = top;
		localConditionsPanel.Height = ((!localConditionsPanel.Collapsed) ? num4 : num2);
		top -= localConditionsPanel.TotalHeight;
		outcomesPanel.Height = ((!outcomesPanel.Collapsed) ? num4 : num2);
		outcomesPanel.Top = top;
	}

	public override void Initialise()
	{
		firstEnter = false;
		// The buttons start in the simple-mode state: empty tab data and direct add handlers, the
		// same setup SetSimpleMode applies.
		addGlobalConditionButton.GetComponent<TabItem>().data = string.Empty;
		addLocalConditionButton.GetComponent<TabItem>().data = string.Empty;
		addOutcomeButton.GetComponent<TabItem>().data = string.Empty;
		EventDelegate.Add(addGlobalConditionButton.onClick, globalConditionsPanel.ClickedAddAnd);
		EventDelegate.Add(addLocalConditionButton.onClick, localConditionsPanel.ClickedAddAnd);
		EventDelegate.Add(addOutcomeButton.onClick, outcomesPanel.ClickedAddAlways);
		instance = this;
		globalConditionsPanel.Initialise();
		localConditionsPanel.Initialise();
		outcomesPanel.Initialise();
		eventList.Initialise();
		advancedScreen.Initialise();
		eventList.ElementSelected += ElementSelected;
		// Selecting nothing shows the no-event placeholder and hides the details until an event is
		// picked.
		ElementSelected(null);
		expressionMenus = new Dictionary<ExpressionMenu.Scope, GameObject>
		{
			{
				ExpressionMenu.Scope.Global,
				globalExpression
			},
			{
				ExpressionMenu.Scope.Local,
				localExpression
			},
			{
				ExpressionMenu.Scope.Outcome,
				outcomeExpression
			}
		};
		// 1010 / 3 = 336.67, truncated to 336 for each panel.
		int num = (int)((float)totalPanelsHeight / 3f);
		globalConditionsPanel.Height = num;
		localConditionsPanel.Height = num;
		outcomesPanel.Height = num;
	}

	public override void Enter()
	{
		base.Enter();
		// Initialise clears firstEnter, so this overlay only appears after CreatedNewScenario has
		// set it.
		if (firstEnter)
		{
			CUIManager.instance.ShowOverlay("Select_Default_Events_Overlay", -1f);
			firstEnter = false;
		}
	}

	protected override void AddEventDelegates()
	{
		EventDelegate.Add(advancedModeToggle.onChange, ToggleAdvanceMode);
		// The advanced subscreen's toggle handlers are added and removed together with this
		// screen's handlers.
		advancedScreen.TriggerAddEventDelegates();
		EventDelegate.Add(enableAllEventsAdvanced.onChange, AllEventsAdvancedEnable);
		// ResetToggle runs on each add-button click alongside whatever add handler the current
		// mode has attached.
		EventDelegate.Add(addGlobalConditionButton.onClick, ResetToggle);
		EventDelegate.Add(addLocalConditionButton.onClick, ResetToggle);
		EventDelegate.Add(addOutcomeButton.onClick, ResetToggle);
	}

	protected override void RemoveEventDelegates()
	{
		EventDelegate.Remove(advancedModeToggle.onChange, ToggleAdvanceMode);
		advancedScreen.TriggerRemoveEventDelegates();
		EventDelegate.Remove(enableAllEventsAdvanced.onChange, AllEventsAdvancedEnable);
		EventDelegate.Remove(addGlobalConditionButton.onClick, ResetToggle);
		EventDelegate.Remove(addLocalConditionButton.onClick, ResetToggle);
		EventDelegate.Remove(addOutcomeButton.onClick, ResetToggle);
	}

	protected override void InitialiseUIFromData()
	{
		base.InitialiseUIFromData();
		List<GameEvent> gameEvents = ScenarioCreatorAPI.Instance.GameEvents;
		// The list is rebuilt from scratch with one element per GameEvent held by the scenario
		// API.
		eventList.Clear();
		foreach (GameEvent item in gameEvents)
		{
			eventList.CreateNew(item);
		}
	}

	public override void PreSaveHook()
	{
		base.PreSaveHook();
		// Flushes the panels' current tree into the selected event before the base save continues.
		SaveCurrentEvent();
	}

	public void CreatedNewScenario()
	{
		firstEnter = true;
		EventDefaultsOverlay eventDefaultsOverlay = CUIManager.instance.GetOverlay("Select_Default_Events_Overlay") as EventDefaultsOverlay;
		eventDefaultsOverlay.ResetEventCategoryToggles();
	}

	private void ElementSelected(UIDropdownPopupElement element)
	{
		if (element != null)
		{
			SetEvent(element as EventListElement);
		}
		// The details and the placeholder are mutually exclusive: exactly one is active.
		eventDetails.SetActive(element != null);
		noEvent.SetActive(element == null);
	}

	public void BlockSelected(Block block)
	{
		SelectedBlock = block;
	}

	public override void Exit()
	{
		// The selected event is saved before its list entry is unticked.
		SaveCurrentEvent();
		if (currentSelectedEventElement != null)
		{
			currentSelectedEventElement.Toggle.value = false;
		}
		base.Exit();
	}

	public void SetEvent(EventListElement element)
	{
		GameEvent gameEvent = element.Event;
		if (currentEvent != null)
		{
			SaveCurrentEvent();
		}
		currentEvent = gameEvent;
		currentSelectedEventElement = element;
		SyntaxTree = TreeFromXML(gameEvent);
		// The toggle is set while its handlers are detached, so ToggleAdvanceMode and its
		// confirmation modal do not fire on a plain selection.
		RemoveEventDelegates();
		advancedModeToggle.value = !SyntaxTree.Simple;
		AddEventDelegates();
		advancedScreen.SetEvent(currentEvent);
		// Advanced mode is used when the event is flagged advanced, when all events are advanced,
		// or when its tree cannot be shown simply.
		if (currentEvent.advancedEvent || allEventsAdvanced || !SyntaxTree.Simple)
		{
			SetAdvancedMode();
			// A tree with non-simple content cannot be shown in simple mode, so the toggle is
			// locked on; otherwise it is free unless every event is advanced.
			if (!SyntaxTree.Simple)
			{
				DisableAdvancedModeToggle();
			}
			else if (!allEventsAdvanced)
			{
				EnableAdvancedModeToggle();
			}
		}
		else
		{
			SetSimpleMode();
			EnableAdvancedModeToggle();
		}
		// The panels are refreshed again after the mode has been set, whichever branch ran.
		globalConditionsPanel.Refresh();
		localConditionsPanel.Refresh();
		outcomesPanel.Refresh();
	}

	public void SaveCurrentEvent()
	{
		if (currentEvent != null)
		{
			XMLFromTree(currentEvent, SyntaxTree);
		}
	}

	public void ClickedMoveUp()
	{
		if (SelectedBlock != null)
		{
			SelectedBlock.ClickedMoveUp();
		}
	}

	public void ClickedMoveDown()
	{
		if (SelectedBlock != null)
		{
			SelectedBlock.ClickedMoveDown();
		}
	}

	public void ClickedDuplicate()
	{
		if (SelectedBlock != null)
		{
			SelectedBlock.ClickedDuplicate();
		}
	}

	public void ClickedDelete()
	{
		if (SelectedBlock != null)
		{
			SelectedBlock.ClickedDelete();
		}
	}

	private void ToggleAdvanceMode()
	{
		// Unticking switches straight to simple mode and clears the event's flag. Ticking sets the
		// flag and asks for confirmation, with "%s" in the title replaced by the event name.
		if (!UIToggle.current.value)
		{
			currentEvent.advancedEvent = false;
			SetSimpleMode();
			globalConditionsPanel.Refresh();
			localConditionsPanel.Refresh();
			outcomesPanel.Refresh();
			return;
		}
		string text = CLocalisationManager.GetText("Event_Toggle_Advance_Title");
		currentEvent.advancedEvent = true;
		text = text.Replace("%s", currentEvent.name);
		ConfirmationModal.Instance.ForceShowRaw(text, CLocalisationManager.GetText("Event_Toggle_Advance_Text"), ToggleAdvanceCallBack, "Yes", "No");
	}

	private void ToggleAdvanceCallBack(bool didConfirm)
	{
		// The modal's answer decides the mode: declining returns to simple mode and accepting
		// applies advanced mode.
		if (!didConfirm)
		{
			SetSimpleMode();
		}
		else
		{
			SetAdvancedMode();
		}
	}

	private void SetSimpleMode()
	{
		// In simple mode the add buttons carry no tab data and add a block directly through the
		// panels' handlers; advanced mode does the reverse.
		advancedModeToggle.value = false;
		isSimpleMode = true;
		addGlobalConditionButton.GetComponent<TabItem>().data = string.Empty;
		addLocalConditionButton.GetComponent<TabItem>().data = string.Empty;
		addOutcomeButton.GetComponent<TabItem>().data = string.Empty;
		EventDelegate.Add(addGlobalConditionButton.onClick, globalConditionsPanel.ClickedAddAnd);
		EventDelegate.Add(addLocalConditionButton.onClick, localConditionsPanel.ClickedAddAnd);
		EventDelegate.Add(addOutcomeButton.onClick, outcomesPanel.ClickedAddAlways);
		globalConditionsPanel.Blocks.Simple = true;
		localConditionsPanel.Blocks.Simple = true;
		outcomesPanel.Blocks.Simple = true;
		globalConditionsPanel.Refresh();
		localConditionsPanel.Refresh();
		outcomesPanel.Refresh();
	}

	private void SetAdvancedMode()
	{
		isSimpleMode = false;
		// The toggle is set with the handlers removed so ToggleAdvanceMode is not triggered again,
		// which would reopen the confirmation.
		RemoveEventDelegates();
		advancedModeToggle.value = true;
		AddEventDelegates();
		// These tab names on the add buttons take the place of the direct add handlers removed
		// just below.
		addGlobalConditionButton.GetComponent<TabItem>().data = "tab_add_global_condition";
		addLocalConditionButton.GetComponent<TabItem>().data = "tab_add_local_condition";
		addOutcomeButton.GetComponent<TabItem>().data = "tab_add_outcome";
		EventDelegate.Remove(addGlobalConditionButton.onClick, globalConditionsPanel.ClickedAddAnd);
		EventDelegate.Remove(addLocalConditionButton.onClick, localConditionsPanel.ClickedAddAnd);
		EventDelegate.Remove(addOutcomeButton.onClick, outcomesPanel.ClickedAddAlways);
		globalConditionsPanel.Blocks.Simple = false;
		localConditionsPanel.Blocks.Simple = false;
		outcomesPanel.Blocks.Simple = false;
		globalConditionsPanel.Refresh();
		localConditionsPanel.Refresh();
		outcomesPanel.Refresh();
	}

	public void DisableAdvancedModeToggle()
	{
		if (advancedModeToggle.enabled)
		{
			advancedModeToggle.enabled = false;
		}
	}

	public void EnableAdvancedModeToggle()
	{
		if (!advancedModeToggle.enabled)
		{
			advancedModeToggle.enabled = true;
		}
	}

	private void AllEventsAdvancedCallBack(bool didConfirm)
	{
		if (didConfirm)
		{
			allEventsAdvanced = true;
			RemoveEventDelegates();
			enableAllEventsAdvanced.enabled = false;
			enableAllEventsAdvanced.transform.GetComponent<UIButton>().isEnabled = false;
			SetAdvancedMode();
			advancedModeToggle.enabled = false;
			AddEventDelegates();
		}
		else
		{
			// Unticking fires onChange again, but AllEventsAdvancedEnable only acts on a ticked
			// toggle, so no second modal appears.
			enableAllEventsAdvanced.value = false;
		}
	}

	private void AllEventsAdvancedEnable()
	{
		// Only ticking asks for confirmation; unticking is ignored here.
		if (UIToggle.current.value)
		{
			ConfirmationModal.Instance.ForceShow("Event_Toggle_Advance_All_Title", "Event_Toggle_Advance_All_Text", AllEventsAdvancedCallBack, "Yes", "No");
		}
	}

	private void ResetToggle()
	{
		// In simple mode the clicked add button's own toggle is forced back on. UIButton.current
		// is the button whose click is being handled.
		if (!advancedModeToggle.value)
		{
			UIButton.current.transform.GetComponent<UIToggle>().value = true;
		}
	}

	public void Reset()
	{
		eventList.DeleteElements();
	}

	public void ResetAdvanced()
	{
		// The subscreen's toggles are only refreshed while it is active in the hierarchy.
		if (advancedScreen.gameObject.activeInHierarchy)
		{
			advancedScreen.SetToggles();
		}
	}
}
