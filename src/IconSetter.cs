/*
 * Binds a list of icon toggles to a stored sprite name and shows the chosen icon's texture from an
 * atlas in currentIcon. Switching a toggle on stores that sprite's name. SetState restores a saved
 * name by switching on the matching toggle, or clears everything when given null.
 */
using UnityEngine;
using System.Collections.Generic;

//Controller for the icon setter and which icon and activate when xml is loaded
public class IconSetter : VariableSetter
{
    public UIAtlas iconAtlas;

    public UITexture currentIcon;

    public UIGrid iconGrid;

    public List<IconSetterSprite> sprites;

    public override void SetState(object o)
    {
        if (o == null)
        {
            foreach (IconSetterSprite i in sprites)
            {
                i.Deactivate();
            }

            // A null state also resets the stored value to an empty string.
            SetValue(string.Empty);
            SetDisplayIcon(null);

            return;
        }

        // If o is not a string, this cast throws. A name that matches no sprite changes nothing,
        // including the displayed icon.
        string value = (string)o;

        for (int i = 0; i < sprites.Count; i++)
        {
            IconSetterSprite s = sprites[i];

            if (s.GetName() == value)
            {
                s.Activate();
                SetDisplayIcon(value);
                break;
            }
        }
    }

    public override void AddCallbacks()
    {
        foreach (IconSetterSprite i in sprites)
        {
            EventDelegate.Add(i.toggle.onChange, IconInput);
        }
    }

    public override void RemoveCallbacks()
    {
        foreach (IconSetterSprite i in sprites)
        {
            EventDelegate.Remove(i.toggle.onChange, IconInput);
        }
    }

    void IconInput()
    {
        if (!UIToggle.current)
        {
            return;
        }

        // Only a toggle being switched on is handled; the switch-off half of a change stores
        // nothing.
        if (!UIToggle.current.value)
        {
            return;
        }

        IconSetterSprite sprite = UIToggle.current.GetComponent<IconSetterSprite>();

        if (sprite != null)
        {
            string name = sprite.GetName();
            SetValue(name);
           SetDisplayIcon(name);
        }
    }

    private void SetDisplayIcon(string texName)
    {
        if (texName == null)
        {
            currentIcon.mainTexture = null;
            return;
        }

        currentIcon.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, texName);
    }
}
