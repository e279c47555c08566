using System;
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
//
// CGameScreen.cs
//      The base class for all game screens.  Game screens are either
//		permanent screens (such as the taskbar) or transient screens
//		(which are created and then destroyed after a short period of time).
//		This class provides a simple interface with three functions.
//		- Initialise(): 
//			Set up some internal variables to point to all of the UI sub-objects
//		- AddEventDelegates(): 
//			Call EventDelegate.Add calls to all of the UI objects
//			that can be interacted with.  These AddEventDelegates will be
//			called when this screen starts being interacted with.
//		- RemoveEventDelegates():
//			Call and cleanup all of the EventDelegate.Add()s.  This function will
//			be called when the game screen no longer onscreen.
//------------------------------------------------------------------------------

public class CGameScreen : MonoBehaviour
{
	public bool blockTaskbar = false;
	public float mfFadeOutTime = -1f; // time in seconds to fade instead of disappear; -1 = off
	public float mfFadeInTime = -1f; // time in seconds to fade instead of disappear; -1 = off
	private int m_lastRun; // counts the runs of DoActionWithoutEvents started, and the exits

	// Need to implement this function to do any setup needed on all child objects
	// of this game screen..
	public virtual void Initialise()
	{
	}

	public virtual void Enter()
	{
		// Enter and Exit must pair up, or the taskbar blocker is left on.
		if (blockTaskbar)
			((CTaskbar)CUIManager.instance.GetOverlay("Taskbar")).SetBlocker(true);
		//Initialize all values first, then add event delegates
		RunWithoutEvents(InitialiseUIFromData);
	}

	public virtual void Exit()
	{
		if (blockTaskbar)
			((CTaskbar)CUIManager.instance.GetOverlay("Taskbar")).SetBlocker(false);
		// A run still pending from Enter is no longer the last, so it does not add them back.
		m_lastRun++;
		RemoveEventDelegates();
	}

	// Due to the unpredictable nature of menu transitioon times, this hook is for external
	// objects to **show** or **stop** any objects (such as movies) that might otherwise
	// remain visible against the menu.
	// This hook needs to be called manually.
	public virtual void PreSaveHook()
	{
	}

	protected virtual void InitialiseUIFromData()
	{
		//Function meant to be overridden
	}

	protected virtual void AddEventDelegates()
	{
		//Function meant to be overridden
	}

	protected virtual void RemoveEventDelegates()
	{
		//Function meant to be overridden
	}

	public virtual void OnUnhandledClick()
	{
		//Function meant to be overridden
		//Usually just use this to close overlays
	}

	//---------------------------------------------------------------------
	//		Private/Protected Functions
	//---------------------------------------------------------------------

	/// <summary>
	/// Set the UI values from the game data without triggering any events.
	/// </summary>
	/// <param name="toRun"></param>
	protected void RunWithoutEvents(System.Action toRun)
	{
		// Runs as a coroutine, so the UI is filled on a later frame, not during Enter.
		StartCoroutine(DoActionWithoutEvents(toRun));
	}
    
	IEnumerator DoActionWithoutEvents(System.Action toRun )
    {
		// Delegates are removed first so that setting UI values from data does not fire change
		// handlers. Only the last run started re-adds them, so a run started from inside another
		// (a fill that selects a country) has set its values before they come back.
		int run = ++m_lastRun;
		RemoveEventDelegates();
        // Waits until the end of the frame before applying values.
        yield return new WaitForEndOfFrame();
		if (toRun != null)
			toRun();
		if (run == m_lastRun)
			AddEventDelegates();
	}
	//---------------------------------------------------------------------
	//
	//  Generic button callbacks
	//
	//---------------------------------------------------------------------

	public void DestroySelf()
	{
		Destroy(this.gameObject);
	}
}
