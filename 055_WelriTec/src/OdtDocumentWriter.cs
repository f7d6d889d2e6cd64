/*
 * Exports a document as an OpenDocument text package by walking its tree as a visitor. Each Save
 * entry point stores the export settings, working on a copy with changes accepted when change
 * tracking is on, and resets a few flags. It then calls WriteDocument, which creates the style
 * collections, lists and helper writers (each given this object), runs preparation, style
 * collection and numbering, visits the document, writes the manifest and settings, and saves the
 * archive to the output stream. Most visitor callbacks forward to a helper writer, which reads and
 * changes shared state through the internal accessors here. The current stage decides which output
 * a callback writes to.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Fields;

/// <summary>
/// Visitor whose fields act as shared state for the helper writers created in WriteDocument; the
/// fields stay null or empty until a Save call runs.
/// </summary>
internal class OdtDocumentWriter : DocumentVisitorBase, IDocumentSaver
{
	private bool flag1;
	/// <summary>
	/// Created fresh in each WriteDocument run and reached by helpers only through GetLookupTable
	/// and SetLookupTable.
	/// </summary>
	private Hashtable lookupTable;
	/// <summary>
	/// Replaced by every Save call and cleared again when the document visit starts.
	/// </summary>
	private ParagraphList paragraphs;
	/// <summary>
	/// Set by UpdateBreakAnchor and cleared at the start of every body, so an anchor never carries
	/// over from one section's body to the next.
	/// </summary>
	private DocumentObject breakAnchor;
	private Paragraph currentParagraph;
	/// <summary>
	/// Receives every part file made by CreatePartWriter and is saved to the output stream as the
	/// last step of WriteDocument.
	/// </summary>
	private PackageArchive2 archive;
	private ExportSettings settings;
	private WelriTec.Section currentSection;
	private PartWriter partWriter;
	/// <summary>
	/// Set to MathML just before traversal; any later change comes through SetStage, and most
	/// visitor callbacks branch on it.
	/// </summary>
	private OpenDocumentWritingStage stage;
	private int counter1;
	private int counter4;
	private int counter13;
	private int counter6;
	private int counter7;
	private int nameCounter;
	private int counter5;
	private int counter8;
	private int counter9;
	private int counter10;
	private int counter11;
	private int counter12;
	private int counter14;
	private int counter15;
	private int counter2;
	private ArrayList list1;
	private ArrayList list2;
	private ArrayList list3;
	private ArrayList list4;
	private bool flag2;
	private bool flag3;
	private bool newPageSection;
	private bool flag4;
	private bool flag5;
	private bool flag6;
	private bool flag7;
	private StyleCollection2 styles1;
	private StyleCollection2 styles2;
	private StyleCollection2 styles3;
	private BodyWriter bodyWriter;
	private ShapeWriter2 shapeWriter;
	private SectionWriter3 sectionWriter;
	private SectionHandler sectionHandler;
	private ParagraphWriter paragraphWriter;
	private BookmarkWriter bookmarkWriter;
	private FootnoteWriter footnoteWriter;
	private HeaderFooterWriter headerFooterWriter;
	private CommentWriter commentWriter;
	private FormattingWriter formattingWriter;
	private TableWriter tableWriter;
	private DocumentWriter documentWriter;
	/// <summary>
	/// Non-null only between the start and end of an OMath element visited in the MathML stage;
	/// while it is set, text runs go to it instead of the formatting writer.
	/// </summary>
	private MathMLWriter mathWriter;
	private bool flag8;
	private int counter3;
	private bool flag9;
	private bool flag10;
	private bool flag11;
	private bool flag12;

	/// <summary>
	/// Leaves the settings unset; a Save call must supply them before anything is written.
	/// </summary>
	public OdtDocumentWriter()
	{
	}

	/// <summary>
	/// Builds Odt-format settings over the given document and stream and resets the same state as
	/// the Save methods, but writes nothing itself.
	/// </summary>
	public OdtDocumentWriter(WelriTec.Document document, Stream stream)
	{
		ExportOptionsBase options = new FileFormatOptions(WelriTec.FileFormat.Odt);
		ExportSettings exportSettings = new ExportSettings(document, stream, string.Empty, options);
		this.InitializeSettings(exportSettings);
		this.flag2 = false;
		this.newPageSection = false;
		this.flag4 = false;
		this.paragraphs = new ParagraphList();
	}

	/// <summary>
	/// Needs the archive created by WriteDocument. The new in-memory file is added to the archive
	/// at once, so it is packaged when the archive is saved, and the writer becomes the current one
	/// that GetPartWriter returns. Pretty formatting comes from the export options.
	/// </summary>
	internal PartWriter CreatePartWriter(string fileName)
	{
		MemoryFileSaver file = new MemoryFileSaver(fileName);
		this.partWriter = new PartWriter(file, this.GetOptions().GetPrettyFormat());
		this.archive.GetFiles().Add(file);
		return this.partWriter;
	}

	/// <summary>
	/// Resets the flags and the paragraph list on every call so one instance can be reused, then
	/// returns the MIME type chosen from the save format.
	/// </summary>
	SaveOutputParameters IDocumentSaver.Save(ExportSettings exportSettings)
	{
		this.InitializeSettings(exportSettings);
		this.flag2 = false;
		this.newPageSection = false;
		this.flag4 = false;
		this.paragraphs = new ParagraphList();
		this.WriteDocument();
		return new SaveOutputParameters(this.GetMimeType());
	}

	public void Save(WelriTec.Document document, Stream stream, ExportSettings exportSettings)
	{
		this.InitializeSettings(exportSettings);
		this.flag2 = false;
		this.newPageSection = false;
		this.flag4 = false;
		this.paragraphs = new ParagraphList();
		this.WriteDocument();
	}

	/// <summary>
	/// With change tracking on, the clone with all changes accepted becomes the target document, so
	/// the export shows the accepted text and the caller's document object is not modified.
	/// </summary>
	private void InitializeSettings(ExportSettings exportSettings)
	{
		this.settings = exportSettings;
		if (!this.settings.TargetDocument.TrackChanges)
		{
			return;
		}
		WelriTec.Document copy = this.settings.TargetDocument.Clone();
		copy.AcceptChanges();
		this.settings.TargetDocument = copy;
	}

	/// <summary>
	/// Only the Odt and Ott save formats return a value; any other format throws
	/// InvalidOperationException. WriteDocument calls this twice and the interface Save once more.
	/// </summary>
	private string GetMimeType()
	{
		WelriTec.FileFormat format = this.settings.GetSaveFormat();
		switch (format)
		{
			case WelriTec.FileFormat.Odt:
				return ColumnCollection.b("", 0);
			case WelriTec.FileFormat.Ott:
				return ColumnCollection.b("", 0);
		}
		throw new InvalidOperationException(ColumnCollection.b("", 0));
	}

	/// <summary>
	/// The order matters. Helpers must exist before preparation and style collection, because those
	/// steps run through this object's shared state. The manifest and settings are written after
	/// traversal, and the archive is saved last so it holds every part file created before it.
	/// </summary>
	private void WriteDocument()
	{
		this.styles2 = new StyleCollection2();
		this.styles1 = new StyleCollection2();
		this.styles3 = new StyleCollection2();
		this.list1 = new ArrayList();
		this.list2 = new ArrayList();
		this.list3 = new ArrayList();
		this.list4 = new ArrayList();
		this.bodyWriter = new BodyWriter(this);
		this.shapeWriter = new ShapeWriter2(this);
		this.sectionWriter = new SectionWriter3(this);
		this.sectionHandler = new SectionHandler(this);
		this.paragraphWriter = new ParagraphWriter(this);
		this.bookmarkWriter = new BookmarkWriter(this);
		this.footnoteWriter = new FootnoteWriter(this);
		this.headerFooterWriter = new HeaderFooterWriter(this);
		this.formattingWriter = new FormattingWriter(this);
		this.tableWriter = new TableWriter(this);
		this.commentWriter = new CommentWriter(this);
		this.lookupTable = new Hashtable();
		this.archive = new PackageArchive2();
		this.documentWriter = new DocumentWriter(this);
		this.documentWriter.Prepare();
		StyleCollector collector = new StyleCollector(this);
		collector.Collect();
		// Emptied between style collection and numbering preparation, so whatever the collector
		// left in this list does not reach the numbering step.
		this.list4.Clear();
		NumberingPreparer numberingPreparer = new NumberingPreparer(this);
		numberingPreparer.Prepare();
		// The traversal starts in the MathML stage; VisitMathElementStart and VisitRun only hand
		// content to a math writer while this stage holds.
		this.stage = OpenDocumentWritingStage.MathML;
		this.GetDocument().Accept(this);
		ManifestWriter manifestWriter = new ManifestWriter(this);
		manifestWriter.Write(this.GetMimeType());
		SettingsWriter settingsWriter = new SettingsWriter(this);
		settingsWriter.Write();
		this.archive.Save(this.settings.OutputStream, this.GetMimeType());
	}

	/// <summary>
	/// Zeroes counter3 through counter15 and the name counter, which makes CreateUniqueName start
	/// again from 1. Counter1, counter2, the flags and the lists keep their values.
	/// </summary>
	internal void ResetCounters()
	{
		this.counter3 = 0;
		this.counter4 = 0;
		this.counter5 = 0;
		this.counter6 = 0;
		this.counter7 = 0;
		this.nameCounter = 0;
		this.counter8 = 0;
		this.counter9 = 0;
		this.counter10 = 0;
		this.counter11 = 0;
		this.counter12 = 0;
		this.counter13 = 0;
		this.counter14 = 0;
		this.counter15 = 0;
	}

	public override VisitorAction VisitDocumentStart(WelriTec.Document document)
	{
		this.paragraphs.Clear();
		return this.documentWriter.VisitDocumentStart();
	}

	public override VisitorAction VisitDocumentEnd(WelriTec.Document document)
	{
		return this.sectionWriter.WriteDocumentEnd();
	}

	public override VisitorAction VisitBodyStart(Body body)
	{
		// Records whether the owning section starts on a new page; helpers read this via
		// IsNewPageSection until the next body overrides it.
		this.newPageSection = body.GetOwnerSection().BreakCode == SectionBreakType.NewPage;
		this.breakAnchor = null;
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitBodyEnd(Body body)
	{
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitSectionStart(Section section)
	{
		return this.sectionHandler.VisitSectionStart(section);
	}

	public override VisitorAction VisitSectionEnd(Section section)
	{
		return this.sectionHandler.VisitSectionEnd(section);
	}

	public override VisitorAction VisitParagraphStart(Paragraph paragraph)
	{
		return this.paragraphWriter.VisitParagraphStart(paragraph);
	}

	public override VisitorAction VisitParagraphEnd(Paragraph paragraph)
	{
		return this.paragraphWriter.VisitParagraphEnd(paragraph);
	}

	public override VisitorAction VisitBookmarkStart(BookmarkStart bookmarkStart)
	{
		return this.bookmarkWriter.VisitBookmarkStart(bookmarkStart);
	}

	public override VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd)
	{
		return this.bookmarkWriter.VisitBookmarkEnd(bookmarkEnd);
	}

	public override VisitorAction VisitFootnoteStart(Footnote footnote)
	{
		return this.footnoteWriter.VisitFootnoteStart(footnote);
	}

	public override VisitorAction VisitFootnoteEnd(Footnote footnote)
	{
		return this.footnoteWriter.VisitFootnoteEnd(footnote);
	}

	public override VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter)
	{
		return this.headerFooterWriter.VisitHeaderFooterStart(headerFooter);
	}

	public override VisitorAction VisitHeaderFooterEnd(HeaderFooter headerFooter)
	{
		return this.headerFooterWriter.VisitHeaderFooterEnd(headerFooter);
	}

	public override VisitorAction VisitCommentStart(Comment comment)
	{
		return this.commentWriter.VisitCommentStart(comment);
	}

	public override VisitorAction VisitCommentEnd(Comment comment)
	{
		return this.commentWriter.VisitCommentEnd(comment);
	}

	public override VisitorAction VisitTextRange(TextRange textRange)
	{
		return this.VisitRun(textRange);
	}

	/// <summary>
	/// Handles three cases. Inside an OMath element, a run goes only to the math writer and only in
	/// the MathML stage; in other stages it is skipped. A run whose parent is an OfficeMath object
	/// is skipped when no math writer is active. Every other run goes to the formatting writer.
	/// </summary>
	private VisitorAction VisitRun(ParagraphBase run)
	{
		if (this.mathWriter != null)
		{
			if (this.GetStage() == OpenDocumentWritingStage.MathML)
			{
				this.mathWriter.WriteRun(run);
			}
			return VisitorAction.Continue;
		}
		if (run.ParentObject.DocumentObjectType == DocumentObjectType.OfficeMath)
		{
			return VisitorAction.Continue;
		}
		return this.formattingWriter.WriteTextRange(run);
	}

	public override VisitorAction VisitTableStart(Table table)
	{
		return this.tableWriter.VisitTableStart(table);
	}

	public override VisitorAction VisitTableEnd(Table table)
	{
		return this.tableWriter.VisitTableEnd(table);
	}

	public override VisitorAction VisitRowStart(TableRow row)
	{
		return this.tableWriter.VisitRowStart(row);
	}

	public override VisitorAction VisitRowEnd(TableRow row)
	{
		return this.tableWriter.VisitRowEnd(row);
	}

	public override VisitorAction VisitCellStart(TableCell cell)
	{
		return this.tableWriter.VisitCellStart(cell);
	}

	public override VisitorAction VisitCellEnd(TableCell cell)
	{
		return this.tableWriter.VisitCellEnd(cell);
	}

	public override VisitorAction VisitShapeObjectStart(ShapeObject shape)
	{
		return this.shapeWriter.VisitShapeStart(shape);
	}

	public override VisitorAction VisitShapeObjectEnd(ShapeObject shape)
	{
		return this.shapeWriter.VisitShapeEnd(shape);
	}

	public override VisitorAction VisitDocumentShapeStart(DocumentShape shape)
	{
		return this.shapeWriter.VisitShapeStart(shape);
	}

	public override VisitorAction VisitDocumentShapeEnd(DocumentShape shape)
	{
		return this.shapeWriter.VisitShapeEnd(shape);
	}

	/// <summary>
	/// In the MathML stage, each OMath element gets a new math writer, and nested math elements are
	/// forwarded to the one already active. Elsewhere, only an OMath element visited in the body or
	/// master-page stage writes an element start, text and a field line carrying its attribute
	/// value.
	/// </summary>
	public override VisitorAction VisitMathElementStart(MathElement element)
	{
		if (this.stage == OpenDocumentWritingStage.MathML)
		{
			if (element.GetMathObject().GetObjectType() == MathObjectType.OMath)
			{
				this.mathWriter = new MathMLWriter(this, element);
			}
			if (this.mathWriter != null)
			{
				return this.mathWriter.VisitMathStart(element);
			}
		}
		// Reached outside the MathML stage, or in it when no math writer is active and the element
		// is not an OMath object.
		if (element.GetMathObject().GetObjectType() != MathObjectType.OMath)
		{
			return VisitorAction.Continue;
		}
		if (!this.IsBodyOrMasterPageStage())
		{
			return VisitorAction.Continue;
		}
		this.GetPartWriter().WriteStartElement(ColumnCollection.b("", 18));
		this.GetPartWriter().WriteText(ColumnCollection.b("", 18));
		this.GetPartWriter().WriteFieldLine(ColumnCollection.b("", 18), element.GetAttributeValue());
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitMathElementEnd(MathElement element)
	{
		if (element.GetMathObject().GetObjectType() != MathObjectType.OMath)
		{
			return VisitorAction.Continue;
		}
		// Ends MathML output for this formula: the part writer is reset and the math writer
		// dropped, so later runs go back to the formatting writer.
		if (this.stage == OpenDocumentWritingStage.MathML)
		{
			this.partWriter.Reset();
			this.mathWriter = null;
			return VisitorAction.Continue;
		}
		if (this.IsBodyOrMasterPageStage())
		{
			this.GetPartWriter().WriteTextLine(ColumnCollection.b("", 3));
			this.GetPartWriter().WriteTextLine(ColumnCollection.b("", 3));
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Increments before formatting, so the first name after a reset uses 1. For example, a name
	/// counter of 4 yields a name built from 5 and leaves the counter at 5.
	/// </summary>
	internal string CreateUniqueName()
	{
		this.SetNameCounter(this.GetNameCounter() + 1);
		return string.Format(ColumnCollection.b("", 3), this.GetNameCounter());
	}

	/// <summary>
	/// With a following sibling, the object itself is the anchor. As the last child directly in a
	/// Body of a section that is in a document and is not its last section, the anchor is cleared.
	/// In all other cases the parent becomes the anchor; for example, the last paragraph of the
	/// last section anchors to its Body.
	/// </summary>
	internal void UpdateBreakAnchor(DocumentObject documentObject, Section section)
	{
		if (documentObject.NextSibling != null)
		{
			this.breakAnchor = documentObject;
			return;
		}
		if (documentObject.ParentObject is Body && section != null && section.Owner != null && !section.IsLastChild)
		{
			this.breakAnchor = null;
			return;
		}
		this.breakAnchor = documentObject.ParentObject;
	}

	/// <summary>
	/// Non-style values and calls with excluded set return false. Otherwise only paragraph and list
	/// styles whose BasedOnIstd is exactly 4095 return true.
	/// </summary>
	internal static bool IsBaseStyle(object value, bool excluded)
	{
		if (!(value is WelriTec.Documents.Style))
		{
			return false;
		}
		WelriTec.Documents.Style style = (WelriTec.Documents.Style)value;
		if (excluded)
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
	/// True only when the object has a Body ancestor; detached objects and objects outside any body
	/// return false.
	/// </summary>
	internal static bool IsInBody(DocumentObject documentObject)
	{
		Body body = (Body)documentObject.GetAncestor(DocumentObjectType.Body);
		return body != null && body.DocumentObjectType == DocumentObjectType.Body;
	}

	/// <summary>
	/// Returns null when there is no arrow. Otherwise the marker is added to styles2 only if no
	/// entry with its name exists yet, so identical arrows share one marker definition.
	/// </summary>
	internal string GetArrowMarkerName(AttributeSet attributes, Shape.ArrowType arrowType, bool isStart)
	{
		if (arrowType == Shape.ArrowType.None)
		{
			return null;
		}
		KeyValueEntry entry = OdfFormatHelper.BuildArrowSettings(attributes, arrowType, isStart);
		if (this.styles2.FindStyle(entry.GetName(), null, false, false) == null)
		{
			this.styles2.Add(entry, false, false);
		}
		return entry.GetName();
	}

	/// <summary>
	/// Drops the warning silently when the options have no warning callback.
	/// </summary>
	internal void AddWarning(WarningType warningType, string description)
	{
		if (this.GetWarningContext() != null)
		{
			this.GetWarningContext().Add(new WarningInfo(warningType, WarningSource.OpenDocument, description));
		}
	}

	internal void AddUnexpectedContentWarning(string description)
	{
		this.AddWarning(WarningType.UnexpectedContent, description);
	}

	internal PackageArchive2 GetArchive()
	{
		return this.archive;
	}

	/// <summary>
	/// Throws InvalidCastException when the settings carry options of any other type.
	/// </summary>
	internal FileFormatOptions GetOptions()
	{
		return (FileFormatOptions)this.settings.Options;
	}

	internal WelriTec.Document GetDocument()
	{
		return this.settings.TargetDocument;
	}

	internal WelriTec.Section GetCurrentSection()
	{
		return this.currentSection;
	}

	internal void SetCurrentSection(WelriTec.Section section)
	{
		this.currentSection = section;
	}

	internal PartWriter GetPartWriter()
	{
		return this.partWriter;
	}

	internal void SetPartWriter(PartWriter writer)
	{
		this.partWriter = writer;
	}

	/// <summary>
	/// True while writing content.xml's automatic styles or its body.
	/// </summary>
	internal bool IsContentStage()
	{
		if (this.stage != OpenDocumentWritingStage.ContentAutomaticStyles)
		{
			return this.stage == OpenDocumentWritingStage.ContentBody;
		}
		return true;
	}

	/// <summary>
	/// True in either automatic-styles stage, whether for content or for styles.
	/// </summary>
	internal bool IsAutomaticStylesStage()
	{
		if (this.stage != OpenDocumentWritingStage.ContentAutomaticStyles)
		{
			return this.stage == OpenDocumentWritingStage.StylesAutomaticStyles;
		}
		return true;
	}

	/// <summary>
	/// These are the two stages where visible text is written, so math placeholders and similar
	/// inline output check this first.
	/// </summary>
	internal bool IsBodyOrMasterPageStage()
	{
		if (this.stage != OpenDocumentWritingStage.StylesMasterPage)
		{
			return this.stage == OpenDocumentWritingStage.ContentBody;
		}
		return true;
	}

	internal OpenDocumentWritingStage GetStage()
	{
		return this.stage;
	}

	internal void SetStage(OpenDocumentWritingStage value)
	{
		this.stage = value;
	}

	/// <summary>
	/// The accessors below do no checking or copying. Helpers use them to share counters, lists and
	/// flags during one export, and ResetCounters clears only some of them.
	/// </summary>
	internal int GetCounter1()
	{
		return this.counter1;
	}

	internal void SetCounter1(int value)
	{
		this.counter1 = value;
	}

	internal int GetCounter2()
	{
		return this.counter2;
	}

	internal void SetCounter2(int value)
	{
		this.counter2 = value;
	}

	internal int GetCounter4()
	{
		return this.counter4;
	}

	internal void SetCounter4(int value)
	{
		this.counter4 = value;
	}

	internal int GetCounter13()
	{
		return this.counter13;
	}

	internal void SetCounter13(int value)
	{
		this.counter13 = value;
	}

	internal int GetCounter5()
	{
		return this.counter5;
	}

	internal void SetCounter5(int value)
	{
		this.counter5 = value;
	}

	internal int GetCounter6()
	{
		return this.counter6;
	}

	internal void SetCounter6(int value)
	{
		this.counter6 = value;
	}

	internal int GetCounter7()
	{
		return this.counter7;
	}

	internal void SetCounter7(int value)
	{
		this.counter7 = value;
	}

	internal int GetNameCounter()
	{
		return this.nameCounter;
	}

	internal void SetNameCounter(int value)
	{
		this.nameCounter = value;
	}

	internal int GetCounter8()
	{
		return this.counter8;
	}

	internal void SetCounter8(int value)
	{
		this.counter8 = value;
	}

	internal int GetCounter9()
	{
		return this.counter9;
	}

	internal void SetCounter9(int value)
	{
		this.counter9 = value;
	}

	internal int GetCounter10()
	{
		return this.counter10;
	}

	internal void SetCounter10(int value)
	{
		this.counter10 = value;
	}

	internal int GetCounter11()
	{
		return this.counter11;
	}

	internal void SetCounter11(int value)
	{
		this.counter11 = value;
	}

	internal int GetCounter12()
	{
		return this.counter12;
	}

	internal void SetCounter12(int value)
	{
		this.counter12 = value;
	}

	internal int GetCounter15()
	{
		return this.counter15;
	}

	internal void SetCounter15(int value)
	{
		this.counter15 = value;
	}

	internal int GetCounter14()
	{
		return this.counter14;
	}

	internal void SetCounter14(int value)
	{
		this.counter14 = value;
	}

	/// <summary>
	/// Lists 1 to 4 start empty in each WriteDocument run; a setter replaces the list object and
	/// does not copy it.
	/// </summary>
	internal ArrayList GetList1()
	{
		return this.list1;
	}

	internal void SetList1(ArrayList value)
	{
		this.list1 = value;
	}

	internal ArrayList GetList2()
	{
		return this.list2;
	}

	internal void SetList2(ArrayList value)
	{
		this.list2 = value;
	}

	internal ArrayList GetList3()
	{
		return this.list3;
	}

	internal void SetList3(ArrayList value)
	{
		this.list3 = value;
	}

	internal ArrayList GetList4()
	{
		return this.list4;
	}

	internal void SetList4(ArrayList value)
	{
		this.list4 = value;
	}

	internal bool GetFlag5()
	{
		return this.flag5;
	}

	internal void SetFlag5(bool value)
	{
		this.flag5 = value;
	}

	internal bool GetFlag6()
	{
		return this.flag6;
	}

	internal void SetFlag6(bool value)
	{
		this.flag6 = value;
	}

	internal bool GetFlag2()
	{
		return this.flag2;
	}

	internal void SetFlag2(bool value)
	{
		this.flag2 = value;
	}

	internal bool GetFlag3()
	{
		return this.flag3;
	}

	internal void SetFlag3(bool value)
	{
		this.flag3 = value;
	}

	internal int GetCounter3()
	{
		return this.counter3;
	}

	internal void SetCounter3(int value)
	{
		this.counter3 = value;
	}

	internal bool GetFlag8()
	{
		return this.flag8;
	}

	internal void SetFlag8(bool value)
	{
		this.flag8 = value;
	}

	internal bool IsNewPageSection()
	{
		return this.newPageSection;
	}

	/// <summary>
	/// Overrides the value VisitBodyStart set until the next body starts.
	/// </summary>
	internal void SetNewPageSection(bool value)
	{
		this.newPageSection = value;
	}

	internal bool GetFlag4()
	{
		return this.flag4;
	}

	internal void SetFlag4(bool value)
	{
		this.flag4 = value;
	}

	internal bool GetFlag7()
	{
		return this.flag7;
	}

	internal void SetFlag7(bool value)
	{
		this.flag7 = value;
	}

	internal StyleCollection2 GetStyles1()
	{
		return this.styles1;
	}

	internal void SetStyles1(StyleCollection2 value)
	{
		this.styles1 = value;
	}

	internal StyleCollection2 GetStyles2()
	{
		return this.styles2;
	}

	internal void SetStyles2(StyleCollection2 value)
	{
		this.styles2 = value;
	}

	internal StyleCollection2 GetStyles3()
	{
		return this.styles3;
	}

	internal void SetStyles3(StyleCollection2 value)
	{
		this.styles3 = value;
	}

	/// <summary>
	/// Lets helpers read or override the anchor that UpdateBreakAnchor computes.
	/// </summary>
	internal DocumentObject GetBreakAnchor()
	{
		return this.breakAnchor;
	}

	internal void SetBreakAnchor(DocumentObject value)
	{
		this.breakAnchor = value;
	}

	internal Paragraph GetCurrentParagraph()
	{
		return this.currentParagraph;
	}

	internal void SetCurrentParagraph(Paragraph value)
	{
		this.currentParagraph = value;
	}

	/// <summary>
	/// Helpers get the same list object that VisitDocumentStart clears, not a copy.
	/// </summary>
	internal ParagraphList GetParagraphs()
	{
		return this.paragraphs;
	}

	internal void SetParagraphs(ParagraphList value)
	{
		this.paragraphs = value;
	}

	internal Hashtable GetLookupTable()
	{
		return this.lookupTable;
	}

	internal void SetLookupTable(Hashtable value)
	{
		this.lookupTable = value;
	}

	internal bool GetFlag1()
	{
		return this.flag1;
	}

	internal void SetFlag1(bool value)
	{
		this.flag1 = value;
	}

	internal bool GetFlag9()
	{
		return this.flag9;
	}

	internal void SetFlag9(bool value)
	{
		this.flag9 = value;
	}

	/// <summary>
	/// The options' warning callback; AddWarning checks it for null before every use.
	/// </summary>
	private EscherContext GetWarningContext()
	{
		return this.settings.Options.GetWarningCallback();
	}

	/// <summary>
	/// Flags 10 to 12 are not reset by Save or ResetCounters, so their values carry over between
	/// exports on the same instance.
	/// </summary>
	internal bool GetFlag10()
	{
		return this.flag10;
	}

	internal void SetFlag10(bool value)
	{
		this.flag10 = value;
	}

	internal bool GetFlag11()
	{
		return this.flag11;
	}

	internal void SetFlag11(bool value)
	{
		this.flag11 = value;
	}

	internal bool GetFlag12()
	{
		return this.flag12;
	}

	internal void SetFlag12(bool value)
	{
		this.flag12 = value;
	}
}
