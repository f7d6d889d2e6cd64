/*
 * Walks a Document as a visitor and turns it into an OpenDocument text package, passing each node
 * kind to a helper writer that is built with a reference to this instance. WriteDocument creates
 * fresh style collections and helpers, then runs documentWriter.ᜀ, the styles part and the
 * automatic styles part. It then sets the stage to MathML and calls Document.Accept, writes the
 * manifest and meta parts, and finally passes settings.jji and the MIME type to the package. The
 * helpers share state through the internal properties: the current part writer, the writing stage,
 * nesting flags and per-kind counters used to build unique names. Initialize must run before
 * WriteDocument, because Document, Extension and GetMimeType all read the settings it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;

namespace WelriTec.Documents.Converters.OpenDocument
{
	internal class OpenDocumentWriter : hq, az
	{
		private bool isInSdt;

		private Hashtable nameTable;

		/// <summary>
		/// Holds items that are waiting to be written. Each entry point recreates it, and the
		/// Document start visit clears it, so nothing pending carries over from an earlier write.
		/// </summary>
		private sprᴗ pendingItems;

		/// <summary>
		/// Set by UpdateLastObject and reset to null at the start of every Body, so a value from
		/// the previous body never leaks into the next one.
		/// </summary>
		private DocumentObject lastObject;

		private Paragraph currentParagraph;

		private spr᭕ odfPackage;

		private sprᣯ settings;

		private Section currentSection;

		private uq partWriter;

		/// <summary>
		/// Decides what each visit produces. The visit starts in the MathML stage, and
		/// IsContentStage, IsAutomaticStylesStage and IsBodyStage group the stages for the helpers.
		/// </summary>
		private OpenDocumentWritingStage writingStage;

		private int outlineLevel;

		private int paragraphStyleCounter;

		private int textStyleCounter;

		private int tableStyleCounter;

		private int columnStyleCounter;

		private int rowStyleCounter;

		private int cellStyleCounter;

		private int graphicStyleCounter;

		private int sectionStyleCounter;

		private int listStyleCounter;

		private int frameCounter;

		private int imageCounter;

		private int objectCounter;

		private int noteCounter;

		private int listLevel;

		private Hashtable styleNameMap;

		private ArrayList listStyles;

		private ArrayList pageLayouts;

		private ArrayList masterPages;

		private bool isInHeaderFooter;

		private bool isInFootnote;

		private bool isNewPageSection;

		private bool isInTextBox;

		private bool isInList;

		private bool isInTable;

		private bool isInComment;

		private sprṈ paragraphStyles;

		private sprṈ automaticStyles;

		private sprṈ masterStyles;

		private dq fieldWriter;

		private sprὧ shapeWriter;

		private ys contentWriter;

		private sprᮿ sectionWriter;

		private lp paragraphWriter;

		private iv bookmarkWriter;

		private iu footnoteWriter;

		private dralalor᷷ headerFooterWriter;

		private km commentWriter;

		private sprឤ textRangeWriter;

		private sprᴟ tableWriter;

		private ar documentWriter;

		/// <summary>
		/// Non-null only between the start and end visits of an office math object during the
		/// MathML stage. While it is set, every paragraph item is routed to it instead of the text
		/// range writer.
		/// </summary>
		private adj mathWriter;

		private bool isInField;

		private int listCounter;

		private bool isInShape;

		private bool isInHyperlink;

		private bool isInTableOfContents;

		private bool isInBookmark;

		internal Hashtable objectNames;

		/// <summary>
		/// ResetCounters zeroes this counter but leaves commentCounter and frameNameCounter
		/// untouched, so names built from those two keep rising across resets.
		/// </summary>
		private int bookmarkCounter;

		private int commentCounter;

		private int frameNameCounter;

		private abi documentFonts;

		/// <summary>
		/// Set by the FieldMark visit when the End mark of currentField is reached. It is never
		/// cleared here, so whoever reads it owns the reset.
		/// </summary>
		internal bool fieldEndReached;

		internal Field currentField;

		internal bool skipFieldResult;

		/// <summary>
		/// Paragraphs listed here are skipped together with all their children when the visitor
		/// reaches them.
		/// </summary>
		internal List<Paragraph> skippedParagraphs = new List<Paragraph>();

		public OpenDocumentWriter()
		{
			objectNames = new Hashtable();
		}

		/// <summary>
		/// Builds Odt settings with an empty string as the third argument, but only prepares state.
		/// Nothing is written until one of the ᜀ entry points runs WriteDocument with the settings
		/// it is given.
		/// </summary>
		public OpenDocumentWriter(Document document, Stream stream)
			: this()
		{
			dz extension = new lz(FileFormat.Odt);
			sprᣯ writerSettings = new sprᣯ(document, stream, string.Empty, extension);
			Initialize(writerSettings);
			isInHeaderFooter = false;
			isNewPageSection = false;
			isInTextBox = false;
			pendingItems = new sprᴗ();
		}

		/// <summary>
		/// Replaces the current Writer with a new uq over a new entry named partName and registers
		/// that entry with the package. Every later write through Writer goes to this part until
		/// another part writer replaces it.
		/// </summary>
		internal uq CreatePartWriter(string partName)
		{
			sprἤ entry = new sprἤ(partName);
			partWriter = new uq(entry, Extension.ᜈ());
			odfPackage.ᜀ().ᜀ(entry);
			return partWriter;
		}

		/// <summary>
		/// Resets the nesting flags and pending items, then writes the whole document. A format
		/// other than Odt or Ott makes GetMimeType throw inside WriteDocument when it reaches the
		/// manifest, which is after the body has already been visited.
		/// </summary>
		aci az.ᜀ(sprᣯ writerSettings)
		{
			Initialize(writerSettings);
			isInHeaderFooter = false;
			isNewPageSection = false;
			isInTextBox = false;
			pendingItems = new sprᴗ();
			WriteDocument();
			return new aci(GetMimeType());
		}

		/// <summary>
		/// Runs the same sequence as the explicit az.ᜀ but returns no result object.
		/// </summary>
		public void ᜀ(Document document, Stream stream, sprᣯ writerSettings)
		{
			Initialize(writerSettings);
			isInHeaderFooter = false;
			isNewPageSection = false;
			isInTextBox = false;
			pendingItems = new sprᴗ();
			WriteDocument();
		}

		/// <summary>
		/// When change tracking is on, the writer works on a clone with all changes accepted and
		/// stores that clone back into the settings. From then on the Document property returns the
		/// copy, so the caller's document is never modified.
		/// </summary>
		private void Initialize(sprᣯ writerSettings)
		{
			settings = writerSettings;
			if (settings.jjh.TrackChanges)
			{
				Document copy = settings.jjh.Clone();
				copy.AcceptChanges();
				settings.jjh = copy;
			}
		}

		/// <summary>
		/// Only Odt and Ott have a MIME type; every other format returned by settings.ᜄ() throws
		/// InvalidOperationException.
		/// </summary>
		private string GetMimeType()
		{
			switch (settings.ᜄ())
			{
			case FileFormat.Odt:
				return BookmarkStart.b("ud630", 3);
			case FileFormat.Ott:
				return BookmarkStart.b("ud62a", 3);
			default:
				throw new InvalidOperationException(BookmarkStart.b("ud08᙮", 3));
			}
		}

		/// <summary>
		/// The order matters: documentWriter.ᜀ, the styles part and the automatic styles part all
		/// run before the visit. The manifest and meta parts run after it, and the package receives
		/// the output target last.
		/// </summary>
		private void WriteDocument()
		{
			automaticStyles = new sprṈ();
			paragraphStyles = new sprṈ();
			masterStyles = new sprṈ();
			styleNameMap = new Hashtable();
			listStyles = new ArrayList();
			pageLayouts = new ArrayList();
			masterPages = new ArrayList();
			fieldWriter = new dq(this);
			shapeWriter = new sprὧ(this);
			contentWriter = new ys(this);
			sectionWriter = new sprᮿ(this);
			paragraphWriter = new lp(this);
			bookmarkWriter = new iv(this);
			footnoteWriter = new iu(this);
			headerFooterWriter = new dralalor᷷(this);
			textRangeWriter = new sprឤ(this);
			tableWriter = new sprᴟ(this);
			commentWriter = new km(this);
			nameTable = new Hashtable();
			odfPackage = new spr᭕();
			documentWriter = new ar(this);
			documentWriter.ᜀ();
			acc stylesPart = new acc(this);
			stylesPart.ᜂ();
			// Whatever the styles part left in masterPages is discarded before the automatic
			// styles part and the visit run.
			masterPages.Clear();
			sprᩒ automaticStylesPart = new sprᩒ(this);
			automaticStylesPart.ᜑ();
			// The visit starts in the MathML stage. This is the only stage in which the math start
			// visit creates mathWriter.
			writingStage = OpenDocumentWritingStage.MathML;
			Document.Accept(this);
			dp manifestPart = new dp(this);
			manifestPart.ᜀ(GetMimeType());
			up metaPart = new up(this);
			metaPart.ᜂ();
			odfPackage.ᜀ(settings.jji, GetMimeType());
		}

		/// <summary>
		/// Zeroes the per-kind name counters so that numbering can restart, for example when
		/// writing another part.
		/// </summary>
		internal void ResetCounters()
		{
			listCounter = 0;
			paragraphStyleCounter = 0;
			cellStyleCounter = 0;
			tableStyleCounter = 0;
			columnStyleCounter = 0;
			rowStyleCounter = 0;
			graphicStyleCounter = 0;
			sectionStyleCounter = 0;
			listStyleCounter = 0;
			frameCounter = 0;
			imageCounter = 0;
			textStyleCounter = 0;
			objectCounter = 0;
			noteCounter = 0;
			bookmarkCounter = 0;
		}

		public override VisitorAction ᜀ(Document document)
		{
			pendingItems.Clear();
			return documentWriter.ᜁ();
		}

		public override VisitorAction ᜁ(Document document)
		{
			return contentWriter.ᜃ();
		}

		/// <summary>
		/// Records whether this body's section begins on a new page, and clears lastObject.
		/// </summary>
		public override VisitorAction ᜁ(Body body)
		{
			isNewPageSection = body.ᝎ().BreakCode == SectionBreakType.NewPage;
			lastObject = null;
			return VisitorAction.Continue;
		}

		public override VisitorAction ᜀ(Body body)
		{
			return VisitorAction.Continue;
		}

		public override VisitorAction ᜁ(Section section)
		{
			return sectionWriter.ᜀ(section);
		}

		public override VisitorAction ᜂ(Section section)
		{
			return sectionWriter.ᜁ(section);
		}

		public override VisitorAction ᜀ(Break breakItem)
		{
			// Only body stages emit line-break markup. Other break types, and every break in the
			// other stages, go straight to the base handling.
			if (IsBodyStage && breakItem.BreakType == BreakType.LineBreak)
			{
				partWriter.ᜌ(BookmarkStart.b("ud688", 10));
			}
			return base.ᜀ(breakItem);
		}

		public override VisitorAction ᜁ(Paragraph paragraph)
		{
			// Returning SkipThisElement here also keeps the visitor out of the paragraph's
			// children.
			if (skippedParagraphs.Contains(paragraph))
			{
				return VisitorAction.SkipThisElement;
			}
			return paragraphWriter.ᜐ(paragraph);
		}

		public override VisitorAction ᜀ(Paragraph paragraph)
		{
			return paragraphWriter.ᜌ(paragraph);
		}

		public override VisitorAction ᜀ(BookmarkStart bookmarkStart)
		{
			return bookmarkWriter.ᜂ(bookmarkStart);
		}

		public override VisitorAction ᜀ(BookmarkEnd bookmarkEnd)
		{
			return bookmarkWriter.ᜂ(bookmarkEnd);
		}

		public override VisitorAction ᜁ(Footnote footnote)
		{
			return footnoteWriter.ᜃ(footnote);
		}

		public override VisitorAction ᜀ(Footnote footnote)
		{
			return footnoteWriter.ᜂ(footnote);
		}

		public override VisitorAction ᜁ(HeaderFooter headerFooter)
		{
			return headerFooterWriter.ᜂ(headerFooter);
		}

		public override VisitorAction ᜀ(HeaderFooter headerFooter)
		{
			return headerFooterWriter.ᜁ(headerFooter);
		}

		public override VisitorAction ᜀ(Comment comment)
		{
			return commentWriter.ᜀ(comment);
		}

		public override VisitorAction ᜁ(Comment comment)
		{
			return commentWriter.ᜁ(comment);
		}

		public override VisitorAction ᜀ(Symbol symbol)
		{
			return commentWriter.ᜀ(symbol);
		}

		public override VisitorAction ᜀ(TextRange textRange)
		{
			return VisitParagraphItem(textRange);
		}

		/// <summary>
		/// Handles three cases. Inside a math object, the item goes to mathWriter only in the
		/// MathML stage and is otherwise dropped. An item directly under an OfficeMath parent
		/// without an active mathWriter is also dropped. Everything else goes to the text range
		/// writer.
		/// </summary>
		private VisitorAction VisitParagraphItem(ParagraphBase item)
		{
			if (mathWriter != null)
			{
				if (WritingStage == OpenDocumentWritingStage.MathML)
				{
					mathWriter.ᜀ(item);
				}
				return VisitorAction.Continue;
			}
			if (item.ParentObject.DocumentObjectType == DocumentObjectType.OfficeMath)
			{
				return VisitorAction.Continue;
			}
			return textRangeWriter.ᜃ(item);
		}

		public override VisitorAction ᜀ(Table table)
		{
			return tableWriter.ᜁ(table);
		}

		public override VisitorAction ᜁ(Table table)
		{
			return tableWriter.ᜂ(table);
		}

		public override VisitorAction ᜁ(TableRow row)
		{
			return tableWriter.ᜁ(row);
		}

		public override VisitorAction ᜀ(TableRow row)
		{
			return tableWriter.ᜀ(row);
		}

		public override VisitorAction ᜁ(TableCell cell)
		{
			return tableWriter.ᜁ(cell);
		}

		public override VisitorAction ᜀ(TableCell cell)
		{
			return tableWriter.ᜀ(cell);
		}

		public override VisitorAction ᜀ(ShapeObject shape)
		{
			return shapeWriter.ᜎ(shape);
		}

		public override VisitorAction ᜁ(ShapeObject shape)
		{
			return shapeWriter.ᜏ(shape);
		}

		public override VisitorAction ᜀ(ShapeGroup shapeGroup)
		{
			return shapeWriter.ᜎ(shapeGroup);
		}

		public override VisitorAction ᜁ(ShapeGroup shapeGroup)
		{
			return shapeWriter.ᜏ(shapeGroup);
		}

		public override VisitorAction ᜀ(StructureDocumentTag tag)
		{
			// Refreshes the bound data before the tag's children are visited, so that the children
			// are written with the current values.
			tag.UpdateDataBinding();
			return VisitorAction.Continue;
		}

		public override VisitorAction ᜀ(StructureDocumentTagInline tag)
		{
			tag.UpdateDataBinding();
			return VisitorAction.Continue;
		}

		/// <summary>
		/// A cell tag refreshes its binding and is then written through the table writer as an
		/// ordinary cell. Its end visit does no refresh.
		/// </summary>
		public override VisitorAction ᜀ(StructureDocumentTagCell tag)
		{
			tag.UpdateDataBinding();
			return tableWriter.ᜁ((TableCell)tag);
		}

		public override VisitorAction ᜁ(StructureDocumentTagCell tag)
		{
			return tableWriter.ᜀ((TableCell)tag);
		}

		/// <summary>
		/// A row tag follows the same pattern as a cell tag: it refreshes its binding, then is
		/// written as an ordinary row.
		/// </summary>
		public override VisitorAction ᜁ(StructureDocumentTagRow tag)
		{
			tag.UpdateDataBinding();
			return tableWriter.ᜁ((TableRow)tag);
		}

		public override VisitorAction ᜀ(StructureDocumentTagRow tag)
		{
			return tableWriter.ᜀ((TableRow)tag);
		}

		public override VisitorAction ᜀ(Field field)
		{
			return fieldWriter.ᜆ(field);
		}

		/// <summary>
		/// Only FieldEnd marks get any handling; every other mark type continues without output.
		/// </summary>
		public override VisitorAction ᜀ(FieldMark fieldMark)
		{
			if (fieldMark.Type != FieldMarkType.FieldEnd)
			{
				return VisitorAction.Continue;
			}
			if (currentField != null && fieldMark == currentField.End)
			{
				fieldEndReached = true;
			}
			return fieldWriter.ᜀ(fieldMark);
		}

		/// <summary>
		/// In the MathML stage, a new mathWriter is created when math.ᜄ().ᜀ() equals the default
		/// value, and an existing mathWriter takes over the visit. In body stages, the same
		/// condition makes this visit write an element start and an attribute taken from math.ᜉ().
		/// In the MathML stage with no mathWriter, nothing is written, because IsBodyStage is false
		/// there.
		/// </summary>
		public override VisitorAction ᜁ(hc math)
		{
			if (writingStage == OpenDocumentWritingStage.MathML)
			{
				if (math.ᜄ().ᜀ() == default)
				{
					mathWriter = new adj(this, math);
				}
				if (mathWriter != null)
				{
					return mathWriter.ᜑ(math);
				}
			}
			if (math.ᜄ().ᜀ() == default && IsBodyStage)
			{
				Writer.ᜋ(BookmarkStart.b("ud654", 18));
				Writer.ᜀ(BookmarkStart.b("ud710", 18));
				Writer.ᜁ(BookmarkStart.b("ud67a", 18), math.ᜉ());
			}
			return VisitorAction.Continue;
		}

		/// <summary>
		/// Mirrors the start visit for the same condition. In the MathML stage it closes the
		/// current element on partWriter and drops mathWriter, so later paragraph items return to
		/// the text range writer. In body stages it makes two Writer.ᜁ calls.
		/// </summary>
		public override VisitorAction ᜀ(hc math)
		{
			if (math.ᜄ().ᜀ() == default)
			{
				if (writingStage == OpenDocumentWritingStage.MathML)
				{
					partWriter.ᜎ();
					mathWriter = null;
					return VisitorAction.Continue;
				}
				if (IsBodyStage)
				{
					Writer.ᜁ(BookmarkStart.b("ud6bf", 1));
					Writer.ᜁ(BookmarkStart.b("udadb", 1));
				}
			}
			return VisitorAction.Continue;
		}

		/// <summary>
		/// The counter is incremented before formatting, so the first name after ResetCounters uses
		/// 1. For example, a counter of 0 becomes 1, and 1 is passed to string.Format.
		/// </summary>
		internal string GetNextRowStyleName()
		{
			RowStyleCounter = RowStyleCounter + 1;
			return string.Format(BookmarkStart.b("ud6c3", 3), RowStyleCounter);
		}

		/// <summary>
		/// If obj has a next sibling, obj itself is recorded. If it is the last child of a Body
		/// whose section is attached and is not the last child, nothing is recorded. In every other
		/// case, obj's parent is recorded.
		/// </summary>
		internal void UpdateLastObject(DocumentObject obj, Section section)
		{
			if (obj.NextSibling != null)
			{
				lastObject = obj;
				return;
			}
			if (obj.ParentObject is Body && section != null && section.Owner != null && !section.IsLastChild)
			{
				lastObject = null;
				return;
			}
			lastObject = obj.ParentObject;
		}

		/// <summary>
		/// Returns false for a non-Style object or when excluded is true. Otherwise it returns true
		/// only for a paragraph or list style whose BasedOnIstd is 4095.
		/// </summary>
		internal static bool IsRootStyle(object obj, bool excluded)
		{
			Style style = obj as Style;
			if (style == null || excluded)
			{
				return false;
			}
			if (style.StyleType == StyleType.ParagraphStyle || style.StyleType == StyleType.ListStyle)
			{
				return style.BasedOnIstd == 4095;
			}
			return false;
		}

		/// <summary>
		/// True only when the object that obj.ᜁ returns for DocumentObjectType.Body is non-null and
		/// reports the Body type.
		/// </summary>
		internal static bool IsInBody(DocumentObject obj)
		{
			Body body = (Body)obj.ᜁ(DocumentObjectType.Body);
			if (body == null)
			{
				return false;
			}
			return body.DocumentObjectType == DocumentObjectType.Body;
		}

		/// <summary>
		/// Returns null for ArrowType.None. Otherwise it adds the marker to automaticStyles only
		/// when a lookup by the marker's name finds nothing, so each marker name is registered
		/// once, and it returns that name.
		/// </summary>
		internal string GetArrowMarkerName(dralalorᷭ line, WelriTec.Fields.Shape.ArrowType arrowType, bool isEnd)
		{
			if (arrowType == WelriTec.Fields.Shape.ArrowType.None)
			{
				return null;
			}
			yu marker = sprᧁ.ᜀ(line, arrowType, isEnd);
			if (automaticStyles.ᜀ(marker.bpx(), (string)null, false, false) == null)
			{
				automaticStyles.ᜀ((sprឩ)marker, false, false);
			}
			return marker.bpx();
		}

		internal spr᭕ Package
		{
			get { return odfPackage; }
		}

		/// <summary>
		/// The cast throws InvalidCastException if settings.jjk does not hold an lz.
		/// </summary>
		internal lz Extension
		{
			get { return (lz)settings.jjk; }
		}

		internal Document Document
		{
			get { return settings.jjh; }
		}

		internal Section CurrentSection
		{
			get { return currentSection; }
			set { currentSection = value; }
		}

		internal uq Writer
		{
			get { return partWriter; }
			set { partWriter = value; }
		}

		/// <summary>
		/// ContentAutomaticStyles counts as both a content stage and an automatic-styles stage.
		/// ContentBody counts as both a content stage and a body stage.
		/// </summary>
		internal bool IsContentStage
		{
			get
			{
				return writingStage == OpenDocumentWritingStage.ContentAutomaticStyles || writingStage == OpenDocumentWritingStage.ContentBody;
			}
		}

		internal bool IsAutomaticStylesStage
		{
			get
			{
				return writingStage == OpenDocumentWritingStage.ContentAutomaticStyles || writingStage == OpenDocumentWritingStage.StylesAutomaticStyles;
			}
		}

		/// <summary>
		/// StylesMasterPage counts as a body stage, so master-page content gets the same body
		/// markup, such as line breaks and math frames, as the main text.
		/// </summary>
		internal bool IsBodyStage
		{
			get
			{
				return writingStage == OpenDocumentWritingStage.StylesMasterPage || writingStage == OpenDocumentWritingStage.ContentBody;
			}
		}

		internal OpenDocumentWritingStage WritingStage
		{
			get { return writingStage; }
			set { writingStage = value; }
		}

		internal int OutlineLevel
		{
			get { return outlineLevel; }
			set { outlineLevel = value; }
		}

		internal int ListLevel
		{
			get { return listLevel; }
			set { listLevel = value; }
		}

		internal int ParagraphStyleCounter
		{
			get { return paragraphStyleCounter; }
			set { paragraphStyleCounter = value; }
		}

		internal int TextStyleCounter
		{
			get { return textStyleCounter; }
			set { textStyleCounter = value; }
		}

		internal int CellStyleCounter
		{
			get { return cellStyleCounter; }
			set { cellStyleCounter = value; }
		}

		internal int TableStyleCounter
		{
			get { return tableStyleCounter; }
			set { tableStyleCounter = value; }
		}

		internal int ColumnStyleCounter
		{
			get { return columnStyleCounter; }
			set { columnStyleCounter = value; }
		}

		internal int RowStyleCounter
		{
			get { return rowStyleCounter; }
			set { rowStyleCounter = value; }
		}

		internal int GraphicStyleCounter
		{
			get { return graphicStyleCounter; }
			set { graphicStyleCounter = value; }
		}

		internal int SectionStyleCounter
		{
			get { return sectionStyleCounter; }
			set { sectionStyleCounter = value; }
		}

		internal int ListStyleCounter
		{
			get { return listStyleCounter; }
			set { listStyleCounter = value; }
		}

		internal int FrameCounter
		{
			get { return frameCounter; }
			set { frameCounter = value; }
		}

		internal int ImageCounter
		{
			get { return imageCounter; }
			set { imageCounter = value; }
		}

		internal int NoteCounter
		{
			get { return noteCounter; }
			set { noteCounter = value; }
		}

		internal int ObjectCounter
		{
			get { return objectCounter; }
			set { objectCounter = value; }
		}

		internal Hashtable StyleNameMap
		{
			get { return styleNameMap; }
			set { styleNameMap = value; }
		}

		internal ArrayList ListStyles
		{
			get { return listStyles; }
			set { listStyles = value; }
		}

		internal ArrayList PageLayouts
		{
			get { return pageLayouts; }
			set { pageLayouts = value; }
		}

		internal ArrayList MasterPages
		{
			get { return masterPages; }
			set { masterPages = value; }
		}

		internal bool IsInList
		{
			get { return isInList; }
			set { isInList = value; }
		}

		internal bool IsInTable
		{
			get { return isInTable; }
			set { isInTable = value; }
		}

		internal bool IsInHeaderFooter
		{
			get { return isInHeaderFooter; }
			set { isInHeaderFooter = value; }
		}

		internal bool IsInFootnote
		{
			get { return isInFootnote; }
			set { isInFootnote = value; }
		}

		internal int ListCounter
		{
			get { return listCounter; }
			set { listCounter = value; }
		}

		internal bool IsInField
		{
			get { return isInField; }
			set { isInField = value; }
		}

		internal bool IsNewPageSection
		{
			get { return isNewPageSection; }
			set { isNewPageSection = value; }
		}

		internal bool IsInTextBox
		{
			get { return isInTextBox; }
			set { isInTextBox = value; }
		}

		internal bool IsInComment
		{
			get { return isInComment; }
			set { isInComment = value; }
		}

		internal sprṈ ParagraphStyles
		{
			get { return paragraphStyles; }
			set { paragraphStyles = value; }
		}

		internal sprṈ AutomaticStyles
		{
			get { return automaticStyles; }
			set { automaticStyles = value; }
		}

		internal sprṈ MasterStyles
		{
			get { return masterStyles; }
			set { masterStyles = value; }
		}

		internal DocumentObject LastObject
		{
			get { return lastObject; }
			set { lastObject = value; }
		}

		internal Paragraph CurrentParagraph
		{
			get { return currentParagraph; }
			set { currentParagraph = value; }
		}

		internal sprᴗ PendingItems
		{
			get { return pendingItems; }
			set { pendingItems = value; }
		}

		internal Hashtable NameTable
		{
			get { return nameTable; }
			set { nameTable = value; }
		}

		internal bool IsInSdt
		{
			get { return isInSdt; }
			set { isInSdt = value; }
		}

		internal bool IsInShape
		{
			get { return isInShape; }
			set { isInShape = value; }
		}

		internal bool IsInHyperlink
		{
			get { return isInHyperlink; }
			set { isInHyperlink = value; }
		}

		internal bool IsInTableOfContents
		{
			get { return isInTableOfContents; }
			set { isInTableOfContents = value; }
		}

		internal bool IsInBookmark
		{
			get { return isInBookmark; }
			set { isInBookmark = value; }
		}

		internal int BookmarkCounter
		{
			get { return bookmarkCounter; }
			set { bookmarkCounter = value; }
		}

		internal int CommentCounter
		{
			get { return commentCounter; }
			set { commentCounter = value; }
		}

		internal int FrameNameCounter
		{
			get { return frameNameCounter; }
			set { frameNameCounter = value; }
		}

		/// <summary>
		/// Built on first access from the current Document and then kept. WriteDocument does not
		/// reset it.
		/// </summary>
		internal abi DocumentFonts
		{
			get
			{
				if (documentFonts == null)
				{
					documentFonts = new abi(Document);
				}
				return documentFonts;
			}
		}

		/// <summary>
		/// Increments before formatting, like GetNextRowStyleName. ResetCounters does not touch
		/// this counter, so frame names keep rising for the life of the instance.
		/// </summary>
		internal string GetNextFrameName()
		{
			FrameNameCounter = FrameNameCounter + 1;
			return string.Format(BookmarkStart.b("ud5e8", 14), FrameNameCounter);
		}
	}
}
