/*
 * Collects attribute strings from an XML stream and uses them to set a wrapper key; it also
 * applies a pending character format to a picture before parsing it. ReadEntries walks every node,
 * looks up the element's local name in a cached nine-entry table and picks which attributes to
 * collect. ApplyKeys then stores on the wrapper the last collected string that the flag map
 * contains.
 */
using System.Collections.Generic;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.IO;
internal partial class DocumentXmlReader : IDisposable
{
	private List<string> ReadEntries(Stream stream)
	{
		string value;
		string extraValue;
		string localName;
		int index;
		// Rewinding makes the scan start at the beginning even if the stream was already read.
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.pdc(stream);
		List<string> list = new List<string>();
		bool flag = false;
		do
		{
			flag = false;
			xmlReader.Read();
			value = string.Empty;
			extraValue = string.Empty;
			localName = xmlReader.LocalName;
			if (localName != null)
			{
				// The table is built on the first call only and kept in a static field for later
				// calls.
				if (LookupTables.vye == null)
				{
					Dictionary<string, int> names = new Dictionary<string, int>(9);
					names.Add(qrs.dzz(133337239), 0);
					names.Add(qrs.dzz(133337188), 1);
					names.Add(qrs.dzz(133337222), 2);
					names.Add(qrs.dzz(133337284), 3);
					names.Add(qrs.dzz(133337325), 4);
					names.Add(qrs.dzz(133337336), 5);
					names.Add(qrs.dzz(133337318), 6);
					names.Add(qrs.dzz(133337361), 7);
					names.Add(qrs.dzz(133337348), 8);
					LookupTables.vye = names;
				}
				if (LookupTables.vye.TryGetValue(localName, out index))
				{
					switch (index)
					{
					// For indices 0 to 6, two attributes are read, and each non-empty one is added
					// after the switch.
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
						value = xmlReader.GetAttribute(qrs.dzz(133337367), qrs.dzz(133337327));
						extraValue = xmlReader.GetAttribute(qrs.dzz(133337323), qrs.dzz(133337377));
						break;
					case 7:
						value = xmlReader.GetAttribute(qrs.dzz(133337393), qrs.dzz(133337401));
						break;
					// This index adds up to four attributes itself, and flag skips the general add
					// below so the last value is not added twice.
					case 8:
						value = xmlReader.GetAttribute(qrs.dzz(133337407), qrs.dzz(133337389));
						if (!string.IsNullOrEmpty(value))
						{
							list.Add(value);
						}
						value = xmlReader.GetAttribute(qrs.dzz(133337424), qrs.dzz(133337378));
						if (!string.IsNullOrEmpty(value))
						{
							list.Add(value);
						}
						value = xmlReader.GetAttribute(qrs.dzz(133337199), qrs.dzz(133337583));
						if (!string.IsNullOrEmpty(value))
						{
							list.Add(value);
						}
						value = xmlReader.GetAttribute(qrs.dzz(133337477), qrs.dzz(133337494));
						if (!string.IsNullOrEmpty(value))
						{
							list.Add(value);
						}
						flag = true;
						break;
					}
				}
			}
			if (!string.IsNullOrEmpty(value) && !flag)
			{
				list.Add(value);
			}
			if (!string.IsNullOrEmpty(extraValue))
			{
				list.Add(extraValue);
			}
		}
		while (!xmlReader.EOF);
		return list;
	}
	private void ApplyKeys(ContentWrapper wrapper, List<string> keys)
	{
		// Later matches overwrite earlier ones, so for keys ["a","b"] both in the map, umv ends as
		// "b". If no key matches, umv is left unchanged.
		for (int i = 0; i < keys.Count; i++)
		{
			string text = keys[i];
			if (GetFlagMap().ContainsKey(text))
			{
				wrapper.umv = text;
			}
		}
	}
	private ParagraphBase ImportPictureFormat(XmlReader reader, DocPicture picture)
			{
				if (characterFormat != null)
				{
					picture .PictureCharacterFormat .ImportContainer (characterFormat );
				}
				// Clearing the pending format keeps it from being applied to a later picture.
				characterFormat = null;

				ParsePicture(reader, picture);
				return picture;
			}
}
