/*
 * A recyclable toggle row for one category. SetCatagory stores the name and callback and sets the
 * title key. While the delegates are attached, each toggle change calls the callback with the
 * category and the new state.
 */
using UnityEngine;

public class EventCatagoryHelper : RecycleHelper
{
    //Members
    public UIToggle toggle;
    public UILabelAutotranslate autotranslate;

    protected string catagory;
    protected System.Action<string, bool> onToggled;

    public string Catagory { get { return catagory; } }

    public void SetCatagory(string cat, System.Action<string, bool> toggleCallback)
    {
        catagory = cat;
        onToggled = toggleCallback;
    
        // The title is a localisation key built from the category; for example, "Virus" gives
        // UI_Catagory_Virus_Title.
        autotranslate.SetInitialText("UI_Catagory_" + catagory + "_Title");
    }

    public void AddDelegates()
    {
        EventDelegate.Add(toggle.onChange, OnToggled);
    }

    public void RemoveDelegates()
    {
        EventDelegate.Remove(toggle.onChange, OnToggled);
    }

    public void ForceState(bool state)
    {
        toggle.value = state;
    }

    private void OnToggled()
    {
        if (onToggled != null)
        {
            onToggled(catagory, UIToggle.current.value);
        }
    }
}
