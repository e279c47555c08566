/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

public class UI_Air_Route_Country_List : MonoBehaviour
{
}
