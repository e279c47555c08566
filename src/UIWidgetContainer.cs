using UnityEngine;

/// <summary>
/// Empty base class for NGUI interaction widgets.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Widget Container")]
public class UIWidgetContainer : MonoBehaviour
{
}
