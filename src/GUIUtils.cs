using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// Provides a variety of extension methods and other useful methods
/// which may be of use during C# UI code development.
/// </summary>
public static class GUIUtils
{
	/// <summary>
	/// Gets a child game object with a name of <paramref name="named"/>. 
	/// </summary>
	/// <param name="named">The name of the Game Object to search for.</param>
	/// <param name="startingFrom">The game object to use as the root of the search.</param>
	/// <returns>The requested game object, or null if no such child can be found.</returns>
	public static GameObject GetChildGameObject(string named, GameObject startingFrom)
	{
		// Depth-first search: each child's whole subtree is searched before its next sibling, so
		// the first match in that order wins even if a shallower match exists further along.
		// startingFrom itself is never compared.
		for (int i = 0; i < startingFrom.transform.childCount; ++i)
		{
			Transform trans = startingFrom.transform.GetChild(i);

			if (trans.name == named)
			{
				return trans.gameObject;
			}
			else
			{
				GameObject go = GetChildGameObject(named, trans.gameObject);

				if (go != null)
				{
					return go;
				}
			}
		}

		// Nothing, to return.
		return null;
	}

	/// <summary>
	/// Gets the first an instance of a <paramref name="Component"/> from a child Game Object.
	/// </summary>
	/// <typeparam name="T">The type of the <paramref name="Component"/> to search for</typeparam>
	/// <param name="hostingGameObjectName">The Game Object to search for.</param>
	/// <param name="startingFrom">The game object to use as the root of the search.</param>
	/// <returns>The requested component, if it exists, a new game object doesn't exist in <paramref name="startingFrom"/> 
	/// or does not have a component of the required type null.</returns>
	public static T GetFirstChildComponent<T>(string hostingGameObjectName, GameObject startingFrom) where T : Component
	{
		// Stays null on every failure path, so callers need only a null check.
		T outcome = null;

		if (startingFrom == null)
		{
			return outcome;
		}

		GameObject hostingGameObject = GetChildGameObject(hostingGameObjectName, startingFrom);

		if (hostingGameObject == null)
		{
			Debug.Log("GetFirstChildComponent couldn't find: " + hostingGameObjectName);
			return outcome;
		}

		// The true argument includes inactive children, so a hidden object can still supply the
		// component.
		T[] components = hostingGameObject.GetComponentsInChildren<T>(true);

		if (components.Length == 0)
		{
			Debug.Log("GetFirstChildComponent couldn't find: " + typeof(T) + " in children of " + hostingGameObjectName);
			return outcome;
		}

		outcome = components[0];
		return outcome;
	}

	/// <summary>
	/// Constructs a path from the root of an object's hierarchy to the <paramref name="item"/>. 
	/// </summary>
	/// <param name="item">The object to retrieve a hierarchy for.</param>
	/// <returns>A qualified hierarchy.</returns>
	public static string GetQualifiedHierarchy(GameObject item)
	{
		List<string> gameObjectsVisited = new List<string>();

		// GetHierarchy walks upward from item and reverses the list once at the root, so the list
		// reads root first.
		GetHierarchy(item, ref gameObjectsVisited);

		// Each name already carries a leading slash, e.g. Root, Panel, Button gives
		// "/Root/Panel/Button".
		return string.Concat(gameObjectsVisited.ToArray());
	}

	/// <summary>
	/// A recursive method which builds a qualified hierachy for <paramref name="item"/>.
	/// </summary>
	/// <param name="item">The game object to retrieve a qualified hierarchy for.</param>
	/// <param name="gameObjectsVisited">A list of strings denoting the names of the objects
	/// in a hierarchy, starting with the root of the hierarchy.</param>
	private static void GetHierarchy(GameObject item, ref List<string> gameObjectsVisited)
	{
		gameObjectsVisited.Add("/" + item.name);

		if (item.transform.parent != null)
		{
			GetHierarchy(item.transform.parent.gameObject, ref gameObjectsVisited);
		}
		else
		{
			// The list is built in reverse, so extract this and flip the order.
			gameObjectsVisited.Reverse();
		}
	}

	/// <summary>
	/// Turns an atlas sprite into a standalone Texture2D object.
	/// </summary>
	/// <param name="atlas">The atlas containing the sprite to be extracted.</param>
	/// <param name="spriteName">The name of the sprite to be extracted.</param>
	/// <returns>A Texture2D of the specified sprite, or null if the sprite could not be found.</returns>
	public static Texture2D GetTextureFromAtlasSprite(UIAtlas atlas, string spriteName)
	{
		var spriteData = atlas.GetSprite(spriteName);


		if (spriteData == null)
		{
			return null;
		}

		Texture2D atlasTexture = (Texture2D)atlas.texture;

		// Sprite y is measured from the atlas top while GetPixels counts rows from the bottom.
		// With a 512 high atlas, a 32 high sprite at y 10 starts at row 512 - 32 - 10 = 470.
		Color[] pixels = atlasTexture.GetPixels(
			spriteData.x,
			atlasTexture.height - spriteData.height - spriteData.y,
			spriteData.width,
			spriteData.height);

		// The returned texture is newly created on every call and is owned by the caller.
		Texture2D sprite = new Texture2D(spriteData.width, spriteData.height);
		sprite.SetPixels(pixels);
		// Apply uploads the pixels; without it the texture would not show what SetPixels wrote.
		sprite.Apply();

		return sprite;
	}
}
