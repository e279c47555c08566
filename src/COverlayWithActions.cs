/*
 * Lets the Back action hide this overlay; Initialise starts listening, and only the START phase
 * acts.
 */
using UnityEngine;

public class COverlayWithActions : CGameScreen
{
	public override void Initialise()
	{
		base.Initialise();
		CActionManager.instance.AddListener("Back", Escape, this.gameObject);
	}

	void Escape(CActionManager.ActionType type)
	{
		if (type == CActionManager.ActionType.START)
		{
			CUIManager.instance.HideOverlay(this);
		}
	}
}
