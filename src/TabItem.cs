/*
 * Drives one tab control. A toggle opens and closes a tab menu, and a button click opens a screen,
 * shows an overlay or calls a method looked up by name through reflection. data holds the menu,
 * screen, overlay or method name, and dataParams holds the string arguments for a call. Tabs that
 * require a scenario are disabled every frame while none is loaded.
 */
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;


public class TabItem : MonoBehaviour
{
    public ETabActionType actionType;
    public string data;
    public List<string> dataParams;

    public UIToggle toggle;
    public UIButton button;
    public UIButtonColor buttonColor;

    public bool requireScenario = false;
    public bool requireChanges = false;

    private object functionObject;
    private MethodInfo method;
    bool buttonEnabled = true;

    //------------------------------------------------
    private void Awake()
    {
        if (toggle == null)
        {
            toggle = GetComponent<UIToggle>();
        }

        // A button is looked up only when there is no toggle; a button assigned in advance is
        // kept.
        if ((toggle == null) && (button == null))
        {
            button = GetComponent<UIButton>();
        }

        AddEventDelegates();

        // Set the default function calls on the TabManager script
        if (actionType == ETabActionType.CallFunction && method == null)
        {
            // Skipped if SetFunctionObject already bound a method, so a target set earlier is not
            // replaced.
            SetFunctionObject(TabManager.instance);
        }
    }

    //------------------------------------------------
    private void AddEventDelegates()
    {
        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, OnChange);
        }

        if (button != null)
        {
            EventDelegate.Add(button.onClick, OnClickTab);
        }
    }

    private void RemoveEventDelegates()
    {
        if (toggle != null)
        {
            EventDelegate.Remove(toggle.onChange, OnChange);
        }

        if (button != null)
        {
            EventDelegate.Remove(button.onClick, OnClickTab);
        }
    }

    private void CheckButtonState()
    {
        // While a scenario exists, a disabled requireScenario tab is re-enabled every frame,
        // including after SetEnabled(false) from other code.
        if (requireScenario)
        {
            if (ScenarioCreatorAPI.Instance.ScenarioData == null)
            {
                SetEnabled(false);
            }
            else if (!buttonEnabled)
            {
                SetEnabled(true);
            }
        }
    }

    private void Update()
    {
        CheckButtonState();
    }

    //------------------------------------------------
    void OnChange()
    {
        switch (actionType)
        {
            case ETabActionType.OpenTab:
                // UIToggle.current is the toggle raising onChange; checked opens the named menu
                // and unchecked closes it.
                if (UIToggle.current.value)
                {
                    TabManager.instance.OpenTabMenu(data);
                }
                else
                {
                    TabManager.instance.CloseTabMenu(data);
                }
                break;
        }
    }

    void OnClickTab()
    {
        // Disabled tabs ignore clicks.
        if (!buttonEnabled) { return; }

        switch (actionType)
        {
            case ETabActionType.OpenScreen:
                TabManager.instance.CloseAllTabMenus();
                CUIManager.instance.SetActiveScreen(data);
                break;

            case ETabActionType.OpenOverlay:
                TabManager.instance.CloseAllTabMenus();
                CUIManager.instance.ShowOverlay(data);
                break;

            case ETabActionType.CallFunction:
                TabManager.instance.CloseAllTabMenus();
                if (method != null)
                {
                    // Each dataParams string becomes one argument, so the target must take that
                    // many string-compatible parameters; an empty list calls it with none.
                    if (dataParams.Count > 0)
                    {
                        method.Invoke(functionObject, dataParams.ToArray());
                    }
                    else
                    {
                        method.Invoke(functionObject, null);
                    }
                }
                break;
        }
    }

    //------------------------------------------------
    public void SetToggle(bool b)
    {
        // Unsubscribing around the assignment keeps a change made in code from firing OnChange and
        // opening or closing a menu.
        RemoveEventDelegates();
        if (toggle != null)
        {
            toggle.value = b;
        }
        AddEventDelegates();
    }

    public void SetEnabled(bool enabled)
    {
        // This needs button to be set. buttonEnabled is the flag that OnClickTab and
        // CheckButtonState read.
        button.isEnabled = enabled;
        buttonEnabled = enabled;
        UIButtonColor.State newState = enabled
            ? UIButtonColor.State.Normal
            : UIButtonColor.State.Disabled;

        button.SetState(newState, true);

        // Also update the button color if we have one
        if (buttonColor)
        {
            buttonColor.SetState(newState, true);
        }
    }

    // Set the private object functionObject and update the method to what is set in data field
    public void SetFunctionObject(object o)
    {
        functionObject = o;
        System.Type type = functionObject.GetType();
        // GetMethod finds a public method named by data; if none matches, method stays null and
        // clicks do nothing.
        method = type.GetMethod(data);
    }
}
