/*
 * Writes a Document to a ChunkWriter. Export stores the document, prepares the writer through
 * Initialize, and then runs ExportContent, which writes the background, sections, footnotes,
 * header/footer stories, comments, endnotes, text boxes and properties in that order. Lazily
 * created lists and tables gather comments, notes, pictures, OLE objects and text boxes while the
 * content is walked. ExportWatermark sizes an auto-scaled picture watermark to the page. It then
 * writes six header/footer stories per section, temporarily inserting the watermark and sometimes
 * a placeholder paragraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using HeaderType = WelriTec.Core.HeaderType;
using WordSubdocument = WelriTec.Core.WordSubdocument;

sealed internal partial class DocumentExporter
{
	private const string OleLinkName = "OLE_LINK";
	private int sectionCount;
	private int outputFlags;
	private Paragraph lastParagraph;
	private ChunkWriter chunkWriter;
	/// <summary>
	/// The writer that content is currently sent to; ExportWatermark switches it to the
	/// header/footer writer through SetCurrentNode.
	/// </summary>
	private ContentWriter currentContext;
	private Document document;
	private ISection currentSection;
	private TextBoxItemCollection textBoxes;
	private TextBoxItemCollection groupTextBoxes;
	private List<Comment> comments;
	private List<Footnote> footnotes;
	private List<Footnote> endnotes;
	private Dictionary<int, DictionaryEntry> commentRanges;
	private List<DocPicture> pictures;
	private List<DocOleObject> oleObjects;

	private int hashSeed = 1720085641;
	private int bookmarkSequence = 1;
	private string currtName = string.Empty;
	Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();
	Dictionary<string, Element2> bookmarks = new Dictionary<string, Element2>();
	List<string> fieldNames = new List<string>();
	List<string> bookmarkNames = new List<string>();
	Stack<Field> fieldStack = new Stack<Field>();

	internal static UnitConverter DefaultOptions
	{
		get
		{
			return UnitConverter.ᜁ();
		}
	}

	private ContentWriter CurrentNode
	{
		get
		{
			return currentContext;
		}
	}

	private void SetCurrentNode(ContentWriter value)
	{
		currentContext = value;
	}

	/// <summary>
	/// Returns the innermost open field, or null when no field is open, so callers need not check
	/// the stack count.
	/// </summary>
	private Field PeekField
	{
		get
		{
			if (fieldStack.Count > 0)
				return fieldStack.Peek();
			return null;
		}
	}

	/// <summary>
	/// This and the other collection properties below allocate on first read, so callers never get
	/// null even when nothing of that kind was exported.
	/// </summary>
	private List<DocPicture> Pictures
	{
		get
		{
			if (pictures == null)
				pictures = new List<DocPicture>();
			return pictures;
		}
	}

	private List<DocOleObject> OleObjects
	{
		get
		{
			if (oleObjects == null)
				oleObjects = new List<DocOleObject>();
			return oleObjects;
		}
	}

	private Paragraph LastParagraph
	{
		get
		{
			return lastParagraph;
		}
	}

	private List<Comment> Comments
	{
		get
		{
			if (comments == null)
				comments = new List<Comment>();
			return comments;
		}
	}

	private List<Footnote> Footnotes
	{
		get
		{
			if (footnotes == null)
				footnotes = new List<Footnote>();
			return footnotes;
		}
	}

	private List<Footnote> Endnotes
	{
		get
		{
			if (endnotes == null)
				endnotes = new List<Footnote>();
			return endnotes;
		}
	}

	/// <summary>
	/// TextBoxes is backed by the groupTextBoxes field and ShapeTextBoxes by textBoxes; both are
	/// built against the current document field, so they should first be read after Export has set
	/// it.
	/// </summary>
	private TextBoxItemCollection TextBoxes
	{
		get
		{
			if (groupTextBoxes == null)
				groupTextBoxes = new TextBoxItemCollection(document);
			return groupTextBoxes;
		}
	}

	private TextBoxItemCollection ShapeTextBoxes
	{
		get
		{
			if (textBoxes == null)
				textBoxes = new TextBoxItemCollection(document);
			return textBoxes;
		}
	}

	private Dictionary<int, DictionaryEntry> EntriesById
	{
		get
		{
			if (commentRanges == null)
				commentRanges = new Dictionary<int, DictionaryEntry>();
			return commentRanges;
		}
	}

	internal DocumentExporter()
	{
		// StringTable.Instance is shared, so constructing an exporter empties its primary strings
		// for every user of that instance.
		StringTable.Instance.PrimaryStrings.Clear();
	}

	/// <summary>
	/// The document must be assigned before Initialize, because Initialize and everything after it
	/// read from this field.
	/// </summary>
	public void Export(ChunkWriter writer, Document doc)
	{
		document = doc;
		this.Initialize(writer);
		chunkWriter.__n9ba8e90e2376b82eff7294a5();
		this.ExportContent();
		chunkWriter.ᜀ(document.bgt, doc.IsEncrypted);
	}

	/// <summary>
	/// Resets list state, makes the writer both the current node and the chunk writer, and caches
	/// the last paragraph. It reads Sections[0], so the document needs at least one section.
	/// </summary>
	private void Initialize(ChunkWriter writer)
	{
		this.ResetListState();
		sectionCount = 0;
		this.SetCurrentNode(writer);
		chunkWriter = writer;
		writer.Styles.ᜀ(document.FontSubstitutionTable);
		writer.Document.ᜃ().ᜀ(document.AuthorsTable);
		lastParagraph = document.LastParagraph;

		chunkWriter.FrontBuffer.ᜉ(false);
		chunkWriter.ParagraphStyles.ᜋ(false);
		chunkWriter.ᜊ().ᜉ(false);

		this.ᜀ((NestedWriterElement)writer);
		this.WriteListStyles();

		SectionSprmConverter.WriteSectionProperties(writer.ᜊ(), document.Sections[0]);
	}

	private void ExportContent()
	{
		// Reset again so counting during export starts from zero even if Initialize changed it.
		sectionCount = 0;
		this.WriteBackground();
		this.ApplyEscherObjects();
		this.ExportSections();
		this.WriteFootnotes();
		this.ExportWatermark();
		this.WriteComments();
		this.WriteEndnotes();
		this.WriteAllTextBoxes();
		this.WriteDocumentProperties();
	}

	private void ExportSections()
	{
		Section section = null;
		int count = document.Sections.Count;
		for (int i = 0; i < count; i++)
		{
			section = document.Sections[i];
			this.WriteSection((ISection)section);
			// A section with an empty body takes a separate writer path ending in MoveTo(0)
			// instead of writing body regions.
			if (section.Body.Items.Count > 0)
				this.WriteBodyRegions(section.Body.Items, false);
			else
			{
				chunkWriter.ParagraphStyles.iat().ᜃ();
				chunkWriter.MoveTo(0);
			}
		}
	}

	private void ExportWatermark()
	{
		float scale;
		bool isNotFirstSection = false;
		bool noHeadersFooters = true;

		if (document.Watermark.Type != WatermarkType.NoWatermark)
		{
			// Auto scaling fits the picture's longer side to the last section's client area. For
			// example, a 400 by 800 picture on a 600 high client area gives 600 / 800 * 100 = 75
			// for both scales, which keeps the aspect ratio. ScalingAuto is then cleared so a
			// later export does not rescale it.
			if (document.Watermark.Type == WatermarkType.PictureWatermark && document.Watermark is PictureWatermark && (document.Watermark as PictureWatermark).ScalingAuto)
			{
				//If it's PictureWatermark, resize it
				if ((document.Watermark as PictureWatermark).WordPicture.Width < (document.Watermark as PictureWatermark).WordPicture.Height)
				{
					float height = document.LastSection.PageSetup.ClientHeight;
					scale = (height / (document.Watermark as PictureWatermark).WordPicture.Height) * 100;
				}
				else
				{
					float width = document.LastSection.PageSetup.ClientWidth;
					scale = (width / (document.Watermark as PictureWatermark).WordPicture.Width) * 100;
				}
				(document.Watermark as PictureWatermark).WordPicture.WidthScale = scale;
				(document.Watermark as PictureWatermark).WordPicture.HeightScale = scale;
				(document.Watermark as PictureWatermark).ScalingAuto = false;
			}
			this.EnsureHeaderFooterParagraphs();
		}

		// When every section's headers and footers are empty, nothing is written here, not even
		// the closing separator.
		int count = document.Sections.Count;
		for (int i = 0; i < count; i++)
		{
			if (!document.Sections[i].HeadersFooters.IsEmpty)
			{
				noHeadersFooters = false;
				break;
			}
		}
		if (noHeadersFooters)
			return;

		ChunkWriterBase writer = chunkWriter.ᜀ(WordSubdocument.HeaderFooter) as ChunkWriterBase;
		writer.FrontBuffer.ᜉ(false);
		this.SetCurrentNode(writer);
		writer.ParagraphStyles.ᜋ(false);

		bool hasWatermark = document.Watermark != null && document.Watermark.Type != WatermarkType.NoWatermark;
		int sectionTotal = document.Sections.Count;
		for (int i = 0; i < sectionTotal; i++)
		{
			Section section = document.Sections[i];
			// Advances before every section after the first, including linked ones, so the
			// writer's section positions stay aligned with the document's sections.
			if (isNotFirstSection)
				writer.AdvanceSection();
			// A section linked to its predecessor writes no stories of its own.
			if (section.HeadersFooters.LinkToPrevious)
			{
				isNotFirstSection = true;
				continue;
			}

			// True for sections after the first that have no visible header content and no
			// watermark.
			bool removeAddedParagraph = section.PreviousSibling != null && !this.HasVisibleHeaders(section, hasWatermark);

			for (int j = 0; j < 6; j++)
			{
				Paragraph paragraph = null;
				Paragraph addedParagraph = null;
				HeaderFooter headerFooter = section.HeadersFooters[j];
				// An empty story at index 1 or 3 gets a placeholder paragraph, which is written
				// and may be removed afterwards.
				if (removeAddedParagraph && headerFooter.ChildObjects.Count == 0 && (j == 1 || j == 3))
					addedParagraph = headerFooter.AddParagraph();

				BodyRegionCollection items = (BodyRegionCollection)headerFooter.ChildObjects;
				HeaderFooter watermarkOwner = section.HeadersFooters[j];
				if (watermarkOwner.WriteWatermark)
					paragraph = this.GetOrCreateWatermarkParagraph(items, (HeaderType)j, watermarkOwner);

				this.WriteHeader(writer, items, (HeaderType)j);

				// Takes the watermark back out after writing, so the document is not left
				// modified.
				if (paragraph != null)
					paragraph.ChildObjects.Remove(watermarkOwner.Watermark);
				// Once a story holds content beyond the placeholder, the flag is cleared, and
				// later placeholders in this section are kept. For example, a story holding only
				// its placeholder has a count of 1, which is not above 1, so that placeholder is
				// removed.
				if (items.Count > (addedParagraph != null ? 1 : 0))
					removeAddedParagraph = false;
				if (removeAddedParagraph && addedParagraph != null)
				{
					headerFooter.ChildObjects.Remove(addedParagraph);
					addedParagraph = null;
				}
			}
			isNotFirstSection = true;
		}

		if (writer != null)
			writer.AppendSeparator();
	}

	/// <summary>
	/// Skips odd headers and footers. Returns true if any other story has children, or if a
	/// watermark exists and at least one other story is present.
	/// </summary>
	private bool HasVisibleHeaders(Section section, bool hasWatermark)
	{
		if (section == null)
			return false;
		foreach (HeaderFooter headerFooter in section.HeadersFooters)
		{
			if (headerFooter.Type == HeaderFooterType.FooterOdd || headerFooter.Type == HeaderFooterType.HeaderOdd)
				continue;
			if (headerFooter.ChildObjects.Count > 0 || hasWatermark)
				return true;
		}
		return false;
	}

	private Paragraph GetOrCreateWatermarkParagraph(BodyRegionCollection headerFooters, HeaderType headerType, HeaderFooter headerFooter)
	{
		Paragraph para = null;
		Table table;
		// Only the even, odd and first-page headers carry the watermark; every other type returns
		// null.
		switch (headerType)
		{
			case HeaderType.EvenHeader:
			case HeaderType.OddHeader:
			case HeaderType.FirstPageHeader:
				break;
			default:
				return null;
		}
		if (headerFooter.Watermark.Type == WatermarkType.NoWatermark)
			return null;
		// Expects the collection to have at least one item. A leading table uses its first cell
		// paragraph, or falls back to a new paragraph inserted at the start of the story.
		if (headerFooters[0] is Paragraph)
		{
			para = headerFooters[0] as Paragraph;
		}
		else
		{
			table = headerFooters[0] as Table;
			para = FindFirstCellParagraph(table);
			if (para == null)
			{
				Section sec = headerFooters.Owner.OwnerBase as Section;
				para = new Paragraph(sec.Document);
				headerFooter.Items.Insert(0, para);
			}
		}
		// Put at index 0 so the watermark comes first; the caller removes it again after the story
		// is written.
		para.Items.Insert(0, headerFooter.Watermark);
		return para;
	}
}
