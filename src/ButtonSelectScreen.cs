using UnityEngine;

public class ButtonSelectScreen : MonoBehaviour
{
    public CGameScreen screen;//Screen you wish to show.
    public UIButton button;//Button used to show the screen. Can be left blank to use an attached button.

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
        // The screen is shown by its GameObject name, so the manager must have a screen registered
        // under that name.
        CUIManager.instance.SetActiveScreen(screen.name);
    }
}
