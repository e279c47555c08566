/*
 * Maps named actions to up to two keys and, each frame, calls registered listeners with START when
 * a bound key goes down and STOP when it comes up. Awake builds both key maps from the two
 * built-in mouse actions and from the inspector lists mAction, mActions1 and mActions2, read by
 * shared index. Update also turns a quick double release of the right mouse button into
 * INPUT_GOBACK. A double release of the left button, when no UI object is hovered, becomes
 * INPUT_ACCEPT. Listeners whose GameObject is inactive in the hierarchy are skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CActionManager : MonoBehaviour {

	public static CActionManager instance;

	/// <summary>
	/// Primary and secondary key for each action name; ActionCreate adds to both maps, so they
	/// always hold the same names.
	/// </summary>
	private Dictionary <string, KeyCode> mActionMap1;
	private Dictionary <string, KeyCode> mActionMap2;
	public List <string> mActionLoc = new List<string>();
	/// <summary>
	/// Parallel inspector lists: mActions1[i] and mActions2[i] are the keys for mAction[i], so both
	/// key lists need at least as many entries.
	/// </summary>
	public List <string> mAction = new List<string>();
	public List <KeyCode> mActions1 = new List<KeyCode>();
	public List <KeyCode> mActions2 = new List<KeyCode>();

	/// <summary>
	/// Time.time of the last unpaired release; -1 means no release is pending.
	/// </summary>
	private float rightClickTime;
	private float leftClickTime;

	/// <summary>
	/// Seconds allowed between two releases; releases at 5.00 and 5.25 differ by 0.25, which is
	/// below 0.3, so they count as a double click.
	/// </summary>
	public const float DOUBLE_CLICK_THRESHOLD = 0.3f;

	public enum ActionType
	{
		START,
		CONTINUE,
		STOP
	}
	private class ActionDelegate
	{
		public ActionDelegate(Action<ActionType> c, GameObject g)
		{
			this.callback = c;
			this.gameObject = g;
		}

		public Action<ActionType> callback;
		public GameObject gameObject;
	}

	private Dictionary<string, List<ActionDelegate>> delegates = new Dictionary<string,List<ActionDelegate>>();
	/// <summary>
	/// Sets, so a listener collected twice in one frame, by a double click and a key press, is
	/// still called only once.
	/// </summary>
	private HashSet<ActionDelegate> startDelegates = new HashSet<ActionDelegate>();
	private HashSet<ActionDelegate> stopDelegates = new HashSet<ActionDelegate>();

	private void Awake()
	{
		instance = this;
		mActionMap1 = new Dictionary<string, KeyCode>();
		mActionMap2 = new Dictionary<string, KeyCode>();
		// These actions have no key; Update fires them from mouse releases instead, but they must
		// exist in the maps for its key lookups.
		ActionCreate("INPUT_ACCEPT",KeyCode.None ,KeyCode.None);
		ActionCreate("INPUT_GOBACK",KeyCode.None ,KeyCode.None);
		// ActionCreate uses Dictionary.Add, so a repeated name in mAction, or one equal to a
		// built-in action, throws here.
		for ( int i=0;i<mAction.Count;i++){
			ActionCreate(mAction[i],mActions1[i],mActions2[i]);
		}
	}



	/// <summary>
	/// Update looks up every listened name in the key maps, so the name must already have been
	/// created through ActionCreate.
	/// </summary>
	public void AddListener(string actionName, Action<ActionType> func, GameObject ob)
	{
		if(!delegates.ContainsKey(actionName))
		{
			delegates[actionName] = new List<ActionDelegate>();
		}
		delegates[actionName].Add(new ActionDelegate(func,ob));
	}

	public void RemoveListener(string actionName, Action<ActionType> func, GameObject ob)
	{
		if(!delegates.ContainsKey(actionName))
		{
			return;
		}
		// Removes only entries that match both the GameObject and the delegate; delegate equality
		// compares target and method.
		delegates[actionName].RemoveAll(ad => ad.gameObject == ob && ad.callback == func);
	}

	public void ClearDoubleClick()
	{
		// With -1, the next release differs from it by more than the threshold, so it starts a new
		// pair.
		leftClickTime = -1;
		rightClickTime = -1;
	}

	public void Update()
	{
		// Cleared first so only triggers from this frame fire.
		startDelegates.Clear();
		stopDelegates.Clear();

		if (delegates.ContainsKey("INPUT_GOBACK") && Input.GetMouseButtonUp(1))
		{
			if(Time.time - rightClickTime < DOUBLE_CLICK_THRESHOLD)
			{
				// Reset so that a third quick release starts a new pair instead of firing again.
				rightClickTime = -1;
				List<ActionDelegate> backgroundDelegates = delegates["INPUT_GOBACK"];
				foreach(var d in backgroundDelegates)
				{
					if(d.gameObject.activeInHierarchy)
					{
						this.startDelegates.Add(d);
					}
				}
			}
			else
			{
				rightClickTime = Time.time;
			}
		}
		// Unity's object-to-bool conversion makes this true when nothing is hovered.
		if (delegates.ContainsKey("INPUT_ACCEPT") && Input.GetMouseButtonUp(0) && !UICamera.hoveredObject)
		{
			if(Time.time - leftClickTime < DOUBLE_CLICK_THRESHOLD)
			{
				leftClickTime = -1;
				List<ActionDelegate> backgroundDelegates = delegates["INPUT_ACCEPT"];
				foreach(var d in backgroundDelegates)
				{
					if(d.gameObject.activeInHierarchy)
					{
						this.startDelegates.Add(d);
					}
				}
			}
			else
			{
				leftClickTime = Time.time;
			}
		}

		foreach(var delKVP in delegates)
		{
			if(ActionStart(delKVP.Key))
			{
				foreach(var d in delKVP.Value)
				{
					if(d.gameObject.activeInHierarchy)
					{
						this.startDelegates.Add(d);
					}
				}
			}
			if (ActionStop(delKVP.Key))
			{
				foreach (var d in delKVP.Value)
				{
					if (d.gameObject.activeInHierarchy)
					{
						this.stopDelegates.Add(d);
					}
				}
			}
		}

		// Every START is sent before any STOP; order within each set is not defined. Update never
		// sends CONTINUE.
		foreach (var d in startDelegates)
		{
			d.callback(ActionType.START);
		}
		foreach (var d in stopDelegates)
		{
			d.callback(ActionType.STOP);
		}
	}

    // this is an add only function - recommended to call it out Awake
    public void ActionCreate(string actionName, KeyCode key1, KeyCode key2)
    {
        // Throws ArgumentException if the name already exists, which is why the maps can only be
        // added to.
        mActionMap1.Add(actionName,key1);
        mActionMap2.Add(actionName,key2);
    }
 
    // e.g. single key press or combination
    public bool ActionStart(string actionName)
    {
        return ((Input.GetKeyDown(mActionMap1[actionName])) || (Input.GetKeyDown(mActionMap2[actionName])));
    }
 
    // e.g. when dragging with the mouse, or
    // you're directing the character continuously
    public bool ActionContinue(string actionName)
    {
        return ((Input.GetKey(mActionMap1[actionName])) || (Input.GetKey(mActionMap2[actionName])));
    }
 
    // e.g. when releasing a key/key combo
    public bool ActionStop(string actionName)
    {
        return ((Input.GetKeyUp(mActionMap1[actionName])) || (Input.GetKeyUp(mActionMap2[actionName])));
    }
 
    // e.g. getting the actual keys to run logic that shows the
    // currently assigned keys in the UI
    public KeyCode ActionGetKey(string actionName)
    {
        // Returns the primary key, or KeyCode.None for a name never created.
        if (mActionMap1.ContainsKey(actionName))
            return mActionMap1[actionName];
        else if (mActionMap2.ContainsKey(actionName))
            return mActionMap2[actionName];
        return KeyCode.None;
    }
}
