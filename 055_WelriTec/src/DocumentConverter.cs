internal sealed partial class DocumentConverter
{
	private const string OleLinkMarker = "OLE_LINK";

	private int hashSeed = 1720085641;

	private int bookmarkCounter = 1;

	private int currentIndex;

	private int layoutIndex;

	private string bookmarkPrefix = string.Empty;

	private WelriTec.Documents.Paragraph lastParagraph;

	private BinaryDocumentWriter binaryWriter;

	private ContentWriterBase activeWriter;

	private WelriTec.Document document;

	private WelriTec.Interface.ISection currentSection;

	private WelriTec.Collections.TextBoxItemCollection textBoxes;

	private WelriTec.Collections.TextBoxItemCollection headerTextBoxes;

	private System.Collections.Generic.Dictionary<string, int> bookmarkIds = new System.Collections.Generic.Dictionary<string, int>();

	private System.Collections.Generic.Dictionary<string, StyleEntry> styleEntries = new System.Collections.Generic.Dictionary<string, StyleEntry>();

	private System.Collections.Generic.List<string> bookmarkNames = new System.Collections.Generic.List<string>();

	private System.Collections.Generic.List<string> bookmarkNames2 = new System.Collections.Generic.List<string>();

	private System.Collections.Generic.Stack<WelriTec.Fields.Field> fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();

	private System.Collections.Generic.List<WelriTec.Fields.Comment> comments;

	private System.Collections.Generic.List<WelriTec.Fields.Footnote> footnotes;

	private System.Collections.Generic.List<WelriTec.Fields.Footnote> endnotes;

	/// <summary>
	/// Created lazily by GetEntryMap; like the other lazily built fields it stays null until its
	/// getter is first called.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry> bookmarkEntries;

	private System.Collections.Generic.List<WelriTec.Fields.DocPicture> pictures;

	internal static UnitConverter GetDefaultLayout()
	{
		return UnitConverter.GetDefault();
	}

	private ContentWriterBase GetActiveWriter()
	{
		return activeWriter;
	}

	private void SetActiveWriter(ContentWriterBase writer)
	{
		activeWriter = writer;
	}

	/// <summary>
	/// Returns the innermost open field (the top of the stack), or null when no field is open, so
	/// callers need not check the stack count.
	/// </summary>
	private WelriTec.Fields.Field GetCurrentField()
	{
		if (fieldStack.Count <= 0)
		{
			return null;
		}
		return fieldStack.Peek();
	}

	/// <summary>
	/// Each of these getters creates its list or collection on first use, so later code reads the
	/// field directly and treats null as "nothing to write".
	/// </summary>
	private System.Collections.Generic.List<WelriTec.Fields.DocPicture> GetPictures()
	{
		if (pictures == null)
		{
			pictures = new System.Collections.Generic.List<WelriTec.Fields.DocPicture>();
		}
		return pictures;
	}

	private WelriTec.Documents.Paragraph GetLastParagraph()
	{
		return lastParagraph;
	}

	private System.Collections.Generic.List<WelriTec.Fields.Comment> GetComments()
	{
		if (comments == null)
		{
			comments = new System.Collections.Generic.List<WelriTec.Fields.Comment>();
		}
		return comments;
	}

	private System.Collections.Generic.List<WelriTec.Fields.Footnote> GetFootnotes()
	{
		if (footnotes == null)
		{
			footnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
		}
		return footnotes;
	}

	private System.Collections.Generic.List<WelriTec.Fields.Footnote> GetEndnotes()
	{
		if (endnotes == null)
		{
			endnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
		}
		return endnotes;
	}

	private WelriTec.Collections.TextBoxItemCollection GetHeaderTextBoxes()
	{
		if (headerTextBoxes == null)
		{
			headerTextBoxes = new WelriTec.Collections.TextBoxItemCollection(document);
		}
		return headerTextBoxes;
	}

	private WelriTec.Collections.TextBoxItemCollection GetTextBoxes()
	{
		if (textBoxes == null)
		{
			textBoxes = new WelriTec.Collections.TextBoxItemCollection(document);
		}
		return textBoxes;
	}

	private System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry> GetEntryMap()
	{
		if (bookmarkEntries == null)
		{
			bookmarkEntries = new System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry>();
		}
		return bookmarkEntries;
	}

	/// <summary>
	/// The list registry is a shared instance, so it is cleared here to keep list definitions from
	/// an earlier conversion out of this one.
	/// </summary>
	internal DocumentConverter()
	{
		ListRegistry.GetInstance().GetLists().Clear();
	}

	/// <summary>
	/// Order matters: state and styles are prepared first, the writer is started, every document
	/// part is written, and only then is the package written with the document's protection
	/// password and encryption flag.
	/// </summary>
	public void Export(BinaryDocumentWriter writer, WelriTec.Document doc)
	{
		document = doc;
		Prepare(writer);
		binaryWriter.BeginWriting();
		ProcessDocumentParts();
		binaryWriter.WriteDocumentPackage(document.ProtectionPassword, doc.IsEncrypted);
	}

	private void Prepare(BinaryDocumentWriter writer)
	{
		// Counters and change flags are reset before any output so that a converter reused for a
		// second export starts from a known state.
		ClearState();
		currentIndex = 0;
		SetActiveWriter(writer);
		binaryWriter = writer;
		// The font substitution table is set before WriteStyles runs, so any fonts the styles
		// refer to are looked up through it.
		writer.GetFontTable().SetSubstitutionTable(document.FontSubstitutionTable);
		lastParagraph = document.LastParagraph;
		// Clearing the change flags on the character, paragraph and current-state formats means
		// the first run of content starts with nothing marked as modified.
		binaryWriter.GetCharacterFormat().SetChanged(false);
		binaryWriter.GetParagraphFormat().SetChanged(false);
		binaryWriter.CurrentState.SetChanged(false);
		WriteStyles(writer);
		ExportListPictures();
		// Section-level settings are taken from the first section only; the other sections are
		// handled later, inside ProcessSections.
		SectionFormatWriter.WriteSectionSettings(writer.CurrentState, document.Sections[0]);
	}

	/// <summary>
	/// The main text is written before the footnote, comment, endnote and text box subdocuments,
	/// which are read from the lazily created lists and skipped when those lists are null or empty.
	/// </summary>
	private void ProcessDocumentParts()
	{
		currentIndex = 0;
		WriteBackground();
		WriteEscher();
		ProcessSections();
		ProcessFootnotes();
		ApplyWatermark();
		ProcessComments();
		ProcessEndnotes();
		ProcessTextBoxCollections();
		WriteDocumentProperties();
	}

	private void ProcessSections()
	{
		int i = document.Sections.Count;
		for (int j = 0; j < i; j++)
		{
			WelriTec.Section section = document.Sections[j];
			WriteSection(section);
			// A section with an empty body still gets one paragraph mark with cleared paragraph
			// properties, so no section is written without any text.
			if (section.Body.Items.Count > 0)
			{
				WriteRegion(section.Body.Items, false);
				continue;
			}
			binaryWriter.GetParagraphFormat().GetProperties().Clear();
			binaryWriter.WriteParagraphMark(0);
		}
	}

	private void ApplyWatermark()
	{
		// The first flag becomes true after the first section, so StartHeaderSet is called before
		// every section except the first; the second flag stays true only when every section's
		// headers and footers are empty.
		bool flag = false;
		bool flag2 = true;
		if (document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark)
		{
			if (document.Watermark.Type == WelriTec.Documents.WatermarkType.PictureWatermark)
			{
				WelriTec.PictureWatermark pictureWatermark = document.Watermark as WelriTec.PictureWatermark;
				if (pictureWatermark != null && pictureWatermark.ScalingAuto)
				{
					// For example, a client width of 450 and a picture width of 150 give a scale
					// of 450 / 150 * 100 = 300; a picture that is taller than it is wide is scaled
					// by height instead, so a client height of 650 and a picture height of 200
					// give 325.
					float scale = document.LastSection.PageSetup.ClientWidth / pictureWatermark.WordPicture.Width * 100f;
					if (pictureWatermark.WordPicture.Width < pictureWatermark.WordPicture.Height)
					{
						scale = document.LastSection.PageSetup.ClientHeight / pictureWatermark.WordPicture.Height * 100f;
					}
					pictureWatermark.WordPicture.WidthScale = scale;
					pictureWatermark.WordPicture.HeightScale = scale;
					// Auto scaling is switched off once the scale is stored, so a later export
					// keeps the computed value and does not work it out again.
					pictureWatermark.ScalingAuto = false;
				}
			}
			AddHeaderFooterParagraphs();
		}
		int sectionCount = document.Sections.Count;
		for (int i = 0; i < sectionCount; i++)
		{
			if (!document.Sections[i].HeadersFooters.IsEmpty)
			{
				flag2 = false;
				break;
			}
		}
		// When all sections have empty headers and footers, the header/footer writer is never
		// fetched, even when a watermark is set.
		if (flag2)
		{
			return;
		}
		HeaderFooterWriter obj = bsl_GetHeaderFooterWriter();
		obj.GetCharacterFormat().SetChanged(false);
		SetActiveWriter(obj);
		obj.GetParagraphFormat().SetChanged(false);
		int num = 0;
		int count = document.Sections.Count;
		while (num < count)
		{
			WelriTec.Section section = document.Sections[num];
			if (flag)
			{
				obj.StartHeaderSet();
			}
			// Each section has six header and footer slots, indexed 0 to 5 and cast directly to
			// HeaderType.
			for (int headerIndex = 0; headerIndex < 6; headerIndex++)
			{
				WelriTec.Collections.BodyRegionCollection bodyRegionCollection = (WelriTec.Collections.BodyRegionCollection)(object)section.HeadersFooters[headerIndex].ChildObjects;
				// The watermark is placed only in slots whose WriteWatermark is set, and
				// InsertHeaderPlaceholder itself ignores the footer slots.
				if (document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark && section.HeadersFooters[headerIndex].WriteWatermark)
				{
					InsertHeaderPlaceholder(bodyRegionCollection, (WelriTec.Core.HeaderType)headerIndex);
				}
				WriteHeaderRegion(obj, bodyRegionCollection, (WelriTec.Core.HeaderType)headerIndex);
			}
			flag = true;
			num++;
		}
		if (obj != null)
		{
			obj.Flush();
		}
	}

	private HeaderFooterWriter bsl_GetHeaderFooterWriter()
	{
		return binaryWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.HeaderFooter) as HeaderFooterWriter;
	}

	private void InsertHeaderPlaceholder(WelriTec.Collections.BodyRegionCollection regions, WelriTec.Core.HeaderType headerType)
	{
		// Only the even, odd and first-page headers take the watermark; every other header type
		// returns here unchanged.
		if (headerType != WelriTec.Core.HeaderType.EvenHeader && headerType != WelriTec.Core.HeaderType.OddHeader && headerType != WelriTec.Core.HeaderType.FirstPageHeader)
		{
			return;
		}
		WelriTec.Documents.Paragraph paragraph = null;
		// The first item of the region collection is read, so the collection must hold at least
		// one item; anything that is not a paragraph is treated as a table.
		if (regions[0] is WelriTec.Documents.Paragraph)
		{
			paragraph = regions[0] as WelriTec.Documents.Paragraph;
		}
		else
		{
			WelriTec.Table table = regions[0] as WelriTec.Table;
			paragraph = GetTableParagraph(table);
			// If the table has no rows, a new paragraph is created and inserted at the top of this
			// header so the watermark has a paragraph to live in.
			if (paragraph == null)
			{
				WelriTec.Section section = regions.Owner.OwnerBase as WelriTec.Section;
				paragraph = new WelriTec.Documents.Paragraph(section.Document);
				section.HeadersFooters[(int)headerType].Items.Insert(0, paragraph);
			}
		}
		// The watermark goes at position 0, ahead of any existing content in the paragraph.
		paragraph.Items.Insert(0, document.Watermark);
	}

	/// <summary>
	/// Scans the rows and cells in order and returns the first paragraph it finds; failing that, it
	/// adds a paragraph to the first cell of the first row, and it returns null only when the table
	/// has no rows.
	/// </summary>
	private WelriTec.Documents.Paragraph GetTableParagraph(WelriTec.Table table)
	{
		foreach (WelriTec.TableRow tableRow in table.Rows)
		{
			foreach (WelriTec.TableCell cell in tableRow.Cells)
			{
				foreach (WelriTec.BodyRegion item in cell.Items)
				{
					if (item is WelriTec.Documents.Paragraph)
					{
						return item as WelriTec.Documents.Paragraph;
					}
				}
			}
		}
		if (table.Rows.Count > 0)
		{
			return table.Rows[0].Cells[0].AddParagraph();
		}
		return null;
	}

	private void ProcessTextBoxes(WelriTec.Collections.TextBoxItemCollection collection, WelriTec.Core.WordSubdocument subdocument)
	{
		// A null or empty collection returns before any subdocument writer is fetched, so nothing
		// is written for that subdocument.
		if (collection == null || collection.Count <= 0)
		{
			return;
		}
		BodyWriter writer = binaryWriter.GetSubdocumentWriter(subdocument);
		writer.GetBodyCharacterFormat().SetChanged(false);
		writer.GetBodyParagraphFormat().SetChanged(false);
		SetActiveWriter(writer);
		int num = collection.Count;
		int i = 0;
		while (i < num)
		{
			// Each item is cast to TextBox and passed to FillTextBox, which reads its Body and
			// Spid without a null check.
			FillTextBox(writer, collection[i] as WelriTec.Fields.TextBox);
			int num2 = i + 1;
			i = num2;
		}
		writer.Flush();
	}

	private void FillTextBox(BodyWriter writer, WelriTec.Fields.TextBox textBox)
	{
		int count = textBox.Body.ChildObjects.Count;
		// An empty text box body first gets a paragraph with appended text, so WriteRegion always
		// has at least one paragraph to write.
		if (count == 0)
		{
			textBox.Body.AddParagraph().AppendText(WelriTec.BookmarkStart.b("", 10));
		}
		WriteRegion((WelriTec.Collections.BodyRegionCollection)(object)textBox.Body.ChildObjects, false);
		// The end marker with the shape id is written through ShapeReferenceWriter when the writer
		// is one; any other writer is cast to ShapeWriter.
		if (writer is ShapeReferenceWriter)
		{
			((ShapeReferenceWriter)(object)writer).WriteTextBoxEnd(textBox.Spid);
			return;
		}
		((ShapeWriter)(object)writer).WriteTextBoxEnd(textBox.Spid);
	}

	/// <summary>
	/// Footnotes, comments and endnotes follow the same pattern: fetch the subdocument writer,
	/// clear its change flags, make it the active writer, write each body in list order, then flush
	/// once.
	/// </summary>
	private void ProcessFootnotes()
	{
		if (footnotes == null || footnotes.Count <= 0)
		{
			return;
		}
		int count = footnotes.Count;
		BodyWriter writer = binaryWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Footnote);
		writer.GetBodyCharacterFormat().SetChanged(false);
		writer.GetBodyParagraphFormat().SetChanged(false);
		SetActiveWriter(writer);
		for (int i = 0; i < count; i++)
		{
			WelriTec.Fields.Footnote footnote = footnotes[i];
			WriteBody(writer, footnote.TextBody);
		}
		writer.Flush();
	}

	private void ProcessComments()
	{
		if (comments == null || comments.Count <= 0)
		{
			return;
		}
		int count = comments.Count;
		BodyWriter writer = binaryWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Annotation);
		writer.GetBodyCharacterFormat().SetChanged(false);
		writer.GetBodyParagraphFormat().SetChanged(false);
		SetActiveWriter(writer);
		for (int i = 0; i < count; i++)
		{
			WelriTec.Fields.Comment comment = comments[i];
			WriteBody(writer, comment.Body);
		}
		writer.Flush();
	}

	private void ProcessEndnotes()
	{
		if (endnotes != null && endnotes.Count > 0)
		{
			int count = endnotes.Count;
			BodyWriter writer = binaryWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Endnote);
			writer.GetBodyCharacterFormat().SetChanged(false);
			writer.GetBodyParagraphFormat().SetChanged(false);
			SetActiveWriter(writer);
			for (int i = 0; i < count; i++)
			{
				WelriTec.Fields.Footnote footnote = endnotes[i];
				WriteBody(writer, footnote.TextBody);
			}
			writer.Flush();
		}
	}

	/// <summary>
	/// Body text boxes are written before header text boxes, each to its own subdocument.
	/// </summary>
	private void ProcessTextBoxCollections()
	{
		ProcessTextBoxes(textBoxes, WelriTec.Core.WordSubdocument.TextBox);
		ProcessTextBoxes(headerTextBoxes, WelriTec.Core.WordSubdocument.HeaderTextBox);
	}
}
