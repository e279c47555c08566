/*
 * Groups the controls for picking an icon from a grid, with optional upload and remove buttons.
 * Initialise stores the three callbacks and records the grid's current children as SystemIcons, so
 * it must run before AddDelegates, RemoveDelegates or setting Selected. Setting Selected switches
 * on the toggle whose icon sprite name matches and switches the others off. The remove button
 * shows only while something is selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class IconSelection
{
    public UIGrid grid;
    public UITweener tween;
    public UIToggle toggle;
    public UIButton uploadButton;
    public UIButton removeButton;
    public UITexture preview;

    public static readonly Vector2 SingleResolution = new Vector2(78, 78);
    public static readonly TextureFormat IconTextureFormat = TextureFormat.ARGB32;

    public bool Removable
    {
        get { return _removable; }
        // Without a remove button, Removable stays false whatever value is assigned.
        set
        {
            if (removeButton != null)
            {
                removeButton.gameObject.SetActive(value);
                _removable = value;
            }
            else
                _removable = false;
        }
    }

    private bool _removable;

    public string Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;

            // A null selection hides the remove button.
            Removable = _selected != null;

            foreach (Transform t in SystemIcons)
            {
                // Each icon should carry its sprite on its first child and a UIToggle on itself; a
                // child with no UISprite there is left untouched.
                UISprite sprite = t.GetChild(0).GetComponent<UISprite>();

                if (sprite != null)
                {
                    UIToggle tog = t.GetComponent<UIToggle>();

                    tog.Set(sprite.spriteName == value);
                }
            }
        }
    }

    private string _selected;
    private EventDelegate.Callback selected;
    private EventDelegate.Callback upload;
    private EventDelegate.Callback remove;
    internal List<Transform> SystemIcons { get; set; }

    public void Initialise(EventDelegate.Callback selected, EventDelegate.Callback upload = null, EventDelegate.Callback remove = null)
    {
        this.selected = selected;
        this.upload = upload;
        this.remove = remove;
        SystemIcons = new List<Transform>();

        // The icon list is captured once here, so children added to the grid later are not picked
        // up.
        for (int childCount = 0; childCount < grid.transform.childCount; childCount++)
        {
            var child = grid.transform.GetChild(childCount);
            SystemIcons.Add(child);
        }
    }

    public void Close()
    {
        // Only an open grid is tweened closed and has its opener toggle cleared.
        if (grid.gameObject.activeInHierarchy)
        {
            tween.PlayReverse();
            toggle.value = false;
        }
    }

    public void AddDelegates()
    {
        if (uploadButton != null)
            EventDelegate.Add(uploadButton.onClick, upload);
        if (removeButton != null)
            EventDelegate.Add(removeButton.onClick, remove);

        foreach (Transform t in SystemIcons)
        {
            UIToggle tog = t.GetComponent<UIToggle>();
            EventDelegate.Add(tog.onChange, selected);
        }
    }

    public void RemoveDelegates()
    {
        if (uploadButton != null)
            EventDelegate.Remove(uploadButton.onClick, upload);
        if (removeButton != null)
            EventDelegate.Remove(removeButton.onClick, remove);

        foreach (Transform t in SystemIcons)
        {
            UIToggle tog = t.GetComponent<UIToggle>();
            EventDelegate.Remove(tog.onChange, selected);
        }
    }
}
