/*
 * A modal that asks for a name and passes it to the GameItemList given in Show. Show must run
 * before submit or create, because it sets itemList.
 */
using UnityEngine;

public class GameItemCreateNewOverlay : CGameScreen
{
	#region In Spector
	#region UI Elements

	[Header("UI Elements")]
	[SerializeField]
	protected UIInput nameEntry;
	#endregion
	#endregion

	#region Methods
	#region Overrides
	public override void Initialise()
	{
		base.Initialise();

		// Pressing submit in the name field acts the same as the create button.
		EventDelegate.Add(nameEntry.onSubmit, OnCreateButtonClicked);
	}
	#endregion
	protected GameItemList itemList;
	public void Show(GameItemList list, string initialName)
	{
		nameEntry.value = initialName;
		itemList = list;
		CUIManager.instance.ShowOverlay(this);
		nameEntry.isSelected = true;
	}

	public virtual void OnCreateButtonClicked()
	{
		// Hides the modal before calling CreateNew, so the list handles the name once the modal is
		// gone.
		CUIManager.instance.HideOverlay(this);

        itemList.CreateNew(nameEntry.value); 
	}

	public void OnCancelButtonClicked()
	{
		CUIManager.instance.HideOverlay(this);
	}
	#endregion
}
