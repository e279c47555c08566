/*
 * One selectable icon. Its name is onSprite's sprite name, or empty when there is no onSprite, and
 * Activate and Deactivate set its toggle.
 */
using UnityEngine;

//Per selectable icon helper
public class IconSetterSprite : MonoBehaviour
{
    public UISprite offSprite;
    public UISprite onSprite;
    public UIToggle toggle;

    public string GetName()
    {
        return onSprite == null ? string.Empty : onSprite.spriteName;
    }

    public void Activate()
    {
        toggle.value = true;
    }

    public void Deactivate()
    {
        toggle.value = false;
    }
}
