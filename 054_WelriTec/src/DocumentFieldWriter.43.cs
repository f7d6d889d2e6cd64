/*
 * Writes the w:compat element by emitting theme entries, then copying each stored compat part
 * except those rooted at compatflags, and finally adding a default compatSetting, valued from
 * GetPageNumberText, when no copied setting has that name.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class DocumentFieldWriter
{
	private void LoadCompatValues()
	{
		writer.StartElementInNamespace("compat", namespaceMap["w"]);
		WriteThemeEntries(document.Settings.zjf());
		List<string> allSettingNames = new List<string>();
		int i = 0, count = document.DocxPropsCompat2010.Count;
		while (i < count)
		{
			XmlReader reader = OpenXmlReader(document.DocxPropsCompat2010[i]);

			reader.MoveToContent();
			// Parts whose root element is compatflags are skipped and not written.
			if (reader.LocalName != "compatflags")
			{
				if (reader.LocalName == "compatSetting")
				{
					// Names are collected only from compatSetting parts, for the duplicate check
					// below.
					string settingName = reader.GetAttribute("name", namespaceMap["w"]);
					allSettingNames.Add(settingName);
				}
				WriteStreamPart(document.DocxPropsCompat2010[i]);
			}
			i++;
		}
		if (!allSettingNames.Contains("compatSetting"))
		{
			writer.StartElementInNamespace("compatSetting", namespaceMap["w"]);
			writer.WriteFullAttribute("w", "name", namespaceMap["w"], "compatSetting");
			writer.WriteFullAttribute("w", "uri", namespaceMap["w"], "http://schemas.microsoft.com/office/word");
			writer.WriteFullAttribute("w", "val", namespaceMap["w"], GetPageNumberText());
			writer.EndElement();
		}
		allSettingNames.Clear();
		allSettingNames = null;
		writer.EndElement();
	}
}
