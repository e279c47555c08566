using UnityEngine;

/// <summary>
/// Replacement for PhotonView, we just give it a unique ID and it handles the routing
/// </summary>
public class INetworkView : MonoBehaviour {
	public int viewID;

	/// <summary>
	/// Overloads without a channel argument send on channel 0.
	/// </summary>
	public void RPC(string method, INetwork.ERPCTarget targets, params object[] parameters) {
		RPC(0, method, targets, parameters);
	}

	public void RPC(string method, IPlayerInfo player, params object[] parameters) {
		RPC(0, method, player, parameters);
	}

	/// <summary>
	/// Each call fetches the backend from CNetworkManager.network and passes this view so the call
	/// is routed by its viewID.
	/// </summary>
	public void RPC(int channel, string method, INetwork.ERPCTarget targets, params object[] parameters) {
		CNetworkManager.network.RPC(channel, this, method, targets, parameters);
	}

	public void RPC(int channel, string method, IPlayerInfo player, params object[] parameters) {
		CNetworkManager.network.RPC(channel, this, method, player, parameters);
	}
    
}
