/*
 * Builds and runs an NGUI dropdown: headers and selectable elements are instantiated from template
 * children into a UITable, shown or hidden through dropdownContainer, and reported to listeners
 * through onSelect. Init runs once, from Awake or from the first add; it finds templates when none
 * are assigned and registers the list in a static registry, so opening one dropdown closes every
 * other. Clear hides rows into recycle pools, which later adds draw from before instantiating
 * anything. Selection sets the static current only while onSelect handlers run, then copies the
 * element's text to the title label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDropdownPopupList : MonoBehaviour
{
	[Comment("The template list element (selectable element)")]
	public UIDropdownPopupElement prefabElement;

	[Comment("Template list header (non-interactive element)")]
	public UIDropdownPopupHeader prefabHeader;

	[Comment("Label which is updated with the selected value")]
	public UILabel titleLabel;

	[Comment("Autotranslate which if set is updated with the selected value")]
	public UILabelAutotranslate titleLabelTranslate;

	[Comment("Table which contains the popup list elements")]
	public UITable containerTable;

	[Comment("Draggable panel or UISCrollview for the popup section to allow scrolling")]
	public UIScrollView dragPanel;

	[Comment("Parent game object of entire dropdown, including background etc. - the root of what's shown/hidden on popup")]
	public GameObject dropdownContainer;

	[Comment("A Button which will toggle the list open/closed")]
	public UIButton toggleButton;

	[Comment("Should we autotranslate the values?")]
	public bool autoTranslate;

	[Comment("Should we ignore translation errors?")]
	public bool ignoreAutoTranslateError;

	[Comment("Arrow indicating this is a dropdown.")]
	public GameObject arrow;

	/// <summary>
	/// When _locked is true, toggle clicks are ignored and the arrow is hidden; each element add
	/// sets it whenever the list holds one element or none.
	/// </summary>
	protected bool _locked;

	protected bool isInitialised;

	/// <summary>
	/// elementID and headerID feed the numbered object names built when sortByName or sortByData is
	/// false.
	/// </summary>
	protected int elementID;

	protected int headerID;

	private Transform dummyTransform;

	public List<UIDropdownPopupElement> elements = new List<UIDropdownPopupElement>();

	private List<UIDropdownPopupHeader> headers = new List<UIDropdownPopupHeader>();

	private List<GameObject> contents = new List<GameObject>();

	protected List<UIDropdownPopupElement> recycledElements = new List<UIDropdownPopupElement>();

	protected List<UIDropdownPopupHeader> recycledHeaders = new List<UIDropdownPopupHeader>();

	public List<EventDelegate> onSelect = new List<EventDelegate>();

	/// <summary>
	/// thisCurrent keeps the last element selected in this list; current is shared by all lists and
	/// is non-null only while onSelect executes.
	/// </summary>
	public UIDropdownPopupElement thisCurrent;

	public static UIDropdownPopupElement current;

	public bool Locked
	{
		get
		{
			return _locked;
		}
		set
		{
			_locked = value;
			if (arrow != null)
			{
				arrow.SetActive(!value);
			}
		}
	}

	private void Awake()
	{
		Init();
	}

	private void OnEnable()
	{
		// Awake runs before this, so Init has already run; every enable starts with the dropdown
		// closed.
		SetActive(false);
	}

	private void Init()
	{
		if (isInitialised)
		{
			return;
		}
		isInitialised = true;
		if (titleLabelTranslate != null)
		{
			titleLabelTranslate.enabled = autoTranslate;
			titleLabelTranslate.ignoreErrors = ignoreAutoTranslateError;
		}
		AddToList(this);
		// Without an assigned template, the first element found among the children becomes the
		// hidden template and the rest are destroyed, so placeholder rows never show.
		if ((bool)prefabElement)
		{
			prefabElement.gameObject.SetActive(false);
		}
		else
		{
			UIDropdownPopupElement[] componentsInChildren = GetComponentsInChildren<UIDropdownPopupElement>();
			if (componentsInChildren.Length > 0)
			{
				prefabElement = componentsInChildren[0];
			}
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (i == 0)
				{
					componentsInChildren[i].gameObject.SetActive(false);
					componentsInChildren[i].gameObject.name = "Prefab Element";
				}
				else
				{
					UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
				}
			}
		}
		if ((bool)prefabHeader)
		{
			prefabHeader.gameObject.SetActive(false);
		}
		else
		{
			UIDropdownPopupHeader[] componentsInChildren2 = GetComponentsInChildren<UIDropdownPopupHeader>();
			if (componentsInChildren2.Length > 0)
			{
				prefabHeader = componentsInChildren2[0];
			}
			for (int j = 0; j < componentsInChildren2.Length; j++)
			{
				if (j == 0)
				{
					componentsInChildren2[j].gameObject.SetActive(false);
					componentsInChildren2[j].gameObject.name = "Prefab Header";
				}
				else
				{
					UnityEngine.Object.Destroy(componentsInChildren2[j].gameObject);
				}
			}
		}
		// toggleButton and dropdownContainer are required here; Init runs only once, so this
		// listener is added only once.
		EventDelegate.Add(toggleButton.onClick, OnClickToggle);
		NGUITools.SetActive(dropdownContainer, false);
	}

	public void AddHeader(string title, bool sortByName = true)
	{
		Init();
		GameObject gameObject;
		// Pooled headers are reused oldest-first before a new one is instantiated from the
		// template.
		if (recycledHeaders.Count > 0)
		{
			gameObject = recycledHeaders[0].gameObject;
			recycledHeaders.RemoveAt(0);
		}
		else
		{
			gameObject = NGUITools.AddChild(containerTable.gameObject, prefabHeader.gameObject);
		}
		if (sortByName)
		{
			gameObject.name = "Element - " + title;
		}
		else
		{
			// This resets the element counter and bumps the header counter, so the first such
			// header is named 01_01 and its following elements 01_02, 01_03. Zero padding keeps
			// alphabetical order equal to insertion order up to 99.
			elementID = 0;
			gameObject.name = (++headerID).ToString("00") + "_" + (++elementID).ToString("00") + " - Element - " + title;
		}
		gameObject.SetActive(true);
		UIDropdownPopupHeader component = gameObject.GetComponent<UIDropdownPopupHeader>();
		component.SetTitle(title, autoTranslate, ignoreAutoTranslateError);
		contents.Add(component.gameObject);
		headers.Add(component);
	}

	public void AddElement(string name, bool active = true, string value = null, bool sortByData = true, bool sortByValue = true)
	{
		if (value == null)
		{
			value = name;
		}
		Init();
		GameObject gameObject;
		if (recycledElements.Count > 0)
		{
			gameObject = recycledElements[0].gameObject;
			recycledElements.RemoveAt(0);
		}
		else
		{
			gameObject = NGUITools.AddChild(containerTable.gameObject, prefabElement.gameObject);
		}
		// With sortByData, the object name uses value, or the GetText result for name when
		// sortByValue is false and autoTranslate is on. Otherwise it carries the current header
		// number and the next element number.
		if (sortByData)
		{
			gameObject.name = "Element - " + (sortByValue ? value : (autoTranslate ? CLocalisationManager.GetText(name, false, string.Empty) : name));
		}
		else
		{
			gameObject.name = headerID.ToString("00") + "_" + (++elementID).ToString("00") + " - Element - " + value;
		}
		gameObject.SetActive(true);
		UIDropdownPopupElement component = gameObject.GetComponent<UIDropdownPopupElement>();
		component.SetName(name, autoTranslate, ignoreAutoTranslateError);
		component.SetValue(value);
		component.SetActive(active);
		component.List = this;
		contents.Add(component.gameObject);
		elements.Add(component);
		// Example: after the first add Locked is true; the second add unlocks the list.
		Locked = elements.Count <= 1;
	}

	public void AddElementWithTooltip(string name, bool active = true, string value = null, string tooltip = null, bool sortByData = true, bool sortByValue = true)
	{
		if (value == null)
		{
			value = name;
		}
		Init();
		GameObject gameObject;
		if (recycledElements.Count > 0)
		{
			gameObject = recycledElements[0].gameObject;
			recycledElements.RemoveAt(0);
		}
		else
		{
			gameObject = NGUITools.AddChild(containerTable.gameObject, prefabElement.gameObject);
		}
		if (sortByData)
		{
			gameObject.name = "Element - " + (sortByValue ? value : (autoTranslate ? CLocalisationManager.GetText(name, false, string.Empty) : name));
		}
		else
		{
			gameObject.name = headerID.ToString("00") + "_" + (++elementID).ToString("00") + " - Element - " + value;
		}
		gameObject.SetActive(true);
		// The element template for this path must carry a UIDropdownPopupElementTooltip component.
		UIDropdownPopupElementTooltip component = gameObject.GetComponent<UIDropdownPopupElementTooltip>();
		component.SetNameTooltip(name, tooltip, autoTranslate, ignoreAutoTranslateError);
		component.SetValue(value);
		component.SetActive(active);
		component.List = this;
		contents.Add(component.gameObject);
		elements.Add(component);
		Locked = elements.Count <= 1;
	}

	public bool ContainsValue(string val)
	{
		return elements.Find((UIDropdownPopupElement e) => e.Value == val) != null;
	}

	public void OnClickToggle()
	{
		if (!Locked)
		{
			SetActive(!dropdownContainer.activeSelf);
		}
	}

	public void SetActive(bool b)
	{
		if (b)
		{
			// Opening first closes every registered list, this one included, so at most one
			// dropdown is open.
			CloseLists();
		}
		NGUITools.SetActive(dropdownContainer, b);
		if (b)
		{
			containerTable.Reposition();
			StartCoroutine(UpdateScrollbars());
		}
	}

	/// <summary>
	/// Waits one frame, so the scrollbars are updated after this frame's activation and table
	/// reposition.
	/// </summary>
	protected IEnumerator UpdateScrollbars()
	{
		yield return null;
		dragPanel.UpdateScrollbars(true);
	}

	/// <summary>
	/// Rows are hidden and pooled, not destroyed; their objects stay under the table and are
	/// renamed when reused.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			recycledElements.Add(elements[i]);
			elements[i].gameObject.SetActive(false);
		}
		elements.Clear();
		for (int j = 0; j < headers.Count; j++)
		{
			recycledHeaders.Add(headers[j]);
			headers[j].gameObject.SetActive(false);
		}
		headers.Clear();
	}

	public void Reposition()
	{
		containerTable.Reposition();
		// Scroll positions are read before ResetPosition and put back with SetDragAmount, so the
		// relayout keeps the scroll place; the dropdown is then closed.
		float value = ((!dragPanel.verticalScrollBar) ? 0f : dragPanel.verticalScrollBar.value);
		float value2 = ((!dragPanel.horizontalScrollBar) ? 0f : dragPanel.horizontalScrollBar.value);
		dragPanel.ResetPosition();
		dragPanel.SetDragAmount(value2, value, true);
		NGUITools.SetActive(dropdownContainer, false);
	}

	public void OnSelectElement(UIDropdownPopupElement element)
	{
		thisCurrent = element;
		// current is set only while onSelect runs and is cleared right after, so handlers must
		// read it synchronously.
		current = element;
		EventDelegate.Execute(onSelect);
		// The title goes to the autotranslate component when autoTranslate is on, otherwise to the
		// plain label.
		if (autoTranslate)
		{
			if ((bool)titleLabelTranslate)
			{
				titleLabelTranslate.SetInitialText(element.elementText);
			}
		}
		else if ((bool)titleLabel)
		{
			titleLabel.text = element.elementText;
		}
		current = null;
		NGUITools.SetActive(dropdownContainer, false);
	}

	public void AddListElements(string header, List<string> elementNames, List<string> elementValues = null, bool useElementData = false, bool useElementValue = true)
	{
		// A null or empty name list adds nothing, not even the header.
		if (elementNames == null || elementNames.Count == 0)
		{
			return;
		}
		if (!string.IsNullOrEmpty(header))
		{
			AddHeader(header, useElementData);
		}
		for (int i = 0; i < elementNames.Count; i++)
		{
			// elementValues, when given, is indexed in step with elementNames, so it needs at
			// least as many entries; useElementData also decides how the header is named.
			AddElement(elementNames[i], true, (elementValues != null) ? elementValues[i] : null, useElementData, useElementValue);
		}
	}

	public void SetByValue(string elementValue)
	{
		// A null value selects the first element if there is one; a value with no match leaves the
		// selection unchanged.
		if (elementValue == null)
		{
			if (elements.Count > 0)
			{
				OnSelectElement(elements[0]);
			}
			return;
		}
		int num = elements.FindIndex((UIDropdownPopupElement e) => e.Value == elementValue);
		if (num >= 0)
		{
			OnSelectElement(elements[num]);
		}
	}

	protected static List<UIDropdownPopupList> popups = new List<UIDropdownPopupList>();

	public static void AddToList(UIDropdownPopupList list)
	{
		popups.Add(list);
	}

	public static void CloseLists()
	{
		for (int i = 0; i < popups.Count; i++)
		{
			popups[i].SetActive(false);
		}
	}

	public void CreatePopupListFromEnum<EnumType, ValueType>(string enumPrefix)
	{
		string[] names = Enum.GetNames(typeof(EnumType));
		// With autoTranslate, the displayed names are enumPrefix plus each enum name and the
		// values are the bare names. Otherwise each enum value's ToString() is displayed and its
		// name is the value.
		if (autoTranslate)
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			for (int i = 0; i < names.Length; i++)
			{
				list.Add(enumPrefix + names[i]);
				list2.Add(names[i].ToString());
			}
			AddListElements(null, list, list2);
			return;
		}
		ValueType[] array = Enum.GetValues(typeof(EnumType)) as ValueType[];
		List<string> list3 = new List<string>();
		List<string> list4 = new List<string>();
		for (int j = 0; j < names.Length; j++)
		{
			list3.Add(array[j].ToString());
			list4.Add(names[j]);
		}
		AddListElements(null, list3, list4);
	}

	/// <summary>
	/// Same as the translated path of CreatePopupListFromEnum, but used whatever autoTranslate is
	/// set to.
	/// </summary>
	public void CreateNameListFromEnum(Type enumType, string enumPrefix)
	{
		string[] names = Enum.GetNames(enumType);
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		for (int i = 0; i < names.Length; i++)
		{
			list.Add(enumPrefix + names[i]);
			list2.Add(names[i].ToString());
		}
		AddListElements(null, list, list2);
	}

	/// <summary>
	/// Same as the untranslated path of CreatePopupListFromEnum.
	/// </summary>
	public void CreateValueListFromEnum<EnumType, ValueType>()
	{
		string[] names = Enum.GetNames(typeof(EnumType));
		ValueType[] array = Enum.GetValues(typeof(EnumType)) as ValueType[];
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		for (int i = 0; i < names.Length; i++)
		{
			list.Add(array[i].ToString());
			list2.Add(names[i]);
		}
		AddListElements(null, list, list2);
	}

	public bool IsEmpty()
	{
		return elements.Count == 0;
	}

	public void OnDestroy()
	{
		// Unregisters the list so CloseLists does not call into a destroyed list.
		popups.Remove(this);
	}

	public void DisableElements(HashSet<string> disabledElements)
	{
		foreach (UIDropdownPopupElement element in elements)
		{
			// Elements whose value is in the set are disabled and hidden; all others are
			// re-enabled and shown.
			bool flag = !disabledElements.Contains(element.Value);
			element.Button.isEnabled = flag;
			element.SetActive(flag);
		}
	}
}
