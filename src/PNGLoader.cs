using System.Collections;
using UnityEngine;
using System.IO;

public class PNGLoader : MonoBehaviour
{
	public static PNGLoader instance = null;

	public delegate void TextureLoaded(string name, Texture2D tex );

	public static int iconsLoading = 0;

	void Awake()	
	{
		instance = this;
	}

	public void LocalLoadPNG(string filename, string path, TextureLoaded callback, int maxWidth = 184, int maxHeight = 184, TextureFormat format = TextureFormat.ARGB32, string errorText = "")
	{
		StartCoroutine(CoLocalLoadPNG(filename, path, callback, maxWidth, maxHeight, format, string.Empty));
	}


	IEnumerator CoLocalLoadPNG(string filename, string path, TextureLoaded callback, int maxWidth = 184, int maxHeight = 184, TextureFormat format = TextureFormat.ARGB32, string errorText = "")
	{
		iconsLoading++;
		string filepath = Path.Combine (path, filename);

		yield return null;
		// Counted down before the file is read, so a missing or unreadable file does not keep it above zero.
		iconsLoading--;
        try
        {
			if (File.Exists(filepath) == false && filepath.EndsWith(".png") == false)
			{
				filepath += ".png";
			}
			if (File.Exists(filepath))
			{
				byte[] imageData = File.ReadAllBytes(filepath);

				Texture2D texture = new Texture2D(1, 1);
				texture.LoadImage(imageData);
				if ((maxWidth != -1 && texture.width > maxWidth) || (maxHeight != -1 && texture.height > maxHeight) || texture.format != format)
				{
					Debug.Log("Error loading Image - Not correct format " + maxWidth.ToString() + "x" + maxHeight.ToString() + " " + format.ToString());
					Debug.Log("Values: " + texture.width.ToString() + "x" + texture.height.ToString() + " " + texture.format);
					if (callback != null) callback.Invoke(filename, null);
					yield break;
				}
				if (callback != null) callback.Invoke(filename, texture);
			}
			else
			{
				Debug.Log("Error loading Image - file not found: '" + filepath +"'");
				if (callback != null) callback.Invoke(filename, null);
			}
		}
		catch (System.Exception e)
		{
			Debug.Log("Error loading Image " + e);
			if (callback != null) callback.Invoke(filename, null);
		}
	}


	public IEnumerator LoadIcon (string filePath, UITexture preview, System.Action<UITexture, Texture2D,string> onComplete,
	                             int maxWidth = 78, int maxHeight = 78, TextureFormat format = TextureFormat.ARGB32, string errorText = null)
	{
		WWW newTexture = new WWW ("file:///" + filePath);
		yield return newTexture;
		
		if (newTexture.texture != null) {
			
			char filePathCharacterToSplitOn = '/';
			#if UNITY_5_4_OR_NEWER
			filePathCharacterToSplitOn = '\\';
			#elif UNITY_EDITOR_WIN
			filePathCharacterToSplitOn = '\\';
			#endif
			
			// A forward slash ends a folder name on every platform.
			int lastBackslashIndex = filePath.LastIndexOfAny (new char[] { '/', filePathCharacterToSplitOn });
			string filename = filePath.Substring (lastBackslashIndex + 1, filePath.Length - lastBackslashIndex - 1);
			
			if (newTexture.texture.width > maxWidth ||
                newTexture.texture.height > maxHeight || 
			    newTexture.texture.format != format)
            {
				Debug.Log ("Error loading Image - Not correct format (78x78 ARGB32)");
				ErrorModal.Instance.ForceShow ("UI_Icon_Warning_Title", errorText, "UI_OK");
				newTexture.Dispose ();
				yield break;
			} else {
				onComplete.Invoke (preview, newTexture.texture, filename);
			}
			
			preview.mainTexture = newTexture.texture;
			
		}
		
		newTexture.Dispose ();
	}
}
