/*
 * Declares a class with no members that imports the Json.NET and XML serialization namespaces.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Xml.Serialization;

public class GameSerializer {
}
