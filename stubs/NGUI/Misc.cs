// Stand-in for NGUI (a UI toolkit for Unity): UICamera's event statics (touch id, hovered/selected object, current camera), tooltips that show nothing, tweens that finish at once (running onFinished), and types the program only names.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Touch ids of the mouse buttons: -1 left, -2 right, -3 middle.</summary>
	public enum MouseButton { LeftMouse = -1, RightMouse = -2, MiddleMouse = -3 }

	/// <summary>The touch (mouse button) of the event being handled; -2 is a right click.</summary>
	public static int currentTouchID = -1;
	/// <summary>The object under the mouse, or null.</summary>
	public static GameObject hoveredObject;

	static GameObject mSelected;
	static UICamera mCurrent;

	/// <summary>The object with focus; setting it moves UIInput.selection to that object's input, if any.</summary>
	public static GameObject selectedObject
	{
		get { return mSelected ? mSelected : null; }
		set { SetSelected(value); UIInput.SelectedObjectChanged(value); }
	}

	internal static void SetSelected(GameObject go) { mSelected = go; }

	/// <summary>The UI camera: the one set, else the first in the scene, else a new "UI Camera" object with a Camera.</summary>
	public static UICamera current
	{
		get
		{
			if (mCurrent) return mCurrent;
			mCurrent = UnityEngine.Object.FindObjectOfType<UICamera>();
			if (!mCurrent)
			{
				GameObject go = new GameObject("UI Camera");
				go.AddComponent<Camera>();
				mCurrent = go.AddComponent<UICamera>();
			}
			return mCurrent;
		}
		set { mCurrent = value; }
	}
}

public class UITooltip : MonoBehaviour
{
	public static void ShowText(string text) { }
	public static void Hide() { }
}

public class UITweener : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Nothing is animated: playing finishes at once and runs onFinished.</summary>
	public void Play(bool forward) { EventDelegate.Execute(onFinished); }

	public void PlayReverse() { Play(false); }
}

public class UIPlayTween : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Nothing is animated: playing finishes at once and runs onFinished.</summary>
	public void Play(bool forward) { EventDelegate.Execute(onFinished); }

	/// <summary>A click on its object plays it.</summary>
	public void OnClick() { Play(true); }
}

public class UIEventListener : MonoBehaviour { }

public class UIPlaySound : MonoBehaviour { }

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}
