/*
 * A government actions screen with one extra dropdown, labStatus.
 */
using UnityEngine;

public class CGovActionsSimian : CGovActionsBase
{
    public UIDropdownPopupList labStatus;
}
