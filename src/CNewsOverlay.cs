/*
 * Edits an event outcome's news message and its popup (title, text and icon), keeping the
 * EventOutcome in outcomeRoot in step with the widgets. It also converts that outcome to and from
 * an EventNode tree. Initialise seeds a blank outcome, and InitialiseUIFromData fills the widgets
 * from whichever outcome is set. The SyntaxTree setter loads a stored outcome and records its icon
 * in appliedIcon. Uploaded popup icons are registered with the export data, and ReleaseIcon
 * removes the ones this edit added and no longer uses; it is called on a new upload, on Apply, on
 * Close and when the popup is switched off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CNewsOverlay : HandleEditorOverlay
{
	public override void Initialise()
	{
		base.Initialise();
		// Each helper dropdown offers the three placeholders "%C", "%D" and "%E", which the
		// selection handlers append to a text field.
		foreach (UIDropdownPopupList uidropdownPopupList in this.newsHelperList)
		{
			uidropdownPopupList.AddElement("Country Name", true, "%C", false, false);
			uidropdownPopupList.AddElement("Disease Name", true, "%D", false, false);
			uidropdownPopupList.AddElement("UI_Evolution_Name", true, "%E", false, false);
		}
		this.variableList = new List<VariableSetter>();
		// Only direct children of variableTable that carry a VariableSetter are collected. They
		// later receive the outcome and have their callbacks added and removed along with the
		// overlay's own.
		for (int j = 0; j < this.variableTable.transform.childCount; j++)
		{
			Transform child = this.variableTable.transform.GetChild(j);
			VariableSetter component = child.GetComponent<VariableSetter>();
			if (component != null)
			{
				this.variableList.Add(component);
			}
		}
		// The default outcome has one empty news message with priority 1, which matches what
		// XMLFromTree produces for a null tree.
		EventOutcome outcome = new EventOutcome();
		outcome.popupTitle = new ParameterisedString();
		outcome.popupMessage = new ParameterisedString();
		outcome.newsMessages = new List<ParameterisedString>
		{
			new ParameterisedString()
		};
		outcome.newsPriorities = new List<int>
		{
			1
		};
		this.SetData(outcome);
	}

	protected override void InitialiseUIFromData()
	{
		base.InitialiseUIFromData();
		if (this.outcomeRoot == null)
		{
			return;
		}
		// News counts as in use when the first message has text, and the popup counts as in use
		// when its title or message has text. An outcome with neither, such as the blank one from
		// Initialise, opens with both sections switched on.
		bool flag = this.outcomeRoot.newsMessages.Count > 0 && !string.IsNullOrEmpty(this.outcomeRoot.newsMessages[0].text);
		bool flag2 = (this.outcomeRoot.popupTitle != null && !string.IsNullOrEmpty(this.outcomeRoot.popupTitle.text)) || (this.outcomeRoot.popupMessage != null && !string.IsNullOrEmpty(this.outcomeRoot.popupMessage.text));
		if (!flag && !flag2)
		{
			flag = true;
			flag2 = true;
		}
		this.newsToggle.SetState(flag);
		this.ToggleNews(flag, null);
		this.popupToggle.SetState(flag2);
		this.TogglePopup(flag2, null);
		foreach (VariableSetter variableSetter in this.variableList)
		{
			variableSetter.Initialise(this.outcomeRoot);
		}
		IDictionary<string, Texture2D> customIcons = ScenarioCreatorAPI.Instance.ExportData.GetCustomIcons();
		// popupIcon is the key that OnIconUploaded registers with the export data, so an uploaded
		// icon is found here and shown as the grid's current icon.
		if (customIcons.ContainsKey(this.outcomeRoot.popupIcon))
		{
			this.popupIconGrid.currentIcon.mainTexture = customIcons[this.outcomeRoot.popupIcon];
		}
	}

	protected override void AddEventDelegates()
	{
		base.AddEventDelegates();
		EventDelegate.Add(this.uploadIconButton.onClick, new EventDelegate.Callback(this.IconUploader));
		// Index 0 of newsHelperList feeds the news text and index 1 feeds the popup text, so the
		// array needs at least two entries.
		EventDelegate.Add(this.newsHelperList[0].onSelect, new EventDelegate.Callback(this.NewsHelperSelected));
		EventDelegate.Add(this.newsHelperList[1].onSelect, new EventDelegate.Callback(this.PopupHelperSelected));
		this.newsToggle.selectionCallback += this.ToggleNews;
		this.popupToggle.selectionCallback += this.TogglePopup;
		foreach (VariableSetter variableSetter in this.variableList)
		{
			variableSetter.AddCallbacks();
		}
	}

	protected override void RemoveEventDelegates()
	{
		base.RemoveEventDelegates();
		EventDelegate.Remove(this.uploadIconButton.onClick, new EventDelegate.Callback(this.IconUploader));
		EventDelegate.Remove(this.newsHelperList[0].onSelect, new EventDelegate.Callback(this.NewsHelperSelected));
		EventDelegate.Remove(this.newsHelperList[1].onSelect, new EventDelegate.Callback(this.PopupHelperSelected));
		foreach (VariableSetter variableSetter in this.variableList)
		{
			variableSetter.RemoveCallbacks();
		}
	}

	protected void SetData(EventOutcome outcome)
	{
		this.outcomeRoot = outcome;
		// While the overlay is inactive in the hierarchy, only the reference is stored and the
		// widgets are left unchanged.
		if (base.gameObject.activeInHierarchy)
		{
			this.RunWithoutEvents(new Action(this.InitialiseUIFromData));
		}
	}

	protected void NewsHelperSelected()
	{
		// The chosen placeholder is appended to the end of the text: "Outbreak in " with "%C"
		// selected becomes "Outbreak in %C".
		this.newsText.SetState(this.newsText.GetValue() + UIDropdownPopupList.current.Value);
	}

	protected void PopupHelperSelected()
	{
		this.popupText.SetState(this.popupText.GetValue() + UIDropdownPopupList.current.Value);
	}

	protected void IconUploader()
	{
		// The blocker is hidden both when the window is closed and when a file is chosen. A chosen
		// PNG is loaded at 184 by 184 in ARGB32 into the grid's current icon, and the result goes
		// to OnIconUploaded.
		BlockerModal.Instance.Show();
		UniFileBrowser.use.SetFileExtensions(new string[]
		{
			".png"
		});
		UniFileBrowser.use.SendWindowCloseMessage(delegate
		{
			BlockerModal.Instance.Hide();
		});
		UniFileBrowser.use.OpenFileWindow(delegate(string pathToFile)
		{
			BlockerModal.Instance.Hide();
			base.StartCoroutine(PNGLoader.instance.LoadIcon(pathToFile, this.popupIconGrid.currentIcon, new Action<UITexture, Texture2D, string>(this.OnIconUploaded), 184, 184, TextureFormat.ARGB32, "UI_Custom_Scenario_Icon_Warning"));
		});
	}

	protected void OnIconUploaded(UITexture texture, Texture2D icon, string fileName)
	{
		// Releases an icon uploaded earlier in this edit before registering the new one under
		// "custom_" plus the file name.
		this.ReleaseIcon(this.outcomeRoot.popupIcon);
		// The same key is stored in the outcome and used to register the texture, which lets
		// InitialiseUIFromData find the icon again through popupIcon.
		this.outcomeRoot.popupIcon = "custom_" + fileName;
		texture.mainTexture = icon;
		ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon("custom_" + fileName, icon);
	}

	public static EventNode TreeFromParamString(ParameterisedString paramstring, string label)
	{
		// Builds a "parameter.string" node carrying the given label, with one literal child
		// labelled "text" that holds the string; ParamStringFromTree reads that child back.
		string type = "parameter.string";
		string label2 = label;
		return new EventNode(type, null, null, label2)
		{
			Children = 
			{
				new EventNode("literal", paramstring.text, null, "text")
			}
		};
	}

	public static ParameterisedString ParamStringFromTree(EventNode tree)
	{
		return new ParameterisedString(tree.Find("text", true).Data);
	}

	public static void XMLFromTree(EventNode tree, EventOutcome outcome)
	{
		// A null tree resets the outcome to empty popup fields and one empty news message with
		// priority 1. Otherwise each field is looked up by its label. Only one news message is
		// read, and a news.priority that is not a number makes int.Parse throw a FormatException.
		if (tree.IsNull)
		{
			outcome.popupTitle = new ParameterisedString(string.Empty);
			outcome.popupMessage = new ParameterisedString(string.Empty);
			outcome.popupIcon = string.Empty;
			outcome.newsMessages = new List<ParameterisedString>
			{
				new ParameterisedString(string.Empty)
			};
			outcome.newsPriorities = new List<int>
			{
				1
			};
		}
		else
		{
			outcome.popupTitle = CNewsOverlay.ParamStringFromTree(tree.Find("popup.title", true));
			outcome.popupMessage = CNewsOverlay.ParamStringFromTree(tree.Find("popup.message", true));
			outcome.popupIcon = tree.Find("popup.icon", true).Data;
			outcome.newsMessages = new List<ParameterisedString>
			{
				CNewsOverlay.ParamStringFromTree(tree.Find("news.message", true))
			};
			outcome.newsPriorities = new List<int>
			{
				int.Parse(tree.Find("news.priority", true).Data)
			};
		}
	}

	public static EventNode TreeFromXML(EventOutcome outcome)
	{
		// The "news" node always gets five children in this order: popup.title, popup.message,
		// popup.icon, news.message and news.priority. Only the first message and the first
		// priority are written, so a priority of 3 becomes the literal "3". An empty message list
		// gives a blank message with priority "1".
		EventNode eventNode = new EventNode("function", "news", null, "news");
		eventNode.Children.Add(CNewsOverlay.TreeFromParamString(outcome.popupTitle, "popup.title"));
		eventNode.Children.Add(CNewsOverlay.TreeFromParamString(outcome.popupMessage, "popup.message"));
		eventNode.Children.Add(new EventNode("literal", outcome.popupIcon, null, "popup.icon"));
		if (outcome.newsMessages.Count > 0)
		{
			eventNode.Children.Add(CNewsOverlay.TreeFromParamString(outcome.newsMessages[0], "news.message"));
			eventNode.Children.Add(new EventNode("literal", outcome.newsPriorities[0].ToString(), null, "news.priority"));
		}
		else
		{
			eventNode.Children.Add(CNewsOverlay.TreeFromParamString(new ParameterisedString(), "news.message"));
			eventNode.Children.Add(new EventNode("literal", "1", null, "news.priority"));
		}
		return eventNode;
	}

	public override EventNode SyntaxTree
	{
		get
		{
			return CNewsOverlay.TreeFromXML(this.outcomeRoot);
		}
		set
		{
			// XMLFromTree writes into the current outcome object instead of replacing it. The icon
			// it loads becomes appliedIcon, the baseline that ReleaseIcon compares against.
			CNewsOverlay.XMLFromTree(value, this.outcomeRoot);
			this.appliedIcon = this.outcomeRoot.popupIcon;
			this.SetData(this.outcomeRoot);
		}
	}

	public override void ClickedApply()
	{
		// On Apply, the icon the outcome was opened with is removed if the edit has replaced it.
		// On Close, below, the icon set during the edit is removed instead.
		this.ReleaseIcon(this.appliedIcon);
		base.ClickedApply();
	}

	public override void ClickedClose()
	{
		this.ReleaseIcon(this.outcomeRoot.popupIcon);
		base.ClickedClose();
	}

	/// <summary>
	/// Releases the icon only once the edit has replaced the one the outcome was opened with: the
	/// handle refers to that one until Apply, and keeps it on Cancel.
	/// </summary>
	private void ReleaseIcon(string icon)
	{
		if (this.outcomeRoot.popupIcon != this.appliedIcon)
		{
			ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon(icon);
		}
	}

	private void ToggleNews(bool b, string v)
	{
		// Switching news off also empties the text widget and resets the priority to 1.
		this.newsManager.SetObjectState(this.newsText.gameObject, b);
		this.newsManager.SetObjectState(this.newsPriority.gameObject, b);
		if (!b)
		{
			this.newsText.SetState(string.Empty);
			this.newsPriority.SetState(1);
		}
		this.variableTable.repositionNow = true;
	}

	private void TogglePopup(bool b, string v)
	{
		this.popupManager.SetObjectState(this.popupTitle.gameObject, b);
		this.popupManager.SetObjectState(this.popupText.gameObject, b);
		this.popupManager.SetObjectState(this.popupIconGrid.gameObject, b);
		this.popupManager.SetObjectState(this.popupIconObject.gameObject, b);
		// Switching off the popup releases an icon uploaded in this edit and clears the fields.
		// Switching it on falls back to "popup_disease" when no icon is set.
		if (!b)
		{
			this.ReleaseIcon(this.outcomeRoot.popupIcon);
			this.popupTitle.SetState(string.Empty);
			this.popupText.SetState(string.Empty);
			this.popupIconGrid.SetState(null);
		}
		else if (!string.IsNullOrEmpty(this.outcomeRoot.popupIcon))
		{
			this.popupIconGrid.SetState(this.outcomeRoot.popupIcon);
		}
		else
		{
			this.popupIconGrid.SetState("popup_disease");
		}
		// Setting repositionNow makes the table lay itself out again now that rows have been shown
		// or hidden.
		this.variableTable.repositionNow = true;
	}

	[Header("News Elements")]
	public ToggleSelector newsToggle;

	public UIToggledObjectStates newsManager;

	public UIDropdownPopupList[] newsHelperList;

	public ParameterisedStringSetter newsText;

	public IntListSetter newsPriority;

	[Header("Popup Elements")]
	public ToggleSelector popupToggle;

	public UIToggledObjectStates popupManager;

	public UIButton uploadIconButton;

	public GameObject popupIconObject;

	public IconSetter popupIconGrid;

	public ParameterisedStringSetter popupTitle;

	public ParameterisedStringSetter popupText;

	[Header("Other")]
	public UITable variableTable;

	protected EventOutcome outcomeRoot;

	/// <summary>
	/// Holds the popup icon key the outcome had when it was loaded through SyntaxTree. ReleaseIcon
	/// removes nothing while the outcome still uses this key.
	/// </summary>
	private string appliedIcon;

	protected List<VariableSetter> variableList;
}
