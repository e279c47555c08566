using UnityEngine;

/*

Network manager provides an interface for supporting various networking backends, Steam, Unity Networking, etc

*/
public class CNetworkManager
{
    public enum ENetworkState
    {
        OFFLINE, //Disconnected from any sort of network
        FINDING_GAMES, //Currently searching servers
        CONNECT_TO_LOBBY, //starting a social lobby
        IN_LOBBY, //Social lobby
        SEARCHING_FOR_GAME, //Finding match (public, private, etc)
        JOINED_GAME, //Connected in a game
        WAITING_FOR_RECONNECT //Connected, but some players have dropped or paused
    }

    //Static accessor for the active network implementation
    public static INetwork network{
        get{
			return new SteamNetwork();
		}
    }

}
