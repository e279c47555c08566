using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
//
// CUIManager.cs
//      Owns every CGameScreen under the UI root (the object it sits on) and
//		shows and hides them by GameObject name.
//		- One screen is active at a time; overlays stack above it.
//		- Each screen is initialised once, in Start, after MinimapView.
//		- Shown = GameObject active, hidden = inactive. Fade times are accepted
//		  and ignored: screens appear and disappear at once.
//		A screen's GameObject may carry further CGameScreen parts (such as a
//		TechTree), and a screen may hold sub-screens; those belong to the screen
//		that contains them and are neither registered nor driven here.
//------------------------------------------------------------------------------

public class CUIManager : MonoBehaviour
{
	public static CUIManager instance;

	// Shown when initialisation ends, unless an Initialise already chose a screen.
	public string startScreen = "Title_Screen";
	// Shown at the bottom of the overlay stack when initialisation ends.
	public string[] startOverlays = new string[] { "Taskbar" };

	private Dictionary<string, CGameScreen> mScreens = new Dictionary<string, CGameScreen>();
	private List<CGameScreen> mAllScreens = new List<CGameScreen>();
	private HashSet<CGameScreen> mInitialised = new HashSet<CGameScreen>();
	// Bottom first; the last entry is the topmost overlay.
	private List<CGameScreen> mOverlays = new List<CGameScreen>();
	private CGameScreen mCurrentScreen;
	private bool mbInitialised = false;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Initialise();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void Initialise()
	{
		if (mbInitialised)
			return;

		RegisterScreens();

		MinimapView minimap = FindObjectOfType<MinimapView>();
		if (minimap != null)
			minimap.Initialise();

		mbInitialised = true;
		InitialiseNewScreens();

		if (mCurrentScreen == null && !string.IsNullOrEmpty(startScreen))
			LogFailure(() => SetActiveScreen(startScreen, -1f, -1f, false));

		if (startOverlays != null)
		{
			// Inserted bottom-up, so overlays that an Initialise showed stay above them.
			for (int i = startOverlays.Length - 1; i >= 0; i--)
			{
				CGameScreen overlay = Find(startOverlays[i]);
				if (overlay != null && !mOverlays.Contains(overlay))
					LogFailure(() => Show(overlay, 0));
			}
		}

		foreach (CGameScreen screen in mAllScreens)
		{
			if (screen != mCurrentScreen && !mOverlays.Contains(screen))
				screen.gameObject.SetActive(false);
		}
	}

	//---------------------------------------------------------------------
	//		Lookups
	//---------------------------------------------------------------------

	public CGameScreen GetScreen(string screenName)
	{
		return Find(screenName);
	}

	public CGameScreen GetOverlay(string overlayName)
	{
		return Find(overlayName);
	}

	public T GetOverlay<T>() where T : CGameScreen
	{
		T found = FindOfType<T>();
		if (found == null)
		{
			RegisterScreens();
			found = FindOfType<T>();
		}
		if (found == null)
		{
			// Not a screen of its own, but a part of one.
			T[] parts = GetComponentsInChildren<T>(true);
			if (parts.Length > 0)
				found = parts[0];
		}
		if (found == null)
			Debug.LogError("CUIManager: no overlay of type " + typeof(T).Name);
		return found;
	}

	public CGameScreen GetCurrentScreen()
	{
		return mCurrentScreen;
	}

	public bool IsActiveScreen(string screenName)
	{
		return mCurrentScreen != null && mCurrentScreen.name == screenName;
	}

	//---------------------------------------------------------------------
	//		Screens
	//---------------------------------------------------------------------

	public void SetActiveScreen(string screenName)
	{
		SetActiveScreen(screenName, -1f, -1f, true);
	}

	public void SetActiveScreen(CGameScreen screen)
	{
		SetActiveScreen(screen, -1f, -1f, true);
	}

	/// <summary>
	/// With reenter set, asking for the screen that is already active exits and enters it again,
	/// so it shows data that changed beneath it; otherwise that request does nothing.
	/// </summary>
	public void SetActiveScreen(string screenName, float fadeOutTime, float fadeInTime, bool reenter)
	{
		CGameScreen screen = Find(screenName);
		if (screen != null)
			SetActiveScreen(screen, fadeOutTime, fadeInTime, reenter);
	}

	public void SetActiveScreen(CGameScreen screen, float fadeOutTime, float fadeInTime, bool reenter)
	{
		if (screen == null)
			return;

		CGameScreen previous = mCurrentScreen;
		if (previous == screen)
		{
			if (reenter)
			{
				screen.Exit();
				screen.Enter();
			}
			return;
		}

		// A screen shown as an overlay is taken off the stack before it becomes the screen.
		if (mOverlays.Contains(screen))
			Hide(screen);

		mCurrentScreen = screen;
		if (previous != null)
		{
			previous.Exit();
			previous.gameObject.SetActive(false);
		}
		screen.gameObject.SetActive(true);
		screen.Enter();
	}

