using UnityEngine;

/// <summary>
/// Gives the object it sits on a hover tooltip: the localised text of localisationTag, with
/// each parameter key (such as "%date") replaced by its value.
/// </summary>
public class TooltipObject : MonoBehaviour
{
	public string localisationTag;

	private string[] mKeys;
	private string[] mValues;

	public string Text
	{
		get
		{
			string text = CLocalisationManager.GetText(localisationTag, false, string.Empty);
			if (mKeys != null && mValues != null)
			{
				for (int i = 0; i < mKeys.Length && i < mValues.Length; i++)
				{
					if (!string.IsNullOrEmpty(mKeys[i]))
					{
						text = text.Replace(mKeys[i], mValues[i] ?? string.Empty);
					}
				}
			}
			return text;
		}
	}

	public void SetParameters(string[] keys, string[] values)
	{
		mKeys = keys;
		mValues = values;
	}

	// NGUI sends OnTooltip to the hovered object.
	void OnTooltip(bool show)
	{
		if (show && !string.IsNullOrEmpty(localisationTag))
		{
			UITooltip.ShowText(Text);
		}
		else
		{
			UITooltip.Hide();
		}
	}
}
