/*
 * A plain holder for a title, a text and an arrow object, with no behaviour.
 */
using UnityEngine;

public class LabEditorHelper : MonoBehaviour
{
    public string title;
    public string text;
    public GameObject arrow;
}
