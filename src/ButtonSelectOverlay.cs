using UnityEngine;

public class ButtonSelectOverlay : MonoBehaviour
{
    public string overlayName;//Name you wish to spawn.
    public UIButton button;//Button used to spawn the popup. Can be left blank to use an attached button.

    /// <summary>
    /// The button is looked up on this object first, then on its children. If none is found, clicks
    /// do nothing.
    /// </summary>
    void Awake()
    {
        if (button == null)
        {
            button = gameObject.GetComponent<UIButton>();
        }
        if (button == null)
        {
            button = gameObject.GetComponentInChildren<UIButton>();
        }
        if (button != null)
        {
            EventDelegate.Add(button.onClick, OnClickButton);
        }
    }

    void OnClickButton()
    {
        CUIManager.instance.ShowOverlay(overlayName);
    }
}
