using System.Text;
using UnityEngine;

public static class CUtils
{
	/// <summary>
	/// The text of a resource under Resources, e.g. "World/countries". A missing resource gives
	/// an empty string, which the callers take as "no data".
	/// </summary>
	public static string LoadData(string resourcePath)
	{
		TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
		if (textAsset == null)
		{
			return string.Empty;
		}
		return textAsset.text ?? string.Empty;
	}

	/// <summary>
	/// Puts free text on one line for the data and language files: a line break (\r\n, \n or \r)
	/// becomes the two characters \n, a double quote becomes \" so that it does not end a
	/// quoted language value, and a backslash becomes \\. Null gives null.
	/// </summary>
	public static string SanitiseString(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch == '\r')
			{
				if (i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				sb.Append("\\n");
			}
			else if (ch == '\n')
			{
				sb.Append("\\n");
			}
			else if (ch == '"')
			{
				sb.Append("\\\"");
			}
			else if (ch == '\\')
			{
				sb.Append("\\\\");
			}
			else
			{
				sb.Append(ch);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// The inverse of SanitiseString: \n becomes a line break, \" a double quote and \\ a
	/// backslash; any other backslash is kept as it is.
	/// </summary>
	public static string DesanitiseString(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch == '\\' && i + 1 < text.Length)
			{
				char next = text[i + 1];
				if (next == 'n')
				{
					sb.Append('\n');
					i++;
					continue;
				}
				if (next == '"' || next == '\\')
				{
					sb.Append(next);
					i++;
					continue;
				}
			}
			sb.Append(ch);
		}
		return sb.ToString();
	}
}