	//---------------------------------------------------------------------
	//		Overlays
	//---------------------------------------------------------------------

	public void ShowOverlay(string overlayName)
	{
		ShowOverlay(overlayName, -1f);
	}

	public void ShowOverlay(string overlayName, float fadeInTime)
	{
		CGameScreen overlay = Find(overlayName);
		if (overlay != null)
			ShowOverlay(overlay, fadeInTime);
	}

	public void ShowOverlay(CGameScreen overlay)
	{
		ShowOverlay(overlay, -1f);
	}

	/// <summary>
	/// An overlay that is already shown is only brought to the top; it is not entered again.
	/// </summary>
	public void ShowOverlay(CGameScreen overlay, float fadeInTime)
	{
		if (overlay == null)
			return;
		Show(overlay, mOverlays.Count);
	}

	public void HideOverlay(string overlayName)
	{
		HideOverlay(overlayName, -1f);
	}

	public void HideOverlay(string overlayName, float fadeOutTime)
	{
		CGameScreen overlay = Find(overlayName);
		if (overlay != null)
			HideOverlay(overlay, fadeOutTime);
	}

	public void HideOverlay(CGameScreen overlay)
	{
		HideOverlay(overlay, -1f);
	}

	/// <summary>
	/// An overlay that is not shown is left as it is.
	/// </summary>
	public void HideOverlay(CGameScreen overlay, float fadeOutTime)
	{
		if (overlay == null)
			return;
		Hide(overlay);
	}

	public void HideAllOverlays()
	{
		while (mOverlays.Count > 0)
			Hide(mOverlays[mOverlays.Count - 1]);
	}

	//---------------------------------------------------------------------
	//		Private Functions
	//---------------------------------------------------------------------

	private void Show(CGameScreen overlay, int index)
	{
		if (mOverlays.Contains(overlay))
		{
			mOverlays.Remove(overlay);
			mOverlays.Insert(Mathf.Min(index, mOverlays.Count), overlay);
			return;
		}
		if (overlay == mCurrentScreen)
			return;

		mOverlays.Insert(Mathf.Min(index, mOverlays.Count), overlay);
		overlay.gameObject.SetActive(true);
		overlay.Enter();
	}

	private void Hide(CGameScreen overlay)
	{
		if (!mOverlays.Remove(overlay))
			return;
		overlay.Exit();
		// The overlay may have been shown again from its own Exit.
		if (!mOverlays.Contains(overlay))
			overlay.gameObject.SetActive(false);
	}

	private CGameScreen Find(string screenName)
	{
		if (string.IsNullOrEmpty(screenName))
			return null;

		CGameScreen screen;
		if (!mScreens.TryGetValue(screenName, out screen) || screen == null)
		{
			RegisterScreens();
			mScreens.TryGetValue(screenName, out screen);
		}
		if (screen == null)
			Debug.LogError("CUIManager: no screen or overlay named '" + screenName + "'");
		return screen;
	}

	private T FindOfType<T>() where T : CGameScreen
	{
		foreach (CGameScreen screen in mAllScreens)
		{
			if (screen != null && screen is T)
				return (T)screen;
		}
		return null;
	}

	/// <summary>
	/// Registers screens under this object that are not yet known, and initialises them when
	/// initialisation has already run.
	/// </summary>
	private void RegisterScreens()
	{
		mAllScreens.RemoveAll(s => s == null);

		foreach (CGameScreen screen in GetComponentsInChildren<CGameScreen>(true))
		{
			if (mAllScreens.Contains(screen) || !IsTopLevel(screen))
				continue;

			mAllScreens.Add(screen);
			CGameScreen existing;
			// Of two screens with one name, the first is kept.
			if (!mScreens.TryGetValue(screen.name, out existing) || existing == null)
				mScreens[screen.name] = screen;
		}

		if (mbInitialised)
			InitialiseNewScreens();
	}

	private void InitialiseNewScreens()
	{
		// Copied because an Initialise may register further screens.
		foreach (CGameScreen screen in new List<CGameScreen>(mAllScreens))
		{
			if (mInitialised.Add(screen))
				LogFailure(screen.Initialise);
		}
	}

	// A screen that fails to start must not keep the others from starting.
	private static void LogFailure(System.Action action)
	{
		try
		{
			action();
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
	}

	private bool IsTopLevel(CGameScreen screen)
	{
		CGameScreen[] onObject = screen.gameObject.GetComponents<CGameScreen>();
		if (onObject.Length > 0 && onObject[0] != screen)
			return false;

		for (Transform t = screen.transform.parent; t != null && t != transform; t = t.parent)
		{
			if (t.gameObject.GetComponents<CGameScreen>().Length > 0)
				return false;
		}
		return true;
	}
}
