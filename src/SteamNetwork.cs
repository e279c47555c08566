/*
 * INetwork subtype that declares no members of its own and keeps the base behaviour.
 */
using UnityEngine;

public class SteamNetwork : INetwork {
}
