/*
 * Overlay with one quit button, wired in Start, whose click logs a message and closes the game.
 */
using UnityEngine;

public class CSteamErrorOverlay : CGameScreen {

    public UIButton quitButton;

    #region Start & End
    private void Start()
    {
        EventDelegate.Add(quitButton.onClick, QuitGame);
    }
    #endregion

    #region Functions

    private void QuitGame()
    {
        Debug.Log("Game Is Quitting");
        Application.Quit();
    }

    #endregion
}
