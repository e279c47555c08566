/*
 * A menu panel that registers itself with TabManager under its id on Awake and starts hidden.
 * TabManager opens and closes it by activating or deactivating its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabMenu : MonoBehaviour
{

    public string id;
    public TabItem openingButton;
    public List<TabItem> items;
    [Comment("IF THIS CHECKBOX IS ON PLEASE LEAVE THE GAMEOBJECT ENABLED")]
    public bool shouldBeEnabled;

    // Use this for initialization
    void Awake()
    {
        TabManager.instance.RegisterTabMenu(id, this);
        SetMenu(false);
    }

    public void SetMenu(bool b)
    {
        gameObject.SetActive(b);
    }

    public void SetToggle(bool b)
    {
        if (openingButton != null)
        {
            openingButton.SetToggle(b);
        }
    }

    public void SetFunctionObject(Object object_)
    {
        foreach (var i in items)
        {
            i.SetFunctionObject(object_);
        }
    }

    /// <summary>
    /// Places the menu at the anchor, or at the mouse in world space while keeping its own depth.
    /// It then hands owner to every item and toggles itself through TabManager.
    /// </summary>
    public void ToggleAt(Object owner, Transform anchor = null, bool setToggle = false)
    {
        if (anchor != null)
        {
            transform.position = anchor.transform.position;
        }
        else
        {
            var pos = UICamera.current.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            pos.z = transform.position.z;
            transform.position = pos;
        }

        if (owner != null)
        {
            SetFunctionObject(owner);
        }

        TabManager.instance.ToggleTabMenu(this, setToggle);
    }
}
