/*
 * A list row with a name label, a link to its owning list, and a double-click rename. Two
 * ClickedRename calls within 1.5 seconds open the rename overlay.
 */
using System;
using UnityEngine;

public class GameItemElement : UIDropdownPopupElement
{
	public virtual string Type
	{
		get; set;
	}

	#region Properties

	#region Name
	public virtual string Name
	{
		get
		{
			return nameLabel.text;
		}
		set
		{
			nameLabel.text = value;
		}
	}
	#endregion

	#region ParentList

	protected GameItemList parentList;

	public GameItemList ParentList
	{
		get
		{
			return parentList;
		}
		set
		{
			parentList = value;
		}
	}
	#endregion
	#endregion
	private bool secondClick = false;
	private float firstClickTime = 0f;
	


	/// <summary>
	/// The first call stores the time. A second call within 1.5 seconds opens the overlay, and a
	/// slower one resets the state. Calls at 10.0 and 11.2 open it; calls at 10.0 and 12.0 reset
	/// it, so a third call counts as a new first click.
	/// </summary>
	public virtual void ClickedRename()
	{
		if (!secondClick)
		{
			firstClickTime = Time.realtimeSinceStartup;
			secondClick = true;
			return;
		}

		if (Mathf.Abs(Time.realtimeSinceStartup - firstClickTime) < 1.5f)
		{
			secondClick = false;
            GameItemRenameOverlay overlay = CUIManager.instance.GetOverlay("Edit_Name_Modal") as GameItemRenameOverlay;
            overlay.Show(this);
		}
		else
		{
			secondClick = false;
		}
	}

	public void Awake()
	{
	}
}
