using UnityEngine;

//Helper for adding a new effect in list
public class AddEffectHelper : MonoBehaviour
{
    public UIButton button;

}
