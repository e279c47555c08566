/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

public class UI_Event_Edit_Select_List : MonoBehaviour
{
}
