/// <summary>
/// Packs a document into a zip archive. The archive's first entry is an uncompressed, unnamed
/// entry; the document is rendered into an ".rtf" entry, with stylesheet, image, font and cover
/// parts beside it; then come several XML parts that list these parts and the document's navigation
/// targets. Fields carry data between the steps: WriteContent sets title, targetFile, parts and
/// navigationTargets; WritePackageDocument sets author; WriteNavigation reads all of them. So
/// BuildPackage must keep its order. One archive is created in the constructor, and the save step
/// writes it out and disposes it.
/// </summary>
internal class HtmlDocumentExporter
{
	/// <summary>
	/// Receives every entry the build steps produce; closed and disposed by SaveToFile or
	/// SaveToStream.
	/// </summary>
	private ArchiveFile archive;

	private WelriTec.Document document;

	/// <summary>
	/// Extra package parts keyed by their archive entry path. EmbedFonts and WriteContent fill it,
	/// WriteContent copies each one into the archive, and WritePackageDocument and
	/// WriteManifestItems list the keys. Add throws on a duplicate key.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, System.IO.Stream> parts;

	/// <summary>
	/// Keys have the form "level;anchor": the part before ';' is parsed as an int nesting level and
	/// the part after it is appended to targetFile. Values are the text written for each entry.
	/// Stays null unless aabh returns a non-empty dictionary.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> navigationTargets;

	/// <summary>
	/// May be set by the caller before export; NormalizeTargetFile cleans it, or falls back to the
	/// title when it is empty, and WriteContent appends ".rtf".
	/// </summary>
	private string targetFile;

	/// <summary>
	/// A new GUID per instance, written into both the navigation part and the package document so
	/// they carry the same value.
	/// </summary>
	private string uniqueId;

	private string title;

	private string author;

	/// <summary>
	/// Depth of the navigation elements still open while WriteNavigation walks the keys; each nav
	/// point leaves one element open.
	/// </summary>
	private int navigationLevel;

	private WelriTec.Fields.DocPicture coverPicture;

	/// <summary>
	/// Next order number for navigation entries, starting at 1; the top-level entry in
	/// WriteNavigation takes the first number.
	/// </summary>
	private int playOrder = 1;

	internal WelriTec.Fields.DocPicture CoverPicture()
	{
		return coverPicture;
	}

	internal void SetCoverPicture(WelriTec.Fields.DocPicture picture)
	{
		coverPicture = picture;
	}

	internal string TargetFile()
	{
		return targetFile;
	}

	internal void SetTargetFile(string fileName)
	{
		targetFile = fileName;
	}

	public HtmlDocumentExporter()
	{
		// Starts at depth 0 so the first navigation key at level 1 opens without closing anything.
		uniqueId = System.Guid.NewGuid().ToString();
		navigationLevel = 0;
		archive = new ArchiveFile();
		parts = new System.Collections.Generic.Dictionary<string, System.IO.Stream>();
	}

	public void Export(string fileName, WelriTec.Document doc)
	{
		document = doc;
		// Builds every entry in memory before anything is saved, so a failure in any build step
		// leaves the output file unwritten.
		BuildPackage();
		SaveToFile(fileName);
	}

	public void ExportFromStream(System.IO.Stream stream, WelriTec.Document doc)
	{
		document = doc;
		BuildPackage();
		SaveToStream(stream);
	}

	private void BuildPackage()
	{
		WriteMimeType();
		WriteContent();
		WritePackageDocument();
		WriteNavigation();
		WriteContainer();
	}

	private void SaveToFile(string fileName)
	{
		// Writes the archive to the given path through ExtractEntry, then releases its entries and
		// the archive itself.
		archive.ExtractEntry(fileName);
		archive.CloseEntries();
		archive.Dispose();
	}

	private void SaveToStream(System.IO.Stream stream)
	{
		// Writes the whole archive into the caller's stream; the archive is disposed afterwards.
		archive.SaveToStream(stream, false);
		archive.CloseEntries();
		archive.Dispose();
	}

