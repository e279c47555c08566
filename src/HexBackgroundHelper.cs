/*
 * Reports its hex background type when its UIToggle is switched on; switching it off reports
 * nothing. Awake uses the UIToggle on the same object in place of any assigned one, and
 * AddCallbacks keeps a single listener, replacing the previous one.
 */
using UnityEngine;

public class HexBackgroundHelper : MonoBehaviour
{
    public delegate void OnBackgroundChange(Technology.EHexType type);

    public UIToggle toggle;
    public Technology.EHexType hexBackgroundType;

    public OnBackgroundChange onBackgroundChange;

    void Awake()
    {
        toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, OnToggle);
    }

    void OnToggle()
    {
        bool value = UIToggle.current.value;

        if (!value)
        {
            return;
        }

        if (onBackgroundChange != null)
        {
            onBackgroundChange(hexBackgroundType);
        }
    }

    public void SetToggle(bool b)
    {
        toggle.value = b;
    }

    public void AddCallbacks(OnBackgroundChange callback)
    {
        onBackgroundChange = callback;
    }

    public void RemoveCallbacks()
    {
        onBackgroundChange = null;
    }
}
