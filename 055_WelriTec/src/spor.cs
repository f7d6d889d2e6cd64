/*
 * Writes a document out as a single flat XML package and adds font-table and folder entries to a
 * package being built. SaveFlatXml prepares the document, gathers the parts from nzx through ey,
 * and writes each part as a pkg:part element. WritePackageFolder and WritePackageFolders walk a
 * folder tree depth-first and hand every entry's name and stream to nzx.ᜁ. WriteFontTable runs
 * EmbedFonts first, so embedded font data is attached to the font entries before the font table is
 * written.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Xml;

internal partial class sprᬶ : IDisposable
{
	internal void SaveFlatXml(Stream stream, Document document)
	{
		// The flag is set and the document processed before nzx is read, so the parts gathered
		// below reflect this document.
		ocz = true;
		ᜀ(document);
		List<sprᩜ> list = new List<sprᩜ>();
		// When nzx is null the list stays empty and only an empty pkg:package element is written.
		if (nzx != null)
		{
			ey ey2 = new ey();
			ey2.ᜀ(nzx);
			list.AddRange(ey2.ᜁ());
			ey2 = null;
		}
		XmlWriterSettings settings = new XmlWriterSettings();
		XmlWriter xmlWriter = XmlWriter.Create(stream, settings);
		xmlWriter.WriteProcessingInstruction("mso-application", "progid=\"Word.Document\"");
		xmlWriter.WriteProcessingInstruction("mso-infoPathSolution", "");
		xmlWriter.WriteStartElement("pkg", "package", "http://schemas.microsoft.com/office/2006/xmlPackage");
		foreach (sprᩜ item in list)
		{
			xmlWriter.WriteStartElement("pkg", "part", "http://schemas.microsoft.com/office/2006/xmlPackage");
			xmlWriter.WriteAttributeString("pkg", "name", "http://schemas.microsoft.com/office/2006/xmlPackage", item.ᜂ());
			xmlWriter.WriteAttributeString("pkg", "contentType", "http://schemas.microsoft.com/office/2006/xmlPackage", item.ᜁ());
			// Parts whose names end in "xml" or "rels" are copied in as XML nodes under xmlData.
			// Every other part, such as an image, is stored as base64 text under binaryData.
			if (item.ᜂ().EndsWith("xml") || item.ᜂ().EndsWith("rels"))
			{
				xmlWriter.WriteStartElement("pkg", "xmlData", "http://schemas.microsoft.com/office/2006/xmlPackage");
				XmlReader xmlReader = ᜁ(item.ᜆ());
				xmlWriter.WriteNode(xmlReader, defattr: false);
				xmlReader.Close();
				xmlReader = null;
				xmlWriter.WriteEndElement();
			}
			else
			{
				xmlWriter.WriteStartElement("pkg", "binaryData", "http://schemas.microsoft.com/office/2006/xmlPackage");
				string value2 = ToBase64(item.ᜆ());
				xmlWriter.WriteString(value2);
				value2 = null;
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			// Each part is disposed once its element has been closed, so a part cannot be written
			// twice.
			item.Dispose();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		list.Clear();
		list = null;
	}

	/// <summary>
	/// Rewinds before reading, so the whole stream is encoded whatever its current position. It
	/// rewinds again afterwards, so later readers start at the beginning. Because of the int cast,
	/// the length must fit in an int.
	/// </summary>
	private string ToBase64(Stream stream)
	{
		stream.Position = 0L;
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, (int)stream.Length);
		string result = Convert.ToBase64String(array);
		array = null;
		stream.Position = 0L;
		return result;
	}

	private void WritePackageFolder(ex folder)
	{
		string text = folder.ᜄ();
		string[] array = new string[folder.ᜇ().Count];
		folder.ᜇ().Keys.CopyTo(array, 0);
		int num = 0;
		while (num < array.Length)
		{
			text = array[num];
			nzx.ᜁ(text, folder.ᜇ()[array[num]].ᜆ(), false, FileAttributes.Archive);
			num++;
		}
		text = folder.ᜄ();
		// A folder with an empty name gets the prefix "_rels/" for its nested folders and second
		// group of entries. Its first group of entries is written with bare keys.
		if (text == string.Empty)
		{
			text = "_rels/" + text;
		}
		// Nested folders are written after the folder's first group of entries and before its
		// second group.
		WritePackageFolders(text, folder.ᜆ());
		string[] array2 = new string[folder.ᜃ().Count];
		folder.ᜃ().Keys.CopyTo(array2, 0);
		for (int i = 0; i < array2.Length; i++)
		{
			string text2 = text + array2[i];
			nzx.ᜁ(text2, folder.ᜃ()[array2[i]].ᜆ(), false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// Works breadth-first per level. It writes every child's ᜇ() entries, then every child's ᜃ()
	/// entries, and only then recurses into grandchildren. Paths are plain concatenations with no
	/// separator added, so keys must carry their own slashes. For example, prefix "word/", child
	/// "media/" and entry "image1.png" give "word/media/image1.png".
	/// </summary>
	private void WritePackageFolders(string prefix, Dictionary<string, ex> folders)
	{
		string text = prefix;
		string[] array = new string[folders.Count];
		folders.Keys.CopyTo(array, 0);
		for (int i = 0; i < array.Length; i++)
		{
			text = prefix + array[i];
			string[] array2 = new string[folders[array[i]].ᜇ().Count];
			folders[array[i]].ᜇ().Keys.CopyTo(array2, 0);
			for (int j = 0; j < array2.Length; j++)
			{
				string text2 = text + array2[j];
				nzx.ᜁ(text2, folders[array[i]].ᜇ()[array2[j]].ᜆ(), false, FileAttributes.Archive);
			}
		}
		for (int k = 0; k < array.Length; k++)
		{
			text = prefix + array[k];
			string[] array3 = new string[folders[array[k]].ᜃ().Count];
			folders[array[k]].ᜃ().Keys.CopyTo(array3, 0);
			for (int l = 0; l < array3.Length; l++)
			{
				string text3 = text + array3[l];
				nzx.ᜁ(text3, folders[array[k]].ᜃ()[array3[l]].ᜆ(), false, FileAttributes.Archive);
			}
		}
		for (int m = 0; m < array.Length; m++)
		{
			text = prefix + array[m];
			string[] array4 = new string[folders[array[m]].ᜆ().Count];
			folders[array[m]].ᜆ().Keys.CopyTo(array4, 0);
			for (int n = 0; n < array4.Length; n++)
			{
				string text4 = text + array4[n];
				WritePackageFolders(text4, folders[array[m]].ᜆ()[array4[n]].ᜆ());
			}
		}
	}

	private void WriteFontTable()
	{
		string text = "word/fontTable.xml";
		EmbedFonts();
		// Nothing is written when obh is null and FontInfoList.ᜃ() returns zero.
		if (obh == null && nzy.FontInfoList.ᜃ() == 0)
		{
			return;
		}
		ᜅ(true);
		oeg();
		odc = nzy.DocxNameSpace.ᜃ()[text];
		MemoryStream memoryStream = new MemoryStream();
		nzz = ᜂ(memoryStream);
		nzz.ᜂ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", odc["xmlns:w"]);
		nzz.ᜀ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", null, odc["xmlns:w"]);
		nzz.ᜀ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", null, odc["xmlns:r"]);
		nzz.ᜀ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", null, odc["xmlns:m"]);
		nzz.ᜀ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", null, odc["xmlns:r"]);
		nzz.ᜀ(text, "http://schemas.openxmlformats.org/wordprocessingml/2006/main", null, "xmlns");
		List<string> list = new List<string>();
		// Names in obh that are found in FontInfoList are written through ᜀ(wk) and recorded in
		// list. Names that are not found are written directly through nzz calls.
		if (obh != null)
		{
			foreach (string item in obh)
			{
				if (nzy.FontInfoList.ᜀ(item))
				{
					list.Add(item);
					wk wk2 = nzy.FontInfoList.ᜂ(item);
					ᜀ(wk2);
				}
				else
				{
					nzz.ᜃ(text, odc["xmlns:w"]);
					nzz.ᜁ(text, odc["xmlns:w"], item);
					nzz.ᜃ(text, odc["xmlns:w"]);
					nzz.ᜁ(text, odc["xmlns:w"], text);
					nzz.ᜁ();
					nzz.ᜁ();
				}
			}
		}
		foreach (wk item2 in nzy.FontInfoList)
		{
			// The second pass writes only fonts not already handled from obh, and skips entries
			// whose ᜅ() is empty.
			if (!list.Contains(item2.ᜅ()) && item2.ᜅ() != string.Empty)
			{
				ᜀ(item2);
			}
		}
		nzz.ᜁ();
		nzz.ᜅ();
		nzx.ᜁ(text, memoryStream, false, FileAttributes.Archive);
		ᜀ(ᝃ());
	}

	private void EmbedFonts()
	{
		bool flag = false;
		if (!nzy.EmbedFontsInFile)
		{
			return;
		}
		List<string> list = ᝎ();
		if (list.Count > 0)
		{
			IEnumerator<string> enumerator = list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				string text = current;
				FontStyle fontStyle = FontStyle.Regular;
				EmbeddedFontStyle fontStyle2 = EmbeddedFontStyle.Regular;
				// The family is the text before the first '_'. For example, "arial_x-Bold" gives
				// the family "arial" and the Bold style.
				string[] array = current.Split(new char[1] { '_' }, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length > 0)
				{
					text = array[0];
				}
				// "-Bold-Italic" is tested first because any such name also contains "-Bold" and
				// would otherwise be taken as bold only.
				if (current.Contains("-Bold-Italic"))
				{
					fontStyle |= FontStyle.Bold | FontStyle.Italic;
					fontStyle2 = EmbeddedFontStyle.BoldItalic;
				}
				else if (current.Contains("-Bold"))
				{
					fontStyle |= FontStyle.Bold;
					fontStyle2 = EmbeddedFontStyle.Bold;
				}
				else if (current.Contains("-Italic"))
				{
					fontStyle |= FontStyle.Italic;
					fontStyle2 = EmbeddedFontStyle.Italic;
				}
				wk wk2 = default(wk);
				// An unknown family is added to FontInfoList and then read back, so wk2 is the
				// list's own entry.
				if (!nzy.FontInfoList.ᜀ(text))
				{
					wk2 = new wk(nzy, text);
					nzy.FontInfoList.ᜀ(wk2);
					wk2 = nzy.FontInfoList.ᜂ(text);
				}
				else
				{
					wk2 = nzy.FontInfoList.ᜂ(text);
				}
				if (wk2 == null)
				{
					continue;
				}
				flag = false;
				if (nzy.PrivateFontList.Count > 0)
				{
					IEnumerator<PrivateFontPath> enumerator2 = nzy.PrivateFontList.GetEnumerator();
					while (enumerator2.MoveNext())
					{
						PrivateFontPath current2 = enumerator2.Current;
						string fontName = current2.FontName;
						FontStyle fontStyle3 = current2.FontStyle;
						string fontPath = current2.FontPath;
						// A private font matches only when its file exists, its lower-cased name
						// equals text exactly and its style is equal. Every match is embedded, not
						// just the first.
						if (!File.Exists(fontPath) || !fontName.ToLowerInvariant().Equals(text) || fontStyle3 != fontStyle)
						{
							continue;
						}
						byte[] fontData = File.ReadAllBytes(fontPath);
						wk2.ᜀ(fontData, EmbeddedFontFormat.OpenType, fontStyle2, false);
						flag = true;
					}
				}
				// System fonts are used only when no private font matched and EmbedSystemFonts is
				// set.
				if (flag || !nzy.EmbedSystemFonts)
				{
					continue;
				}
				Font font = new Font(text, 1f, fontStyle);
				try
				{
					// The resolved name is compared with the request, so data is embedded only
					// when the requested family was actually found and not replaced.
					if (font.Name.ToLowerInvariant().Equals(text))
					{
						byte[] fontData2 = wd.ᜀ(font);
						wk2.ᜀ(fontData2, EmbeddedFontFormat.OpenType, fontStyle2, false);
					}
				}
				finally
				{
					if (font != null)
					{
						((IDisposable)font).Dispose();
					}
				}
			}
		}
	}
}