	/// <summary>
	/// Writes the content-types part at the archive root, declaring the "rels" extension.
	/// BuildPackage calls it last.
	/// </summary>
	private void WriteContainer()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("Types", "http://schemas.openxmlformats.org/package/2006/content-types");
		xmlTextWriter.WriteAttributeString("xsd", "http://www.w3.org/2001/XMLSchema");
		xmlTextWriter.WriteStartElement("Default");
		xmlTextWriter.WriteStartElement("Override");
		xmlTextWriter.WriteAttributeString("Extension", "rels");
		xmlTextWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-package.relationships+xml");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Flush();
		archive.AddEntry("[Content_Types].xml", memoryStream, true, System.IO.FileAttributes.Archive);
	}

	/// <summary>
	/// Writes the relationships part under words/_rels. It holds the unique id, the title and the
	/// author, then a top-level entry for targetFile, then a nested tree built from
	/// navigationTargets. It ends by calling WritePageMap.
	/// </summary>
	private void WriteNavigation()
	{
		int level = 0;
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteDocType("Relationships", null, "rel.dtd", null);
		xmlTextWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteAttributeString("rel", "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteAttributeString("Id", string.Format("R{0}", "4d6a31abdc7d41dd"));
		xmlTextWriter.WriteAttributeString("Type", uniqueId);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteValue(title);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteValue(author);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteAttributeString("Id", System.IO.Path.GetFileNameWithoutExtension(targetFile));
		// The top-level entry takes the current order number, 1 on a fresh instance, so the nav
		// points below are numbered from 2.
		int order = playOrder++;
		xmlTextWriter.WriteAttributeString("id", order.ToString());
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteValue(title);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteAttributeString("Target", targetFile);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		// Without targets from the writer, only the top-level entry is written.
		if (navigationTargets != null && navigationTargets.Count > 0)
		{
			level = 0;
			foreach (string key in navigationTargets.Keys)
			{
				// The level comes from the text before ';'; int.Parse throws FormatException if
				// that text is not a whole number.
				string[] keyParts = key.Split(new char[1] { ';' });
				level = int.Parse(keyParts[0]);
				// Going up: the loop closes open elements down to the new level, then writes the
				// point. For example, with navigationLevel 3 and level 1, the loop closes three
				// elements, since it tests 1<=3, 1<=2 and 1<=1 before 1<=0 fails.
				if (level < navigationLevel)
				{
					while (level <= navigationLevel--)
					{
						xmlTextWriter.WriteEndElement();
					}
					WriteNavPoint(key, navigationTargets[key], xmlTextWriter);
				}
				else
				{
					// At the same depth the previous sibling is still open and is closed first.
					if (level == navigationLevel)
					{
						xmlTextWriter.WriteEndElement();
					}
					// Going down by more than one level writes an untargeted placeholder for each
					// skipped level. For example, from depth 0 to level 2, one placeholder is
					// written at depth 1.
					while (level > ++navigationLevel)
					{
						WriteNavPoint(navigationLevel + "\" Target=\"" + keyParts[1], "", xmlTextWriter);
					}
					WriteNavPoint(key, navigationTargets[key], xmlTextWriter);
				}
				// Recorded after each key so the next key compares against this one's depth.
				navigationLevel = level;
			}
			// Closes the nav points still open at the depth of the last key: one element per
			// level.
			while (level-- != 0)
			{
				xmlTextWriter.WriteEndElement();
			}
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Flush();
		archive.AddEntry("words/_rels/.rels", memoryStream, true, System.IO.FileAttributes.Archive);
		WritePageMap();
	}

	/// <summary>
	/// Writes a second relationships part under docProps/_rels. For each navigation key it writes
	/// an element whose Id is targetFile plus the anchor and whose text is the target value.
	/// WriteRaw writes its text unescaped.
	/// </summary>
	private void WritePageMap()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteDocType("Relationships", null, "rel.dtd", null);
		xmlTextWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteRaw("Id=\"");
		xmlTextWriter.WriteRaw($"R{"9dd6b05aafb6452d"}");
		xmlTextWriter.WriteRaw("\"");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteRaw("Type=\"");
		// Walks the same keys as WriteNavigation, in the dictionary's enumeration order.
		if (navigationTargets != null && navigationTargets.Count > 0)
		{
			foreach (string key in navigationTargets.Keys)
			{
				string[] keyParts = key.Split(new char[1] { ';' });
				int.Parse(keyParts[0]);
				xmlTextWriter.WriteStartElement("Relationship");
				xmlTextWriter.WriteStartElement("Relationship");
				xmlTextWriter.WriteAttributeString("Id", targetFile + "" + keyParts[1]);
				xmlTextWriter.WriteValue(navigationTargets[key]);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
			}
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Flush();
		archive.AddEntry("docProps/_rels/.rels", memoryStream, true, System.IO.FileAttributes.Archive);
	}

	/// <summary>
	/// Writes one navigation point and leaves its outer "b" element open; the caller closes it when
	/// the depth changes. For example, key "2;abc" with target "Intro" gives
	/// i="2_Targetabc#MPBid_", the current order number, the text Intro, and a "c" element whose i
	/// is targetFile + "IDabc".
	/// </summary>
	private void WriteNavPoint(string key, string target, System.Xml.XmlWriter writer)
	{
		string text = key;
		char[] separator = new char[1] { ';' };
		string[] keyParts = text.Split(separator);
		string navId = string.Empty;
		// Only a point with a target puts the anchor into its id; a placeholder keeps just the
		// level.
		if (!string.IsNullOrEmpty(target))
		{
			navId = string.Format("{0}_Target{1}#MPBid_", keyParts[0], keyParts[1]);
		}
		else
		{
			navId = string.Format("{0}_Target{1}#MPBid_", keyParts[0], "");
		}
		writer.WriteStartElement("b");
		writer.WriteAttributeString("i", navId);
		int order = playOrder++;
		writer.WriteAttributeString("id", order.ToString());
		writer.WriteStartElement("a");
		writer.WriteStartElement("c");
		// A placeholder's text is replaced by a fixed string, which WriteValue escapes as text.
		// The counter is stepped back so the placeholder does not advance it.
		if (string.IsNullOrEmpty(target))
		{
			target = "</c></mpbid>";
			playOrder--;
		}
		writer.WriteValue(target);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement("c");
		writer.WriteAttributeString("i", targetFile + "ID" + keyParts[1]);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes word/document.main.xml. It lists the main part, the optional cover image, the
	/// rendered target file, a media entry and every entry in parts, and it stores the author in
	/// its field for WriteNavigation. Both title and targetFile must already be set by
	/// WriteContent.
	/// </summary>
	private void WritePackageDocument()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteAttributeString("Id", string.Format("R{0}", "1830fabf50c846fc"));
		xmlTextWriter.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties");
		xmlTextWriter.WriteAttributeString("xmlns", "rel", null, "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
		xmlTextWriter.WriteAttributeString("xmlns", "img", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
		xmlTextWriter.WriteStartElement(string.Format("{0}{1}", "", "core"));
		xmlTextWriter.WriteValue(title);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(string.Format("{0}{1}", "", "Relationship"));
		string text;
		// Uses a fixed fallback name when the document has no author.
		if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.Author))
		{
			text = document.BuiltinDocumentProperties.Author;
		}
		else
		{
			text = "Spire";
		}
		author = text;
		xmlTextWriter.WriteValue(author);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(string.Format("{0}{1}", "", "Override"));
		xmlTextWriter.WriteAttributeString("Id", string.Format("R{0}", "4250bb70841c45b9"));
		xmlTextWriter.WriteValue(uniqueId);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(string.Format("{0}{1}", "", "Default"));
		// The format string uses only argument {1}, so the namespace ends in "coreProperties" and
		// the "metadata/" argument is ignored.
		xmlTextWriter.WriteAttributeString("xmlns", "rel", null, string.Format("http://schemas.openxmlformats.org/package/" + "2006" + "/relationships/{1}", "metadata/", "coreProperties"));
		xmlTextWriter.WriteValue("2006");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Default");
		xmlTextWriter.WriteStartElement("Override");
		xmlTextWriter.WriteAttributeString("Extension", "xml");
		xmlTextWriter.WriteAttributeString("PartName", RemoveContentPrefix("word/document.main.xml"));
		xmlTextWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
		xmlTextWriter.WriteEndElement();
		// Each cover-picture block below appears only when SetCoverPicture was given a picture,
		// matching the image.jpeg part that WriteContent adds.
		if (CoverPicture() != null)
		{
			xmlTextWriter.WriteStartElement("Override");
			xmlTextWriter.WriteAttributeString("Extension", RemoveContentPrefix("image.jpeg").Replace('/', '_'));
			xmlTextWriter.WriteAttributeString("PartName", RemoveContentPrefix("image.jpeg"));
			xmlTextWriter.WriteAttributeString("ContentType", "image/jpeg");
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteStartElement("Override");
		// Spaces in the target name become underscores here; PartName keeps the name as it is.
		xmlTextWriter.WriteAttributeString("Extension", System.IO.Path.GetFileNameWithoutExtension(targetFile).Replace(' ', '_'));
		xmlTextWriter.WriteAttributeString("PartName", targetFile);
		xmlTextWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Override");
		xmlTextWriter.WriteAttributeString("Extension", "bin");
		xmlTextWriter.WriteAttributeString("PartName", "/word/media/");
		xmlTextWriter.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.oleObject");
		xmlTextWriter.WriteEndElement();
		WriteManifestItems(xmlTextWriter);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Default");
		xmlTextWriter.WriteAttributeString(System.IO.Path.GetFileNameWithoutExtension("jpeg"), "image/jpeg");
		if (CoverPicture() != null)
		{
			xmlTextWriter.WriteStartElement("Override");
			xmlTextWriter.WriteAttributeString("PartName", RemoveContentPrefix("image.jpeg").Replace('/', '_'));
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteStartElement("Override");
		xmlTextWriter.WriteAttributeString("PartName", System.IO.Path.GetFileNameWithoutExtension(targetFile).Replace(' ', '_'));
		xmlTextWriter.WriteEndElement();
		// Lists only keys with an ".html" extension. With the names built in WriteContent and
		// EmbedFonts, these are the stylesheet entry and the font entries.
		foreach (string key in parts.Keys)
		{
			if (System.IO.Path.GetExtension(key) == ".html")
			{
				xmlTextWriter.WriteStartElement("Override");
				xmlTextWriter.WriteAttributeString("PartName", System.IO.Path.GetFileNameWithoutExtension(key));
				xmlTextWriter.WriteEndElement();
			}
		}
		xmlTextWriter.WriteEndElement();
		if (CoverPicture() != null)
		{
			xmlTextWriter.WriteStartElement("Default");
			xmlTextWriter.WriteStartElement("Override");
			xmlTextWriter.WriteAttributeString("PartName", RemoveContentPrefix("image.jpeg"));
			xmlTextWriter.WriteAttributeString("ContentType", "image/jpeg");
			xmlTextWriter.WriteAttributeString("Extension", "jpeg");
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Flush();
		archive.AddEntry("word/document.main.xml", memoryStream, true, System.IO.FileAttributes.Archive);
	}

	/// <summary>
	/// Strips a leading "word/" so names are relative to that folder. For example, "word/.html"
	/// becomes ".html", and "image.jpeg" is returned unchanged.
	/// </summary>
	private string RemoveContentPrefix(string path)
	{
		if (path.StartsWith("word/"))
		{
			return path.Substring("word/".Length);
		}
		return path;
	}

	/// <summary>
	/// Writes one Default element per part: '/' is turned into '_' for Extension, '\' into '/' for
	/// PartName, and the content type comes from the file extension. Writes nothing when there are
	/// no parts.
	/// </summary>
	private void WriteManifestItems(System.Xml.XmlTextWriter writer)
	{
		if (parts == null || parts.Count <= 0)
		{
			return;
		}
		foreach (string key in parts.Keys)
		{
			string partName = RemoveContentPrefix(key);
			writer.WriteStartElement("Default");
			writer.WriteAttributeString("Extension", partName.Replace('/', '_'));
			writer.WriteAttributeString("PartName", partName.Replace('\\', '/'));
			writer.WriteAttributeString("ContentType", GetMediaType(System.IO.Path.GetExtension(key)));
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The match is case-sensitive, and unknown extensions get an empty string. For example, ".JPG"
	/// and ".html" both yield "".
	/// </summary>
	private string GetMediaType(string extension)
	{
		string mediaType = string.Empty;
		switch (extension)
		{
		case ".css":
			mediaType = "text/css";
			break;
		case ".jpg":
		case ".jpeg":
			mediaType = "image/jpeg";
			break;
		case ".png":
			mediaType = "image/png";
			break;
		case ".ttf":
			mediaType = "application/x-font-ttf";
			break;
		}
		return mediaType;
	}

	/// <summary>
	/// Renders the document into memory and adds it to the archive as "word/" + targetFile. It also
	/// collects the stylesheet, the aabg entries, the cover image and any embedded fonts into
	/// parts, adds them all to the archive, and keeps the writer's navigation targets.
	/// </summary>
	private void WriteContent()
	{
		DocumentXmlWriter htmlWriter = new DocumentXmlWriter();
		htmlWriter.aaat(true);
		htmlWriter.aaba(true);
		htmlWriter.aabc(true);
		htmlWriter.aabe(true);
		// Forces an external stylesheet named ".html" and text input form fields written as text,
		// changing the caller's document options.
		document.HtmlExportOptions.CssStyleSheetType = WelriTec.CssStyleSheetType.External;
		document.HtmlExportOptions.CssStyleSheetFileName = ".html";
		document.HtmlExportOptions.IsTextInputFormFieldAsText = true;
		// Fonts are embedded before aabe renders, so FontFiles is already set on the options. A
		// SecurityException from the native font calls is rethrown as NotSupportedException.
		if (document.HtmlExportOptions.EPubExportFont)
		{
			try
			{
				EmbedFonts();
			}
			catch (System.Security.SecurityException)
			{
				throw new System.NotSupportedException("Fonts cannot be embedded without the required permissions.");
			}
		}
		// Sets title and the base file name. For example, an empty result becomes "rtf", which
		// gives "rtf.rtf" here.
		NormalizeTargetFile();
		targetFile += ".rtf";
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		htmlWriter.aabe(document, memoryStream, true);
		memoryStream.Flush();
		// Adds the cover relationships entry before the content entry.
		WriteCoverRelationships();
		archive.AddEntry("word/" + targetFile, memoryStream, true, System.IO.FileAttributes.Archive);
		if (htmlWriter.aabf() != null)
		{
			parts.Add("word/" + document.HtmlExportOptions.CssStyleSheetFileName, htmlWriter.aabf());
		}
		if (htmlWriter.aabg() != null && htmlWriter.aabg().Count > 0)
		{
			foreach (string key in htmlWriter.aabg().Keys)
			{
				// Entry names from aabg are placed under a fixed folder prefix.
				parts.Add("powerpoint/slides//" + key, htmlWriter.aabg()[key]);
			}
		}
		if (CoverPicture() != null)
		{
			System.IO.MemoryStream coverStream = new System.IO.MemoryStream();
			coverStream.Write(CoverPicture().ImageBytes, 0, CoverPicture().ImageBytes.Length);
			parts.Add("image.jpeg", coverStream);
		}
		// Runs after every Add above, so stylesheet, image, font and cover parts all reach the
		// archive.
		foreach (string key in parts.Keys)
		{
			archive.AddEntry(key, parts[key], true, System.IO.FileAttributes.Archive);
		}
		if (htmlWriter.aabh() != null && htmlWriter.aabh().Count > 0)
		{
			navigationTargets = htmlWriter.aabh();
		}
	}

	/// <summary>
	/// Adds a root relationships entry that points at the cover thumbnail; does nothing without a
	/// cover picture.
	/// </summary>
	private void WriteCoverRelationships()
	{
		if (CoverPicture() == null)
		{
			return;
		}
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteDocType("Relationships", null, "rel.dtd", null);
		xmlTextWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteRaw("Id=\"");
		xmlTextWriter.WriteRaw($"R{"18e1188fb781456e"}");
		xmlTextWriter.WriteRaw("\"");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteStartElement("Relationship");
		xmlTextWriter.WriteRaw($"http://schemas.openxmlformats.org/package/{"2006"}/relationships/{"thumbnail.jpeg"}");
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Flush();
		archive.AddEntry("_rels/.rels", memoryStream, true, System.IO.FileAttributes.Archive);
	}

	/// <summary>
	/// Copies the font file of each used font into parts and lists the embedded files in
	/// HtmlExportOptions.FontFiles.
	/// </summary>
	private void EmbedFonts()
	{
		System.Collections.Generic.List<System.Drawing.Font> usedFontNames = document.UsedFontNames;
		// A sorted dictionary, so FontFiles ends up ordered by file name.
		System.Collections.Generic.SortedDictionary<string, string> fontFiles = new System.Collections.Generic.SortedDictionary<string, string>();
		foreach (System.Drawing.Font font in usedFontNames)
		{
			if (font.Name == ".html")
			{
				continue;
			}
			bool bold = font.Bold;
			bool italic = font.Italic;
			// Both suffixes are empty, so bold and italic variants of one family get the same file
			// name, and only the first one met is embedded.
			string boldSuffix = (bold ? "" : "");
			string suffix = boldSuffix + (italic ? "" : "");
			string fileName = font.Name.ToLower().Replace(".html", string.Empty) + suffix + ".html";
			// Skips any font whose file is already in parts.
			if (parts.ContainsKey(fileName))
			{
				continue;
			}
			System.IntPtr hdc = GdiNative.CreateDC(".html", null, null, System.IntPtr.Zero);
			System.IntPtr hfont = font.ToHfont();
			System.IntPtr hgdiobj = GdiNative.SelectObject(hdc, hfont);
			// GetFontData with table 0 reads the whole font file. A first call with a null buffer
			// returns the size, and a second call fills a buffer of that size.
			uint fontData = GdiNative.GetFontData(hdc, 0u, 0u, null, 0u);
			byte[] fontBytes = new byte[fontData];
			fontData = GdiNative.GetFontData(hdc, 0u, 0u, fontBytes, fontData);
			// Puts the previous object back into the device context before the font handle and the
			// context are deleted.
			GdiNative.SelectObject(hdc, hgdiobj);
			GdiNative.DeleteObject(hfont);
			GdiNative.DeleteDC(hdc);
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(fontBytes, 0, fontBytes.Length, false);
			parts.Add(fileName, memoryStream);
			string italicStyle = (italic ? "" : "");
			string style = italicStyle + (bold ? "" : "");
			string prefix = ".html";
			fontFiles.Add(fileName, prefix + font.Name + ".html" + style + ".html" + fileName + ".html");
		}
		// FontFiles is left untouched when no font was embedded.
		if (fontFiles.Count > 0)
		{
			document.HtmlExportOptions.FontFiles = new string[fontFiles.Count];
			fontFiles.Values.CopyTo(document.HtmlExportOptions.FontFiles, 0);
		}
	}

	/// <summary>
	/// Sets title from the document, or a fixed fallback, and derives a file-safe targetFile from
	/// the caller's name or the title.
	/// </summary>
	private void NormalizeTargetFile()
	{
		string text = string.Empty;
		string documentTitle;
		if (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.Title))
		{
			documentTitle = document.BuiltinDocumentProperties.Title;
		}
		else
		{
			documentTitle = "Spire";
		}
		title = documentTitle;
		string target;
		if (!string.IsNullOrEmpty(targetFile))
		{
			target = targetFile;
		}
		else
		{
			target = title;
		}
		targetFile = target;
		// A name of exactly "rtf" is kept without cleaning.
		if (targetFile == "rtf")
		{
			return;
		}
		// The ASCII round trip turns each non-ASCII character into '?'. The ones at either end are
		// then trimmed, and the filter below drops the rest.
		System.Text.Encoding encoding = System.Text.Encoding.ASCII;
		byte[] bytes = encoding.GetBytes(targetFile);
		targetFile = encoding.GetString(bytes);
		char[] trimChars = new char[2] { '?', ' ' };
		text = targetFile.Trim(trimChars);
		// Removes every "rtf" substring, case-sensitively. For example, "artful" becomes "aul"; a
		// name that becomes empty falls back to "rtf".
		text = text.Replace("rtf", string.Empty);
		if (text == string.Empty)
		{
			targetFile = "rtf";
			return;
		}
		targetFile = text;
		text = string.Empty;
		// Keeps only letters, digits, whitespace, '-', '_' and '&'. For example, "Über
		// Bericht.rtf" becomes "ber Bericht", and WriteContent then adds ".rtf".
		char[] characters = targetFile.ToCharArray();
		for (int i = 0; i < characters.Length; i++)
		{
			char c = characters[i];
			if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '-' || c == '_' || c == '&')
			{
				text = string.Concat(text, c);
			}
		}
		targetFile = text;
	}

	/// <summary>
	/// Adds the first archive entry: unnamed and stored without compression, holding the literal
	/// bytes in the system default encoding. BuildPackage calls it before any other entry is added.
	/// </summary>
	private void WriteMimeType()
	{
		ZipEntry entry = new ZipEntry(archive, "", null, true, System.IO.FileAttributes.Normal);
		entry.CompressionMethod(Spire.Compression.Zip.CompressionMethod.Stored);
		archive.AppendEntry(entry);
		archive.SetEntryBytes("", System.Text.Encoding.Default.GetBytes("RTFDOC"));
	}
}
