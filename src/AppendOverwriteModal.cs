/*
 * Shows a three-button confirmation dialog and reports which button was pressed to callbacks
 * queued by whoever opened it. Callers reach it through the static Instance, which Initialise
 * sets, and open it with ForceShow for localisation keys or ForceShowRaw for literal header and
 * content text. Each call queues its callback. A click on any button hides the modal and then
 * drains the queue, passing a true flag only for the pressed button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppendOverwriteModal : ModalMessageBox
{
	/// <summary>
	/// Set by Initialise, so Instance returns null until a dialog has been initialised.
	/// </summary>
	private static AppendOverwriteModal instance = null;

	public UIButton buttonA;
	public UIButton buttonB;
	public UIButton buttonC;
	public UILabel  buttonALabel;
	public UILabel  buttonBLabel;
	public UILabel  buttonCLabel;


	/// <summary>
	/// Callbacks waiting for the next click; several ForceShow calls before one click all receive
	/// that same answer.
	/// </summary>
	Queue<ButtonClickCallback> callbacks = new Queue<ButtonClickCallback>();
	
	
	public static AppendOverwriteModal Instance
	{
		get
		{
			return instance;
		}
	}


	/// <summary>
	/// Exactly one flag is true, matching the button that was clicked.
	/// </summary>
	public delegate void ButtonClickCallback(bool buttonA, bool buttonB, bool buttonC);

	
	public override void Initialise()
	{
		base.Initialise();

		instance = this;

		buttonB.gameObject.SetActive(true);

	}

	
	protected override void InitialiseBindings()
	{
		bool includeInactive = true;
		// Searches this object and its children, inactive ones included, so the panel binds even
		// while the dialog starts hidden.
		this.m_panel = base.GetComponentsInChildren<UIPanel>(includeInactive)[0];
		this.m_header = GUIUtils.GetFirstChildComponent<UILabel>("Text_Header", this.gameObject);
		this.m_content = GUIUtils.GetFirstChildComponent<UILabel>("Text_Content", this.gameObject);
		this.buttonA = GUIUtils.GetFirstChildComponent<UIButton> ("Button_Action_A", this.gameObject);
		this.buttonB = GUIUtils.GetFirstChildComponent<UIButton> ("Button_Action_B", this.gameObject);
	}

	
	protected override void AddHandlers()
	{
		base.AddHandlers();
		EventDelegate.Add(this.buttonA.onClick, OnButtonAClicked);
		EventDelegate.Add(this.buttonB.onClick, OnButtonBClicked);
		EventDelegate.Add(this.buttonC.onClick, OnButtonCClicked);
	}

	
	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		EventDelegate.Remove(this.buttonA.onClick, OnButtonAClicked);
		EventDelegate.Remove(this.buttonB.onClick, OnButtonBClicked);
		EventDelegate.Remove(this.buttonC.onClick, OnButtonCClicked);

	}



	protected override void HandleStatusMessageDispatched(string message, bool isErrorMessage)
	{
		// The header is always the localised confirmation title; only the content follows the
		// message, which is used as a localisation key.
		this.m_header.text = CLocalisationManager.GetText("UI_Confirm_Dialogue_Title",false,string.Empty);
		this.m_content.text = CLocalisationManager.GetText(message,false,string.Empty);
	}


	public void ForceShow(string withHeader, string andContent, ButtonClickCallback andCallback, string buttonAText = "", string buttonBText = "", string buttonCText = "") 
	{
		this.m_header.text = CLocalisationManager.GetText(withHeader, false, string.Empty);
		this.m_content.text = CLocalisationManager.GetText(andContent, false, string.Empty);

		// A null callback is not queued, so the dialog can be shown with nobody waiting for the
		// answer.
		if (andCallback != null)
		{
			callbacks.Enqueue(andCallback);
		}
		
		EnableModal(true);
		
		// Button labels are localised from keys; the empty defaults give each label the lookup of
		// an empty key.
		this.buttonALabel.text = CLocalisationManager.GetText(buttonAText, false, string.Empty);
		this.buttonBLabel.text = CLocalisationManager.GetText(buttonBText, false, string.Empty);
		this.buttonCLabel.text = CLocalisationManager.GetText(buttonCText, false, string.Empty);
	}

	public void ForceShowRaw(string withHeader, string andContent, ButtonClickCallback andCallback, string buttonAText = "", string buttonBText = "", string buttonCText = "") 
	{
		// The header and content show exactly as passed, but the button labels still go through
		// localisation.
		this.m_header.text = withHeader;
		this.m_content.text = andContent;
		
		if (andCallback != null)
		{
			callbacks.Enqueue(andCallback);
		}
		
		EnableModal(true);
		
		this.buttonALabel.text = CLocalisationManager.GetText(buttonAText, false, string.Empty);
		this.buttonBLabel.text = CLocalisationManager.GetText(buttonBText, false, string.Empty);
		this.buttonCLabel.text = CLocalisationManager.GetText(buttonCText, false, string.Empty);
	}


	public void ForceHide()
	{
		// Hides without running or clearing queued callbacks, so they still fire on a later click.
		EnableModal(false);
	}


	private void OnButtonAClicked()
	{
		// The dialog hides before the callbacks run, so a callback that reopens it through
		// ForceShow leaves it visible.
		EnableModal(false);
		
		DoCallbacks(true, false, false);
	}

	private void OnButtonBClicked()
	{
		EnableModal(false);
		
		DoCallbacks(false, true, false);
	}

	private void OnButtonCClicked()
	{
		EnableModal(false);
		
		DoCallbacks(false, false, true);
	}


	/// <summary>
	/// Callbacks run in the order they were queued, and exactly one flag is true. One that a callback
	/// queues by showing the dialog again waits for the next click.
	/// </summary>
	private void DoCallbacks(bool buttonA, bool buttonB, bool buttonC)
	{
		for (int i = callbacks.Count; i > 0; i--)
		{
			callbacks.Dequeue().Invoke(buttonA, buttonB, buttonC);
		}
		
	}
}
