internal partial class XpsToZalviTraer
{
	/// <summary>
	/// Assigned in the constructor and not read anywhere in this class.
	/// </summary>
	private LanvoDex.Graphics.PdfUnitConvertor unitConvertor;

	/// <summary>
	/// Passed unchanged to every XpsPageRenderer that ConvertStream creates.
	/// </summary>
	private bool rendererOption;

	/// <summary>
	/// Defaults the renderer option to false.
	/// </summary>
	public XpsToZalviTraer()
		: this(false)
	{
	}

	public XpsToZalviTraer(bool option)
	{
		unitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
		rendererOption = option;
	}

	/// <summary>
	/// Returns the value of the element's first child node and leaves the reader on the node after
	/// the element's end tag, so callers must not advance it again. An empty element or an element
	/// with no content gives an empty string.
	/// </summary>
	private string ReadElementText(System.Xml.XmlReader reader)
	{
		string result = default(string);
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
		{
			result = string.Empty;
		}
		else
		{
			// Only the first child's value is kept. If that child is itself an element, its Value
			// is empty and the following Skip passes over its whole subtree.
			result = reader.Value;
			reader.Skip();
		}
		// Moves past the closing tag of the element.
		reader.Skip();
		return result;
	}

	/// <summary>
	/// Copies metadata elements onto the PDF document information. Known names set fields such as
	/// Author or CreationDate, and unknown names become custom entries under their own name. Any
	/// exception is swallowed, so bad XML leaves whatever was already copied.
	/// </summary>
	private void ReadCoreProperties(System.IO.Stream stream, LanvoDex.PdfDocumentBase document)
	{
		if (stream == null)
		{
			return;
		}
		try
		{
			System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stream);
			if (xmlReader == null)
			{
				return;
			}
			while (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
			{
				xmlReader.Read();
			}
			if (xmlReader.LocalName != "")
			{
				throw new System.Xml.XmlException(string.Concat("", xmlReader.LocalName));
			}
			if (xmlReader.IsEmptyElement)
			{
				return;
			}
			LanvoDex.PdfDocumentInformation documentInformation = document.DocumentInformation;
			xmlReader.Read();
			while (xmlReader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					string localName = xmlReader.LocalName;
					// The name-to-case table is built once and kept in a shared static field for
					// all later calls.
					if (LookupTables.StringIndexTableAuqq == null)
					{
						System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(11);
						{
							dictionary.Add("", 0);
							dictionary.Add("", 1);
							dictionary.Add("", 2);
							dictionary.Add("", 3);
							dictionary.Add("", 4);
							dictionary.Add("", 5);
							dictionary.Add("", 6);
							dictionary.Add("", 7);
							dictionary.Add("", 8);
							dictionary.Add("", 9);
							dictionary.Add("", 10);
							LookupTables.StringIndexTableAuqq = dictionary;
						}
					}
					if (!LookupTables.StringIndexTableAuqq.TryGetValue(localName, out int value))
					{
						// The continue skips no read, because ReadElementText has already moved
						// the reader past this element.
						documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementText(xmlReader));
						continue;
					}
					switch (value)
					{
					case 0:
						documentInformation.SetCustomerDefined("", ReadElementText(xmlReader));
						break;
					case 1:
						documentInformation.CreationDate = ParseDate(ReadElementText(xmlReader));
						break;
					case 2:
						documentInformation.Author = ReadElementText(xmlReader);
						break;
					case 3:
						documentInformation.SetCustomerDefined("", ReadElementText(xmlReader));
						break;
					case 4:
						documentInformation.Keywords = ReadElementText(xmlReader);
						break;
					case 5:
						documentInformation.SetCustomerDefined("", ReadElementText(xmlReader));
						break;
					case 6:
						documentInformation.SetCustomerDefined("", ReadElementText(xmlReader));
						break;
					case 7:
						documentInformation.ModificationDate = ParseDate(ReadElementText(xmlReader));
						break;
					case 8:
						documentInformation.Subject = ReadElementText(xmlReader);
						break;
					case 9:
						documentInformation.Title = ReadElementText(xmlReader);
						break;
					case 10:
						documentInformation.SetCustomerDefined("", ReadElementText(xmlReader));
						break;
					default:
						documentInformation.SetCustomerDefined(xmlReader.LocalName, ReadElementText(xmlReader));
						break;
					}
				}
				else
				{
					// Comments, whitespace and other non-element nodes between properties are
					// skipped.
					xmlReader.Skip();
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// When the text does not match the format, TryParseExact leaves the result as
	/// DateTime.MinValue. AdjustToUniversal returns a parsed value as UTC.
	/// </summary>
	private System.DateTime ParseDate(string text)
	{
		System.DateTime result = System.DateTime.MinValue;
		System.DateTime.TryParseExact(text, "", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AdjustToUniversal, out result);
		return result;
	}

	/// <summary>
	/// Rebuilds the outline as a bookmark tree. The dictionary maps each outline level to the
	/// latest bookmark at that level. An entry becomes a child of the latest bookmark one level up,
	/// or a top-level bookmark if there is none. For example, levels 1, 2, 2, 1 give a top bookmark
	/// with two children, then a second top bookmark that replaces level 1 for later entries.
	/// </summary>
	private void AddBookmarks(XpsDocumentReader reader, LanvoDex.PdfDocumentBase document)
	{
		if (reader.Structure() == null || reader.Structure().DocumentStructureOutline == null || reader.Structure().DocumentStructureOutline.DocumentOutline == null || reader.Structure().DocumentStructureOutline.DocumentOutline.OutlineEntry == null)
		{
			return;
		}
		System.Collections.Generic.Dictionary<int, LanvoDex.Bookmarks.PdfBookmark> dictionary = new System.Collections.Generic.Dictionary<int, LanvoDex.Bookmarks.PdfBookmark>();
		LanvoDex.Bookmarks.PdfBookmark bookmark = null;
		LanvoDex.Exporting.XPS.Schema.OutlineEntry[] outlineEntry = reader.Structure().DocumentStructureOutline.DocumentOutline.OutlineEntry;
		for (int i = 0; i < outlineEntry.Length; i++)
		{
			LanvoDex.Exporting.XPS.Schema.OutlineEntry entry = outlineEntry[i];
			int outlineLevel = entry.OutlineLevel;
			string text = entry.OutlineTarget;
			// When the target contains the marker string, only the text after its first occurrence
			// is used as the named destination.
			if (text.IndexOf("") >= 0)
			{
				text = text.Substring(text.IndexOf("") + 1);
			}
			string description = entry.Description;
			if (dictionary.ContainsKey(outlineLevel - 1))
			{
				bookmark = dictionary[outlineLevel - 1].Add(description);
				dictionary[outlineLevel] = bookmark;
			}
			else
			{
				bookmark = document.Bookmarks.Add(description);
				dictionary[outlineLevel] = bookmark;
			}
			bookmark.Color = System.Drawing.Color.Black;
			bookmark.Action = new LanvoDex.Actions.PdfGotoNameAction(text);
		}
	}

	internal LanvoDex.PdfDocumentBase OpenFile(string path)
	{
		return OpenFileWithConformance(path, LanvoDex.PdfConformanceLevel.None);
	}

	internal LanvoDex.PdfDocumentBase OpenFileWithConformance(string path, LanvoDex.PdfConformanceLevel conformance)
	{
		return ConvertStream(System.IO.File.OpenRead(path), conformance);
	}

	internal LanvoDex.PdfDocumentBase OpenStream(System.IO.Stream stream)
	{
		return ConvertStream(stream, LanvoDex.PdfConformanceLevel.None);
	}

	/// <summary>
	/// Builds one section per XPS fixed page so each page keeps its own size and orientation. Zero
	/// margins let the content fill the whole page.
	/// </summary>
	internal LanvoDex.PdfDocumentBase ConvertStream(System.IO.Stream stream, LanvoDex.PdfConformanceLevel conformance)
	{
		LanvoDex.PdfNewDocument pdfNewDocument = new LanvoDex.PdfNewDocument(conformance);
		pdfNewDocument.PageSettings.Margins.All = 0f;
		// Counts every page entry, including failed ones, so ProcessFirstPage runs only if the
		// very first entry renders.
		int pageIndex = -1;
		using (XpsDocumentReader reader = new XpsDocumentReader(stream))
		{
			reader.Load();
			AddBookmarks(reader, pdfNewDocument);
			ReadCoreProperties(reader.StructureStream(), pdfNewDocument);
			foreach (FixedPageEntry item in reader.PageEntries())
			{
				pageIndex++;
				LanvoDex.Exporting.XPS.Schema.FixedPage fixedPage;
				try
				{
					fixedPage = (LanvoDex.Exporting.XPS.Schema.FixedPage)reader.DeserializePartByName(item.GetPartName(), item.PartType);
				}
				catch (System.Exception)
				{
					// A page that fails to deserialize still adds a blank page, so later pages
					// keep their positions. A null result adds nothing.
					pdfNewDocument.Sections.Add().Pages.Add();
					continue;
				}
				if (fixedPage == null)
				{
					continue;
				}
				LanvoDex.PdfSection pdfSection = pdfNewDocument.Sections.Add();
				// Invariant culture makes "8.5" parse the same under any locale. An unparsable
				// size throws here and is not caught.
				double width = double.Parse(fixedPage.Width, System.Globalization.CultureInfo.InvariantCulture);
				double height = double.Parse(fixedPage.Height, System.Globalization.CultureInfo.InvariantCulture);
				pdfSection.PageSettings.Size = new System.Drawing.SizeF(ToPoints(width), ToPoints(height));
				if (width > height)
				{
					pdfSection.PageSettings.Orientation = LanvoDex.PdfPageOrientation.Landscape;
				}
				LanvoDex.PdfPageBase pdfPageBase = pdfSection.Pages.Add();
				pdfPageBase.IsConvertFromXps = true;
				using (XpsPageRenderer renderer = new XpsPageRenderer(pdfPageBase, reader, fixedPage, rendererOption))
				{
					using (ResourceScope scope = new ResourceScope(fixedPage, renderer))
					{
						// The resource scope is applied and disposed before the canvas is restored
						// and its content stream is finished.
						scope.Apply();
					}
					if (pageIndex == 0)
					{
						ProcessFirstPage(pdfNewDocument, renderer.GetCanvas());
					}
					// Restore comes before CompleteContent, so the content is only finalized after
					// the saved graphics state is closed.
					renderer.GetCanvas().Restore();
					renderer.GetCanvas().StreamWriter.CompleteContent();
				}
			}
		}
		return pdfNewDocument;
	}

	internal LanvoDex.PdfDocumentBase OpenBytes(byte[] data)
	{
		return ConvertBytes(data, LanvoDex.PdfConformanceLevel.None);
	}

	internal LanvoDex.PdfDocumentBase ConvertBytes(byte[] data, LanvoDex.PdfConformanceLevel conformance)
	{
		return ConvertStream(new System.IO.MemoryStream(data), conformance);
	}

	/// <summary>
	/// Scales by 72/96 in float arithmetic, taking XPS units of 1/96 inch to PDF points. For
	/// example, 816 wide becomes 612 points.
	/// </summary>
	private float ToPoints(double value)
	{
		return (float)value * 72f / 96f;
	}
}
