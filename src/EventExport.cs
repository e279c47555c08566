/*
 * An empty Unity component: a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class EventExport : MonoBehaviour
{
}
