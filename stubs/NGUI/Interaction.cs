// Stand-in for NGUI (a UI toolkit for Unity): the interactive widgets (button, toggle, input, progress bar/slider/scroll bar, popup list) hold their values, fire onChange with the static `current` set when a value changes, and answer a click (OnClick) as NGUI does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	[NonSerialized] State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	/// <summary>Records the visual state; nothing is drawn.</summary>
	public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running; null otherwise.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	/// <summary>False when the component is disabled or the button was switched off.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>A click: runs onClick with current set, when enabled and no other button's onClick is running.</summary>
	public void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>Every toggle created, for radio groups.</summary>
	public static List<UIToggle> list = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running; null otherwise.</summary>
	public static UIToggle current;

	/// <summary>Toggles with the same non-zero group form a radio group: switching one on switches the others off.</summary>
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;

	void Awake() { Register(); }
	void OnEnable() { Register(); }
	void OnDestroy() { list.Remove(this); }
	void Register() { if (list.Contains(this)) return; list.RemoveAll(t => !t); list.Add(this); }

	public bool value { get { return mIsActive; } set { Set(value); } }

	/// <summary>Changes the state; when it changes, switches off the rest of the group (if on) and fires onChange with current set.</summary>
	public void Set(bool state, bool notify = true)
	{
		Register();
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != this && t && t.group == group && t.mIsActive) t.Set(false, notify);
		mIsActive = state;
		if (!notify) return;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	/// <summary>A click flips the state; a switched-on member of a group stays on.</summary>
	public void OnClick()
	{
		if (!enabled) return;
		if (mIsActive && group != 0) return;
		value = !mIsActive;
	}
}

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>The input whose callbacks are running; null otherwise.</summary>
	public static UIInput current;

	static UIInput mSelection;

	/// <summary>The input that has keyboard focus, or null; it is also UICamera.selectedObject.</summary>
	public static UIInput selection
	{
		get { return mSelection ? mSelection : null; }
		set
		{
			mSelection = value;
			UICamera.SetSelected(value ? value.gameObject : null);
		}
	}

	internal static void SelectedObjectChanged(GameObject go)
	{
		if (mSelection && mSelection.gameObject == go) return;
		mSelection = null;
		if (go) foreach (UIInput i in go.GetComponents<UIInput>()) { mSelection = i; break; }
	}

	/// <summary>The label that shows the value (or defaultText while the value is empty).</summary>
	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[NonSerialized] public OnValidate onValidate;

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	/// <summary>Setting a different value updates the label and fires onChange with current set.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Fire(onChange);
		}
	}

	/// <summary>Old name of value.</summary>
	public string text { get { return value; } set { this.value = value; } }

	public int validLength { get { return mValue.Length; } }

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	void UpdateLabel()
	{
		if (label) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	void Fire(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = prev; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange is running; null otherwise.</summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	/// <summary>Clamped to 0..1; a change fires onChange with current set.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (mValue == v) return;
			mValue = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running; null otherwise.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem = "";

	/// <summary>Setting a different value fires onChange with current set.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}
