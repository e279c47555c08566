/*
 * Keeps the listed cameras at a 16:9 viewport by shrinking their rects and centring them, which
 * leaves bars on the other axis. Awake restores the saved resolution, and SetResolution changes it
 * and saves it. Update re-runs SetScale whenever the screen size differs from the size SetScale
 * last recorded.
 */
using System.Collections.Generic;

using UnityEngine;

/*
CLetterboxCamera
	As in a camera to keep regardless of screen size the aspect ratio of the resolution 16:9.
*/
public class CLetterboxCamera : MonoBehaviour
{
	public static CLetterboxCamera instance;
	public List<Camera> cameras;

	protected float targetResWidth;
	protected float targetResHeight;

	public const int MIN_HEIGHT = 600;
	public const int MIN_WIDTH = 800;

	//---------------------------------------------------------------------
	//
	//  Private Functions
	//
	//---------------------------------------------------------------------

	void Awake()
	{
		instance = this;
		// When nothing has been saved, the resolution defaults to 800x600.
		targetResWidth = PlayerPrefs.GetInt("screen_width", MIN_WIDTH);
		targetResHeight = PlayerPrefs.GetInt("screen_height", MIN_HEIGHT);
		Screen.SetResolution((int)targetResWidth, (int)targetResHeight, true);
		SetScale();
	}

	public void SetScale()
	{
		targetResWidth = Screen.width;
		targetResHeight = Screen.height;
		const float mfResAspect = 16f/9f;
		float mfScreenAspect = 1f * targetResWidth / targetResHeight;
		float mfAspect = mfScreenAspect / mfResAspect;

		for (int i = 0; i < cameras.Count; i++)
		{
			Rect rect = new Rect(0, 0, 1, 1);
			// Worked examples: 1920x1200 gives 1.6 / 1.778 = 0.9, so the height is 0.9 at y 0.05.
			// 2560x1080 gives 1.333, so the width is 0.75 at x 0.125.
			if (mfAspect < 1)
			{
				rect.height = mfAspect;
				rect.y = (1 - mfAspect) / 2;
			}
			else
			{
				float inverseAspect = 1 / mfAspect;
				rect.width = inverseAspect;
				rect.x = (1 - inverseAspect) / 2;
			}
			cameras[i].rect = rect;
		}
	}

	public bool SetResolution(string resolutionString)
	{
		// Expects "WIDTHxHEIGHT", such as "1280x720". Any other number of parts, or a part that is
		// not an integer, returns false and changes nothing.
		string[] resolution = resolutionString.Split('x');
		if (resolution.Length == 2)
		{
			int newWidth;
			int newHeight;
			if (int.TryParse(resolution[0], out newWidth) && int.TryParse(resolution[1], out newHeight))
			{
				targetResWidth = newWidth;
				targetResHeight = newHeight;
				Screen.SetResolution((int) targetResWidth, (int) targetResHeight, true);
				PlayerPrefs.SetInt("screen_width", (int) targetResWidth);
				PlayerPrefs.SetInt("screen_height", (int) targetResHeight);
				SetScale();
				return true;
			}
		}
		return false;
	}

	public float GetWidth()
	{
		return targetResWidth;
	}

	public float GetHeight()
	{
		return targetResHeight;
	}

	void Update()
	{
		if (targetResWidth != Screen.width || targetResHeight != Screen.height)
		{
			SetScale();
		}
	}
}
