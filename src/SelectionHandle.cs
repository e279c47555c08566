/*
 * Connects a toggle to its block: Initialise routes the toggle's change event to the block's
 * ClickedSelected.
 */
using UnityEngine;

public class SelectionHandle : MonoBehaviour
{
	[SerializeField]
	public UIToggle handle;

	[SerializeField]
	protected Block block;

	[SerializeField]
	protected UIEventListener listener;

	public virtual void Initialise()
	{
		EventDelegate.Add(handle.onChange, block.ClickedSelected);
	}

	public void RightClicked()
	{
	}
}
