/*
 * A scrolling UITable of selectable rows that returns discarded rows to a pool for reuse.
 * Subclasses create rows with NewElement, place them with AddElement, and override the Clicked
 * handlers. Select keeps one row toggled on and raises ElementSelected for every change, including
 * null. blankCount numbers new blank names. Initialise must run first because it creates the set,
 * the pool and the add button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameItemList : MonoBehaviour
{
	#region Delegates
	public delegate void Element(GameItemElement element);

	#endregion
	#region In Spector

	#region Element Prefabs
	[Header("Element Prefabs")]
	[SerializeField]
	protected GameItemElement elementPrefab;
	#endregion

	#region UI Elements
	[SerializeField]
	protected UIDropdownPopupElement addNewPrefab;

	[Header("UI Elements")]
	[SerializeField]
	protected UITable table;

	[SerializeField]
	protected UIScrollBar scrollBar;

	[SerializeField]
	protected UIScrollView scrollView;

	[SerializeField]
	protected UIPanel optionsPanel;
	#endregion

	#region Localisation Tags

	[Header("Localisation Tags")]
	[SerializeField]
	protected string deleteAllTag;
	#endregion
	#endregion

	#region Events

	public event Element ElementSelected;
	#endregion

	#region Properties
	public GameItemElement Selected { get; protected set; }

	#endregion

	/// <summary>
	/// Counter for RenameBlank. It drops by one on each removal, never below zero, and returns to
	/// zero on delete-all.
	/// </summary>
	protected int blankCount;
	public string baseItemName = "Game Item";

	/// <summary>
	/// The live rows; elementPool holds rows that are hidden and waiting to be reused.
	/// </summary>
	protected HashSet<GameItemElement> elements;
	protected Queue<GameItemElement> elementPool;
	public GameItemCreateNewOverlay createNewOverlay;

	#region Methods

	public virtual void Initialise()
	{
		elements = new HashSet<GameItemElement>();
		elementPool = new Queue<GameItemElement>();

		blankCount = 0;

		UIDropdownPopupElement addNewElement = GameObject.Instantiate<UIDropdownPopupElement>(addNewPrefab);
		// Parented to the table, so Refresh positions it along with the rows.
		addNewElement.transform.parent = table.transform;
		addNewElement.transform.localScale = Vector3.one;
		addNewElement.name = "ZZ_Action_Add";

		Refresh();


		EventDelegate.Add(addNewElement.Button.onClick, ClickedCreate);

		
	}

	/// <summary>
	/// Reuses a pooled row or creates a new one. The click handler captures this row, and
	/// DiscardElement clears onClick so a reused row does not keep an old handler. The row is not
	/// placed until the caller calls AddElement.
	/// </summary>
	protected virtual GameItemElement NewElement(string name)
	{
		GameItemElement element;
		if (elementPool.Count > 0)
		{
			element = elementPool.Dequeue();
			element.gameObject.SetActive(true);
		}
		else
		{
			element = GameObject.Instantiate<GameItemElement>(elementPrefab);
		}

		element.name = string.Format("{0}: {1}", baseItemName, name);
		element.SetName(name, true);
		EventDelegate elementSelectEvent = new EventDelegate(() => { Select(element); });
		EventDelegate.Add(element.Button.onClick, elementSelectEvent);
		

		return element;
	}

	/// <summary>
	/// Does not remove the row from elements; the caller does that.
	/// </summary>
	protected virtual void DiscardElement(GameItemElement element)
	{
		element.GetComponent<UIToggle>().value = false;
		element.Button.onClick.Clear();
		element.gameObject.SetActive(false);
		elementPool.Enqueue(element);
	}

	/// <summary>
	/// Turns the old toggle off and the new one on; null clears the selection. The event is raised
	/// even when the same row is selected again.
	/// </summary>
	public virtual void Select(GameItemElement element)
	{
		if (Selected != null)
		{
			Selected.GetComponent<UIToggle>().value = false;
		}
		Selected = element;
		if (Selected != null)
		{
			Selected.GetComponent<UIToggle>().value = true;
		}

		if (ElementSelected != null)
		{
			ElementSelected(element);
		}
	}

	/// <summary>
	/// baseItemName "Game Item" with blankCount 0 gives "New Game Item: 01". D2 pads to two digits,
	/// so 100 stays "100".
	/// </summary>
	public virtual string RenameBlank()
	{
		++blankCount;
		string name = string.Format("New {0}: {1:D2}", baseItemName, blankCount);
		return name;
	}

	/// <summary>
	/// Without " - Copy", a name that is in use gets " - Copy" added ("Flu" gives "Flu - Copy"),
	/// and a name that is not in use is returned unchanged.
	/// </summary>
	public virtual string RenameDuplicate(string name)
	{
		// Check if the original exists.
		bool exists = false;

		foreach (var element in elements)
		{
			if (element.Name == name)
			{
				exists = true;
				break;
			}
		}

		string root = string.Empty;
		string index = string.Empty;
		// "Flu - Copy" gives "Flu - Copy 01". "Flu - Copy 01" splits into root "Flu" and index 1,
		// giving "Flu - Copy 02". "Flu - Copy x" has a non-numeric index and gives "Flu - Copy x -
		// Copy 01".
		if (name.Contains(" - Copy"))
		{
			if (name.EndsWith(" - Copy"))
			{
				name = string.Format("{0} {1:D2}", name, 1);
			}
			else
			{
				if (name.Contains(" "))
				{
					index = name.Substring(name.LastIndexOf(" ") + 1);
					root = name.Substring(0, name.LastIndexOf(" "));
				}

				if (root.EndsWith(" - Copy"))
				{
					root = root.Substring(0, root.Length - " - Copy".Length);
				}

				int indexNum;
				if (int.TryParse(index, out indexNum))
				{
					name = string.Format("{0} - Copy {1:D2}", root, indexNum + 1);
				}
				else
				{
					name = string.Format("{0} - Copy {1:D2}", name, 1);
				}

			}

		}
		else if (exists)
		{
			name = string.Format("{0} - Copy", name);
		}

		return name;
	}

	protected virtual void AddElement(GameItemElement element)
	{
		elements.Add(element);

		// Setting the parent keeps the row's world scale, so localScale is reset to match the
		// table.
		element.transform.parent = table.transform;
		element.transform.localScale = Vector3.one;

		Refresh();
	}

	public virtual void RemoveElement(GameItemElement element)
	{
		// The clamp stops the counter going below zero; a count of 0 stays 0.
		blankCount = Mathf.Clamp(blankCount - 1, 0, Int32.MaxValue);
		elements.Remove(element);
		DiscardElement(element);
		Refresh();
	}

	/// <summary>
	/// Every row goes back to the pool. Selected is left unchanged here; Clear handles it.
	/// </summary>
	protected virtual void ClearElements()
	{
		foreach (var element in elements)
		{
			DiscardElement(element);
		}

		elements.Clear();
		Refresh();
	}

	public virtual void DeleteElements()
	{
		blankCount = 0;
		Clear();
	}

	protected virtual void Refresh()
	{
		table.Reposition();
		scrollView.Press(false); // For some reason this needs to be cancelled first.
		if (scrollView.shouldMoveVertically)
		{
			scrollView.UpdatePosition();
		}
        scrollView.panel.Refresh();
	}


	public virtual void ClickedCreate()
	{
	}

    /// <summary>
    /// The base version ignores itemName and only scrolls to the end when the view can scroll
    /// vertically.
    /// </summary>
    public virtual void CreateNew(string itemName)
    {
        if (scrollView.shouldMoveVertically)
        {
            scrollView.SetDragAmount(0, 1f, true);
        }
    }

	public virtual void ClickedDelete()
	{
		if (Selected != null)
		{
			RemoveElement(Selected);
			// Deselecting after removal raises ElementSelected with null, so listeners hide their
			// details.
			Select(null);
		}
	}

	public virtual void ClickedRename()
	{
		if (Selected == null)
		{
			return;
		}
	
		Selected.ClickedRename();
	}

	public virtual void ClickedDuplicate()
	{
	}

	public virtual void ClickedDeleteAll()
	{
		ConfirmationModal.Instance.ForceShow("FE_Are_You_Sure", deleteAllTag, delegate(bool delete)
			{
				if (delete)
				{
					// Runs only when the user confirms.
					DeleteElements();
				}
			}, "UI_Yes", "UI_No");
	}

	public void Clear()
	{
		ClearElements();
		// The selection is cleared after the rows are discarded, and the options panel is hidden.
		Select(null);
		optionsPanel.gameObject.SetActive(false);
	}
	#endregion
}
