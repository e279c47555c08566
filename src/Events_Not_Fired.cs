/*
 * Empty ComponentBase subclass; inherited Awake caches the shared event screen.
 */
using UnityEngine;

public class Events_Not_Fired : ComponentBase
{
}
