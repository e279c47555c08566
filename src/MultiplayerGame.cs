/*
 * IGame subtype that adds its own AI-game flag and the local and opponent player info.
 */
using UnityEngine;

public class MultiplayerGame : IGame {

	public bool IsAIGame;
	public IPlayerInfo myPlayer;
	public IPlayerInfo opponentPlayer;
}
