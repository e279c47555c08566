/*
 * A government actions screen that uses the base behaviour unchanged.
 */
using UnityEngine;

public class CGovActionsVampire : CGovActionsBase
{ 
}
