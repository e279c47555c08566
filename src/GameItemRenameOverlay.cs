/*
 * A modal that renames one list row. Show builds the title and prompt keys from the row's Type,
 * translates them, puts the current name in the field and opens the modal. Accept writes the name
 * through the row's Name setter and reselects the row through its parent list, so ElementSelected
 * runs again with the new name.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameItemRenameOverlay : CGameScreen
{
	#region In Spector

	#region UI Elements
	[Header("UI Elements")]
	[SerializeField]
	protected UILabel title;

	[SerializeField]
	protected UILabel prompt;

	[SerializeField]
	protected UIInput nameEntry;

    [SerializeField]
    protected UILabelAutotranslate titleAutoTranslate;

    [SerializeField]
    protected UILabelAutotranslate promptAutoTranslate;
	#endregion
	#endregion
	#region Properties

	#region Element
	private GameItemElement _element;

	public GameItemElement Element
	{
		get
		{
			return _element;
		}
		set
		{
			_element = value;

			// Reads value.Name at once, so a null element throws here.
			nameEntry.value = value.Name;
		}
	}
	#endregion
	#endregion
	
	private static string titleFormat = "UI_Rename_Title_{0}";
	private static string promptFormat = "UI_Rename_Prompt_{0}";

	public void Show(GameItemElement element)
	{
		// For a row whose Type is "Action" the key is "UI_Rename_Title_Action".
		title.text = string.Format(titleFormat, element.Type);
		prompt.text = string.Format(promptFormat, element.Type);
        
        titleAutoTranslate.CaptureInitialText();
        promptAutoTranslate.CaptureInitialText();

        titleAutoTranslate.AutoTranslate();
        promptAutoTranslate.AutoTranslate();

		Element = element;
		CUIManager.instance.ShowOverlay(this);
	}

	#region Events
	public void ClickedAccept()
	{
		_element.Name = nameEntry.value;
		// Reselecting raises ElementSelected again, so a listener such as
		// CGovActionsBase.ActionSelected rebuilds its view with the new name.
		_element.ParentList.Select(_element);
		CUIManager.instance.HideOverlay(this);
	}

	public void ClickedCancel()
	{
		CUIManager.instance.HideOverlay(this);
	}
	#endregion
}
