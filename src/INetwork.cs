using UnityEngine;
using System.Collections.Generic;

public class INetwork {
	public bool IsServer = false;
	public CNetworkManager.ENetworkState networkState = CNetworkManager.ENetworkState.OFFLINE;

	public IPlayerInfo OpponentPlayerInfo;
	public IPlayerInfo LocalPlayerInfo;

	/// <summary>
	/// Get list of players connected in the current game session (Either Lobby or Game)
	/// </summary>
	public List<IPlayerInfo> players = new List<IPlayerInfo>();

	/// <summary>
	/// Is the current player the server/Host
	/// This property is difference from isMasterClient as we can be the master client but not a host if the game instance has already been started!
	/// </summary>
	public bool isMaster = false;

	/// <summary>
	/// Is the network in offline mode
	/// </summary>
	public bool isOffline = false;

	

	public IPlayerInfo localPlayer;

	/// <summary>
	/// 0 = Game.host, 1 = Others, 2 = All.
	/// </summary>
	public enum ERPCTarget
	{
		HOST,
		OTHERS,
		ALL,

		PLAYER,
	}

	public virtual void RPC(int channel, INetworkView view, string method, ERPCTarget targets, params object[] parameters) {
		throw new System.NotImplementedException();
	}

	public virtual void RPC(int channel, INetworkView view, string method, IPlayerInfo player, params object[] parameters) {
		throw new System.NotImplementedException();
	}
}
