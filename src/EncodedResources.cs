using UnityEngine;

/// <summary>
/// Loads the resources that the program ships encoded, such as the language tables. Here they
/// ship as they are, so Load hands back the asset unchanged.
/// </summary>
public class EncodedResources : MonoBehaviour
{
	public static EncodedResources instance { get; set; }

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The TextAsset at path under Resources, or null when there is none. source names the
	/// EncodedResources to load through; null means the current instance, and none is needed.
	/// </summary>
	public static TextAsset Load(string path, EncodedResources source)
	{
		return Resources.Load<TextAsset>(path);
	}
}
