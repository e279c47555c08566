using UnityEngine;
using SteamTicketServiceAPI.Service;
using SteamTicketServiceAPI.Model;
using SimpleJSON;

public class SteamNetwork : INetwork {
}
