/*
 * Adds two dropdowns, zday and zdaydone, to the government actions screen.
 */
using UnityEngine;

public class CGovActionsNecroa : CGovActionsBase
{
    public UIDropdownPopupList zday;
    public UIDropdownPopupList zdaydone;
}
