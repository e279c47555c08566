/*
 * Binds one list row to one GovernmentAction, so the row's name reads from and writes to the
 * action's actionName.
 */
using System;
using UnityEngine;

public class ActionsListElement : GameItemElement
{
	/// <summary>
	/// GameItemRenameOverlay builds its keys from this value, for example UI_Rename_Title_Action.
	/// </summary>
	public override string Type
	{
		get 
		{ 
			return "Action";
		}
	}

	#region Properties

	#region Templates
	public GovernmentAction Action { get; set; }
	#endregion
	#endregion
	#region Overrides
	public override string Name
	{
		get 
		{ 
			return Action.actionName;
		}
		set 
		{
			Action.actionName = value;
			base.Name = value;
		}
	}
	#endregion
}
