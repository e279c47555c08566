/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

public class UI_Tech_Requirement_02_List : MonoBehaviour
{
}
