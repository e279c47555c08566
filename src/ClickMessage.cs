/*
 * Runs the onClick delegates on a click and exposes the sender through the static current; a click
 * arriving during that run is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickMessage : MonoBehaviour
{
    static public ClickMessage current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected virtual void OnClick()
    {
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}
