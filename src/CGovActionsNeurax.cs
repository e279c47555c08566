/*
 * A government actions screen with no fields of its own; Start and Update are empty.
 */
using UnityEngine;

public class CGovActionsNeurax : CGovActionsBase
{ 
    private void Start()
    {
    }

    private void Update()
    {
    }
}
