using UnityEngine;

//Helper specifically for the always outcome manager
public class AlwaysOutcomeHelper : MonoBehaviour
{
    public UIButton addEffectButton;

    void Start()
    {
    
    }

}
