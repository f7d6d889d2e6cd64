/*
 * Builds package parts for a word-processing archive: a recursive walk copies nested custom XML
 * data into the archive, and font export writes the font table, then the embedded font files and
 * their relationships part. ExportFonts and WriteEmbeddedFonts share the xmlWriter field, so each
 * XML part is flushed and stored before the next writer replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;

internal partial class DocxSerializer : IDisposable
{
	/// <summary>
	/// Part names are plain concatenations of the parent prefix and each key, with no separator
	/// added. Each level writes all parts, then all items, then recurses into folders with the
	/// longer prefix.
	/// </summary>
	private void WriteFontTree(string strFlatParentUri, Dictionary<string, CustomXmlPart> headerFooters)
	{
		string[] arrFirstLevelKey = null;
		string[] arrSecondLevelKey = null;
		string[] arrThirdLevelKey = null;
		string strUriSprit = strFlatParentUri;
		string[] arrKeys = new string[headerFooters.Count];
		headerFooters.Keys.CopyTo(arrKeys, 0);

		// With prefix "/x/" and key "a/", a part keyed "b.xml" is stored as "/x/a/b.xml".
		for (int i = 0; i < arrKeys.Length; i++)
		{
			strUriSprit = strFlatParentUri + arrKeys[i];
			arrFirstLevelKey = new string[headerFooters[arrKeys[i]].GetParts().Count];
			headerFooters[arrKeys[i]].GetParts().Keys.CopyTo(arrFirstLevelKey, 0);

			for (int j = 0; j < arrFirstLevelKey.Length; j++)
			{
				string strQueue = strUriSprit + arrFirstLevelKey[j];
				archive.AddPartFrom(strQueue, headerFooters[arrKeys[i]].GetParts()[arrFirstLevelKey[j]].GetData(), false, FileAttributes.Archive);
			}
		}

		for (int i = 0; i < arrKeys.Length; i++)
		{
			strUriSprit = strFlatParentUri + arrKeys[i];
			arrSecondLevelKey = new string[headerFooters[arrKeys[i]].GetItems().Count];
			headerFooters[arrKeys[i]].GetItems().Keys.CopyTo(arrSecondLevelKey, 0);

			for (int j = 0; j < arrSecondLevelKey.Length; j++)
			{
				string strQueue = strUriSprit + arrSecondLevelKey[j];
				archive.AddPartFrom(strQueue, headerFooters[arrKeys[i]].GetItems()[arrSecondLevelKey[j]].GetData(), false, FileAttributes.Archive);
			}
		}

		for (int i = 0; i < arrKeys.Length; i++)
		{
			strUriSprit = strFlatParentUri + arrKeys[i];
			arrThirdLevelKey = new string[headerFooters[arrKeys[i]].GetFolders().Count];
			headerFooters[arrKeys[i]].GetFolders().Keys.CopyTo(arrThirdLevelKey, 0);

			for (int k = 0; k < arrThirdLevelKey.Length; k++)
			{
				WriteFontTree(strUriSprit + arrThirdLevelKey[k], headerFooters[arrKeys[i]].GetFolders()[arrThirdLevelKey[k]].GetFolders());
			}
		}
	}

	private void ExportFonts()
	{
		// Returns with no font table when there are neither font records nor requested names.
		if (document.FontInfoList.GetCount() == 0 && fontNames == null)
			return;

		PrepareFontNames(true);
		ResetFontCounter();

		MemoryStream ms = new MemoryStream();
		xmlWriter = CreateXmlWriter(ms);
		xmlWriter.WriteStartElement("", "fonts", OpenXmlNamespaces.Main);
		xmlWriter.WriteAttributeString("", "mc", null, OpenXmlNamespaces.MarkupCompatibility);
		xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlNamespaces.Relationships);
		xmlWriter.WriteAttributeString("xmlns", "w14", null, "http://schemas.microsoft.com/office/word/2010/wordml");
		xmlWriter.WriteAttributeString("xmlns", "w15", null, "http://schemas.microsoft.com/office/word/2012/wordml");
		xmlWriter.WriteAttributeString("", "Ignorable", null, "w14 w15");

		// Collects the requested names that were written from font records, so the second loop
		// does not write them again.
		List<string> writedFontNameList = new List<string>();
		if (fontNames != null)
		{
			foreach (string fontName in fontNames)
			{
				if (document.FontInfoList.Contains(fontName))
				{
					writedFontNameList.Add(fontName);
					FontDataSource fontInfo = document.FontInfoList.GetFont(fontName);
					WriteNode(fontInfo);
				}
				else
				{
					xmlWriter.WriteStartElement("font", OpenXmlNamespaces.Main);
					xmlWriter.WriteAttributeString("name", OpenXmlNamespaces.Main, fontName);
					xmlWriter.WriteStartElement("altName", OpenXmlNamespaces.Main);
					xmlWriter.WriteAttributeString("val", OpenXmlNamespaces.Main, "Comic Sans MS");
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
			}
		}

		foreach (FontDataSource fontInfo in document.FontInfoList)
		{
			if (writedFontNameList.Contains(fontInfo.GetFontName()))
				continue;
			// Records with an empty font name are left out of the table.
			if (fontInfo.GetFontName() != string.Empty)
				WriteNode(fontInfo);
		}

		// Closes the root element and flushes before the stream becomes a part, because
		// WriteEmbeddedFonts next points xmlWriter at a new stream.
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.AddPartFrom("/word/fontTable.xml", ms, false, FileAttributes.Archive);
		WriteEmbeddedFonts(GetFontDataDictionary());
	}

	private void WriteEmbeddedFonts(Dictionary<string, byte[]> fontDataDic)
	{
		// With a null dictionary neither font files nor the relationships part are written.
		if (fontDataDic == null)
			return;

		MemoryStream ms = new MemoryStream();
		xmlWriter = CreateXmlWriter(ms);
		xmlWriter.WriteStartElement("Relationships", OpenXmlNamespaces.PackageRelationships);

		foreach (string strKey in fontDataDic.Keys)
		{
			byte[] fontPartData = fontDataDic[strKey];
			// Spaces are stripped from the key, so "Times New Roman" becomes
			// "/word/fonts/TimesNewRoman.odttf", and the relationship target is
			// "TimesNewRoman.odttf".
			string fontPartName = "/word/fonts/" + strKey.Replace(" ", string.Empty) + ".odttf";
			WriteAttributeElement(ms, strKey, OpenXmlRelationshipTypes.Font, fontPartName.Replace("/word/fonts/", string.Empty));
			// The lookup uses the name without its leading slash, and a font file that is already
			// in the archive is not added twice.
			if (archive.GetPartIndex(fontPartName.Replace("/word/", "word/")) == -1)
				archive.AddPartFrom(fontPartName, new MemoryStream(fontPartData), false, FileAttributes.Archive);
		}

		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.AddPartFrom("/word/_rels/fontTable.xml.rels", ms, false, FileAttributes.Archive);
	}
}
