/*
 * Writes a "publish:" block of key:value lines, each indented by one space, for the publish
 * settings, and ends it with an optional line of language tags.
 */
using System.IO;

public static class PublishDataExporter
{
	public static string StartExport(PublishData publish)
	{
		string result = string.Empty;

		using (StringWriter sw = new StringWriter())
		{
			sw.WriteLine("publish:");
			sw.WriteLine(" visibility:{0}", publish.visibility);
			sw.WriteLine(" publish_id:{0}", publish.publishId);
			sw.WriteLine(" has_published:{0}", publish.hasPublished);
			sw.WriteLine(" image_counter_text:{0}", publish.imageCounterText);
			sw.WriteLine(" export_text:{0}", publish.exportText);
			sw.WriteLine(" import_text:{0}", publish.importText);
			sw.WriteLine(" category_tag:{0}", publish.categoryTag);
			// With no tags the line is left out. Otherwise the non-empty tags follow on one line:
			// "en" and "fr", for example, give " language_tags:en,fr" with no trailing newline.
			if (publish.languageTags.Count > 0)
			{
				sw.Write(" language_tags:");
				for (int i = 0; i < publish.languageTags.Count; i++)
				{
					string tag = publish.languageTags[i];
					if (!string.IsNullOrEmpty(tag))
					{
						sw.Write(tag);
						if (i != publish.languageTags.Count - 1)
						{
							sw.Write(",");
						}
					}
				}
			}

			result = sw.ToString();
		}

		return result;
	}
}
