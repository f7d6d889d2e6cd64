/*
 * Turns a Document into one WordML stream. WriteToStream and the IDocumentExporter entry rebuild
 * the export context, the output writer, the package and the field and bookmark tables.
 * WriteDocument then writes root attributes, namespace declarations and the document-level parts
 * before walking every section with this class's Enter, Leave and Visit overrides. Most openings
 * made on the writer in an Enter method are balanced by a ᜐ call in the matching Leave method, so
 * the visit order drives the nesting of the output. Ids for bookmarks, permissions and comments
 * are handed out during the walk and kept in dictionaries so starts and ends carry the same
 * number. When DocPackage.ᜁ() is present, several visits give their node to it instead of writing,
 * and the class also serves as IWriterContext for the helper writers it calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using BookmarkStart = WelriTec.BookmarkStart;

internal partial class WordMlWriter : sprῌ, IDocumentExporter, IWriterContext
{
	/// <summary>
	/// Maps generated image ids to picture-bullet images. GetImageId consults it so that each
	/// ImageReference receives exactly one id and WritePictureBullets writes it once.
	/// </summary>
	private Dictionary<string, ImageReference> imageIds = new Dictionary<string, ImageReference>();

	/// <summary>
	/// Last image id handed out; NextImageId pre-increments it, so the first id is 1.
	/// </summary>
	private int imageCounter;

	/// <summary>
	/// Whether BeginShapeRun opened a run for the current top-level shape; EndShapeRun restores it
	/// from shapeRunStack.
	/// </summary>
	private bool inShapeRun;

	/// <summary>
	/// One entry per open top-level shape, pushed in BeginShapeRun and popped in EndShapeRun, so an
	/// outer shape's flag survives a nested shape that overwrites inShapeRun.
	/// </summary>
	private Stack<bool> shapeRunStack = new Stack<bool>();

	/// <summary>
	/// Run writer built over this context; its ᜀ(format, source, flag) calls in the comment,
	/// footnote, symbol, field and shape paths are each paired with a later ᜃ() call.
	/// </summary>
	private sprḑ runWriter;

	/// <summary>
	/// Package state built per export. Bookmark, permission, field and OLE visits hand their node
	/// to its ᜁ() result instead of writing, whenever that result is non-null.
	/// </summary>
	internal DocumentPackage DocPackage;

	/// <summary>
	/// The one output writer used by every method here and passed to the helper writers; each entry
	/// point recreates it over the target stream.
	/// </summary>
	private sprↇ writer;

	/// <summary>
	/// Maps an override name to its override number; WriteListOverrides fills it and GetListStyleId
	/// reads it. It is created only in WriteLists, and only when the document has list styles.
	/// </summary>
	private Dictionary<string, int> listOverrideIds;

	/// <summary>
	/// Last paragraph of the section being visited; WriteParagraphProperties compares against it to
	/// decide where section properties go.
	/// </summary>
	private Paragraph lastParagraph;

	/// <summary>
	/// Section whose body is being visited, set by VisitSection before the body walk.
	/// </summary>
	private Section currentSection;

	/// <summary>
	/// Maps a permission id string to the number written on its start, so the matching end repeats
	/// it; a repeated id keeps the newest number.
	/// </summary>
	private readonly Dictionary<string, int> permissionIds = new Dictionary<string, int>();

	/// <summary>
	/// Ids of cell-group bookmark ends met in the current row. WriteCellGroupBookmarkEnds writes
	/// them and clears the list after the row is left.
	/// </summary>
	private readonly List<int> cellGroupBookmarkIds = new List<int>();

	/// <summary>
	/// Maps a document comment id to the written id, shared by the comment and its start and end
	/// marks.
	/// </summary>
	private readonly Hashtable commentIds = new Hashtable();

	/// <summary>
	/// Holds table-column bookmark starts by name, so the matching end can repeat ColumnFirst and
	/// ColumnLast.
	/// </summary>
	private IDictionary bookmarkStarts;

	/// <summary>
	/// Holds field char types: a field begin pushes one, a separator replaces the top and an end
	/// pops it. Together with fieldDepth it follows nested fields.
	/// </summary>
	private Stack fieldTypeStack;

	/// <summary>
	/// Count of open field begins. WriteFieldMark adjusts it and tells the run writer whether it is
	/// non-zero.
	/// </summary>
	private int fieldDepth;

	/// <summary>
	/// Maps a bookmark name to the id written on its latest start, so VisitBookmarkEnd can repeat
	/// it.
	/// </summary>
	private IDictionary bookmarkIds;

	/// <summary>
	/// Document being exported; the IWriterContext ᜀ() getter returns it.
	/// </summary>
	private Document document;

	/// <summary>
	/// Counter exposed through IWriterContext.ᜃ. That call returns the current value and then
	/// increments it, so the first call yields 0.
	/// </summary>
	private int contextCounter;

	/// <summary>
	/// Starts at 1, and NextPermissionId pre-increments it, so the first permission written gets id
	/// 2.
	/// </summary>
	private int permissionCounter = 1;

	/// <summary>
	/// Set only while WriteParagraphProperties writes a list paragraph's format, and read by
	/// helpers through CurrentListText; it is null at all other times.
	/// </summary>
	private string listText;

	/// <summary>
	/// Font of the current list level, set and cleared together with listText and exposed as
	/// CurrentListFontName.
	/// </summary>
	private string listFontName;

	/// <summary>
	/// Set in EnterShapeObject for Ooxml controls, so that LeaveShapeObject knows to switch
	/// attribute 4155 back to OleControl.
	/// </summary>
	private bool isOoxmlControl;

	/// <summary>
	/// Backs IsBodyComplete; when true, WriteDocument adds one extra attribute pair to the root.
	/// </summary>
	private bool bodyComplete;

	/// <summary>
	/// Read and set through IWriterContext.ᜂ. When it is true, revision ids come from
	/// DocPackage.ᜁ().ᝫ() instead of NextId, and the same flag is passed to the run and revision
	/// writers.
	/// </summary>
	private bool contextFlag;

	/// <summary>
	/// One-character strings that BuildMergeFieldCode uses to assemble switches and quoted formats.
	/// </summary>
	internal readonly string Backslash = '\\'.ToString();

	internal readonly string Quote = '"'.ToString();

	/// <summary>
	/// Initializes a new instance of the <see cref="WordMlWriter" /> class.
	/// </summary>
	public WordMlWriter()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="WordMlWriter" /> class.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="stream">The stream.</param>
	/// <param name="styles">The styles.</param>
	public WordMlWriter(Document document, Stream stream, je styles)
	{
		// Prepares format, context, writer and package for the stream with the supplied styles,
		// but writes nothing because WriteDocument is not called. Unlike WriteToStream, it also
		// calls ᜀ(true) on the package.
		spr᳧ format = spr᳧.ᜁ(FileFormat.WordML);
		ExportContext context = new ExportContext(document, stream, string.Empty, format);
		// context.ᜃ() runs before the writer and the package are built from the context, the same
		// order used by the other entry points.
		context.ᜃ();
		this.document = document;
		this.writer = new sprↇ(stream, context.jis.ᜈ());
		this.DocPackage = new DocumentPackage(context, document, this.writer, styles);
		((sprṖ)this.DocPackage).ᜀ(true);
		this.runWriter = new sprḑ(this);
		// Field and bookmark tracking start empty, so tables left by an earlier export on this
		// instance are dropped.
		this.fieldTypeStack = new Stack();
		this.fieldDepth = 0;
		this.bookmarkStarts = CollectionFactory.ᜀ();
		this.bookmarkIds = CollectionFactory.ᜀ();
	}

	/// <summary>
	/// Serializes the document of the specified context.
	/// </summary>
	/// <param name="context">The export context.</param>
	/// <returns></returns>
	ExportResult IDocumentExporter.ᜀ(ExportContext context)
	{
		// Exporter entry point: takes the document, stream and settings from the context, then
		// resets the writer, package, field stack and bookmark tables. It writes the document and
		// returns a result built from a fixed string.
		context.ᜃ();
		this.document = context.jip;
		this.writer = new sprↇ(context.jiq, context.jis.ᜈ());
		this.DocPackage = new DocumentPackage(context, this.writer);
		this.runWriter = new sprḑ(this);
		this.fieldTypeStack = new Stack();
		this.fieldDepth = 0;
		this.bookmarkStarts = CollectionFactory.ᜀ();
		this.bookmarkIds = CollectionFactory.ᜀ();
		WriteDocument();
		return new ExportResult(BookmarkStart.b("", 6));
	}

	/// <summary>
	/// Writes the specified document.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="stream">The stream.</param>
	public void WriteToStream(Document document, Stream stream)
	{
		// Rebuilds the writer, package, field stack and bookmark tables on every call before
		// writing, so one instance can write several documents in turn.
		spr᳧ format = spr᳧.ᜁ(FileFormat.WordML);
		ExportContext context = new ExportContext(document, stream, string.Empty, format);
		context.ᜃ();
		this.document = document;
		this.writer = new sprↇ(stream, context.jis.ᜈ());
		this.DocPackage = new DocumentPackage(context, document, this.writer);
		this.runWriter = new sprḑ(this);
		this.fieldTypeStack = new Stack();
		this.fieldDepth = 0;
		this.bookmarkStarts = CollectionFactory.ᜀ();
		this.bookmarkIds = CollectionFactory.ᜀ();
		WriteDocument();
	}

	/// <summary>
	/// Saves the specified document.
	/// </summary>
	/// <param name="document">The document.</param>
	/// <param name="fileName">Name of the file.</param>
	public void WriteToFile(Document document, string fileName)
	{
		// FileMode.Create creates the file or truncates an existing one. The stream is flushed
		// before the using block disposes it.
		using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			WriteToStream(document, fileStream);
			fileStream.Flush();
		}
	}

	private void WriteDocument()
	{
		// Order matters here. Root attributes and namespace declarations come first, then
		// settings, fonts, page setup, lists, styles, OLE data, binary data and background, and
		// only then the body. Lists must come before the body because GetListStyleId, used while
		// paragraphs are written, reads listOverrideIds, which WriteListOverrides fills.
		this.writer.ᜀ();
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		// IsBodyComplete adds one more attribute pair, placed before the namespace declarations.
		if (IsBodyComplete)
		{
			this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		WriteNamespaces();
		// These three attributes each take one of two values. The choice depends on
		// NeedsBinaryData, on whether the document has OLE objects, and on the package's ᜄ().ᜈ
		// flag.
		this.writer.ᜇ(BookmarkStart.b("", 16), NeedsBinaryData(this.document) ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), this.DocPackage.ᜃ().HasDocOleObject ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), this.DocPackage.ᜄ().ᜈ ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
		this.writer.ᜏ().ᜄ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		this.writer.ᜇ(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		// This formatted value is written only when the package's ᜇ().ᜊ() returns true.
		if (this.DocPackage.ᜇ().ᜊ())
		{
			this.writer.ᜏ().ᜁ(string.Format(BookmarkStart.b("", 16), BookmarkStart.b("", 16)));
		}
		WritePreamble();
		DocumentSettingsWriter.ᜀ(this.document, this.writer, false);
		FontTableWriter.ᜀ(this.document, this.writer);
		PageSetupWriter.ᜀ(this.document, this.writer, false);
		WriteLists();
		WriteStyles();
		WriteOleData();
		WriteBinaryData();
		WriteBackground(this.document.Background, this.writer, (sprṖ)this.DocPackage);
		// sprΐ.ᜀ gets this instance as context after the background is written and before the body
		// is opened.
		sprΐ.ᜀ(this);
		this.writer.ᜊ(BookmarkStart.b("", 16));
		// Every top-level child is cast to Section, so the document's direct children must all be
		// sections; any other node type throws InvalidCastException.
		DocumentObject child = this.document.FirstChild;
		while (child != null)
		{
			VisitSection((Section)child);
			child = (DocumentObject)child.NextSibling;
		}
		this.writer.ᜐ();
		this.writer.ᜎ();
	}

	private void WriteNamespaces()
	{
		// Each entry maps a namespace URI to an index. The prefix template depends on whether the
		// URI also appears in ᜄ().ᜊ, and the index is formatted into the attribute name together
		// with it.
		foreach (DictionaryEntry entry in this.DocPackage.ᜄ().ᜉ)
		{
			string uri = (string)entry.Key;
			int index = (int)entry.Value;
			string prefix = this.DocPackage.ᜄ().ᜊ[uri] != null ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11);
			this.writer.ᜇ(string.Format(BookmarkStart.b("", 11), prefix, index), uri);
		}
	}

	private void WritePreamble()
	{
	}

	/// <summary>
	/// Visits a section.
	/// </summary>
	/// <param name="section">Section</param>
	private void VisitSection(Section section)
	{
		// currentSection and lastParagraph must be set before the body is visited, because
		// WriteParagraphProperties reads both for every paragraph.
		this.currentSection = section;
		this.lastParagraph = section.Body.LastParagraph as Paragraph;
		this.writer.ᜊ(BookmarkStart.b("", 0));
		section.Body.Accept(this);
		// Section properties are written after the body only for the final section. For every
		// other section, WriteParagraphProperties writes them inside its last paragraph.
		if (this.currentSection.IsLastChild)
		{
			sprḤ.ᜁ(this.currentSection, this);
		}
		this.writer.ᜐ();
	}

	/// <summary>
	/// Visits a table.
	/// </summary>
	/// <param name="table">The table.</param>
	/// <returns>
	/// A <see cref="T:WelriTec.VisitorAction" />.
	/// </returns>
	public override VisitorAction EnterTable(Table table)
	{
		// bew() runs only for tables that name a style, and before any table output.
		if (!string.IsNullOrEmpty(table.TableStyleName))
		{
			table.bew();
		}
		// LeaveTable balances this opening. The table's format goes through RowFormatWriter with
		// the first flag true, and TableWriter output follows.
		this.writer.ᜊ(BookmarkStart.b("", 8));
		RowFormatWriter.ᜀ(table.TableFormat, true, false, (IWriterContext)this);
		TableWriter.ᜀ(this.writer, table);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified table.
	/// </summary>
	/// <param name="table">The table to leave.</param>
	public override VisitorAction LeaveTable(Table table)
	{
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified table row.
	/// </summary>
	/// <param name="row">The table row.</param>
	public override VisitorAction EnterTableRow(TableRow row)
	{
		// Row format uses the same RowFormatWriter as tables, but with the first flag false;
		// LeaveTableRow balances this opening.
		this.writer.ᜊ(BookmarkStart.b("", 9));
		RowFormatWriter.ᜀ(row.RowFormat, false, false, (IWriterContext)this);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified table row.
	/// </summary>
	/// <param name="row">The row to leave.</param>
	/// <returns>
	/// A <see cref="T:WelriTec.VisitorAction" />.
	/// </returns>
	public override VisitorAction LeaveTableRow(TableRow row)
	{
		this.writer.ᜐ();
		// Cell-group bookmark ends collected during the row are written only after the row has
		// been closed.
		WriteCellGroupBookmarkEnds();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified cell.
	/// </summary>
	/// <param name="cell">The cell.</param>
	public override VisitorAction EnterTableCell(TableCell cell)
	{
		// The final ᜐ call in LeaveTableCell balances this opening.
		this.writer.ᜊ(BookmarkStart.b("", 16));
		CellFormatWriter.ᜀ(cell.CellFormat, (IWriterContext)this);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Hidden nodes produce no output here, in either the Enter or the Leave method.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override VisitorAction LeaveHiddenNode(InternalNode node)
	{
		return VisitorAction.Continue;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override VisitorAction EnterHiddenNode(InternalNode node)
	{
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified cell.
	/// </summary>
	/// <param name="cell">The cell to leave.</param>
	public override VisitorAction LeaveTableCell(TableCell cell)
	{
		// A cell with no child nodes has nothing written inside it by other visits. So a small
		// block carrying the cell's CharacterFormat is written here, its three openings balanced
		// by the three ᜐ calls before the cell's own close.
		if (cell.Count == 0)
		{
			this.writer.ᜊ(BookmarkStart.b("", 10));
			this.writer.ᜊ(BookmarkStart.b("", 10));
			this.writer.ᜊ(BookmarkStart.b("", 10));
			this.writer.ᜃ(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.writer.ᜐ();
			CharacterFormatWriter.ᜀ(cell.CharacterFormat, (IRunAttrSource)null, (IWriterContext)this);
			this.writer.ᜐ();
			this.writer.ᜐ();
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified structure document tag cell.
	/// </summary>
	/// <param name="cell">The cell.</param>
	public override VisitorAction EnterSdtCell(StructureDocumentTagCell cell)
	{
		// Data binding is refreshed before anything is written for the cell; after the opening and
		// the cell format, the base class decides how the visit continues.
		cell.UpdateDataBinding();
		this.writer.ᜊ(BookmarkStart.b("", 18));
		CellFormatWriter.ᜀ(cell.CellFormat, (IWriterContext)this);
		return base.EnterSdtCell(cell);
	}

	/// <summary>
	/// Leaves the specified structure document tag cell.
	/// </summary>
	/// <param name="cell">The cell to leave.</param>
	public override VisitorAction LeaveSdtCell(StructureDocumentTagCell cell)
	{
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified structure document tag row.
	/// </summary>
	/// <param name="row">The row.</param>
	public override VisitorAction EnterSdtRow(StructureDocumentTagRow row)
	{
		row.UpdateDataBinding();
		// A row whose first child is another structure document tag row writes no opening, and
		// neither does an empty row. LeaveSdtRow checks the same condition, so openings and
		// closings stay paired.
		if (row.ChildObjects.Count > 0 && !(row.ChildObjects[0] is StructureDocumentTagRow))
		{
			this.writer.ᜊ(BookmarkStart.b("", 9));
			RowFormatWriter.ᜀ(row.RowFormat, false, false, (IWriterContext)this);
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified structure document tag row.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <returns></returns>
	public override VisitorAction LeaveSdtRow(StructureDocumentTagRow row)
	{
		if (row.ChildObjects.Count <= 0 || row.ChildObjects[0] is StructureDocumentTagRow)
		{
			return VisitorAction.Continue;
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits an inline structure document tag.
	/// </summary>
	/// <param name="tag">The tag.</param>
	/// <returns></returns>
	public override VisitorAction VisitSdtInline(StructureDocumentTagInline tag)
	{
		// Only the data binding is refreshed; nothing is written for the tag itself, and the same
		// holds for VisitSdt.
		tag.UpdateDataBinding();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits a structure document tag.
	/// </summary>
	/// <param name="tag">The tag.</param>
	/// <returns></returns>
	public override VisitorAction VisitSdt(StructureDocumentTag tag)
	{
		tag.UpdateDataBinding();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified paragraph.
	/// </summary>
	/// <param name="paragraph">The paragraph.</param>
	public override VisitorAction EnterParagraph(Paragraph paragraph)
	{
		// LeaveParagraph balances this opening. Paragraph properties follow at once, before any
		// run of the paragraph is visited.
		this.writer.ᜊ(BookmarkStart.b("", 9));
		this.WriteParagraphProperties(paragraph);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified paragraph.
	/// </summary>
	/// <param name="paragraph">The paragraph to leave.</param>
	public override VisitorAction LeaveParagraph(Paragraph paragraph)
	{
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified field.
	/// </summary>
	/// <param name="field">The field.</param>
	/// <returns></returns>
	public override VisitorAction VisitField(Field field)
	{
		// When the package flag ᜄ() is set and ᜁ() is present, the field goes to that helper and
		// nothing is written here. For hyperlink fields, every item in the field's range is also
		// flagged SkipDocxItem.
		if (DocPackage != null && ((sprṖ)this.DocPackage).ᜄ() && DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜉ(field);
			if (field.Type != FieldType.FieldHyperlink)
			{
				return VisitorAction.Continue;
			}
			foreach (ParagraphBase item in field.Range)
			{
				item.SkipDocxItem = true;
			}
			return VisitorAction.Continue;
		}
		// Otherwise merge fields and hyperlinks have their own writers. Every other field type
		// writes a field begin through WriteFieldMark with a null mark.
		switch (field.Type)
		{
		case FieldType.FieldMergeField:
			WriteMergeField(field as MergeField);
			break;
		case FieldType.FieldHyperlink:
			WriteHyperlinkField(field);
			break;
		default:
			WriteFieldMark(null, field);
			break;
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified field mark.
	/// </summary>
	/// <param name="mark">The field mark.</param>
	/// <returns>
	/// A <see cref="T:WelriTec.VisitorAction" />.
	/// </returns>
	public override VisitorAction VisitFieldMark(FieldMark mark)
	{
		// Marks follow the same delegation rule as VisitField; without it, the mark is written
		// with a null field.
		if (DocPackage != null && ((sprṖ)this.DocPackage).ᜄ() && DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜉ(mark);
			return VisitorAction.Continue;
		}
		WriteFieldMark(mark, null);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified break.
	/// </summary>
	/// <param name="breakItem">The break.</param>
	public override VisitorAction VisitBreak(Break breakItem)
	{
		WriteBreak(breakItem);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified symbol.
	/// </summary>
	/// <param name="symbol">The symbol.</param>
	public override VisitorAction VisitSymbol(WelriTec.Fields.Symbol symbol)
	{
		WriteSymbol(symbol);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified bookmark start.
	/// </summary>
	/// <param name="bookmark">The bookmark.</param>
	public override VisitorAction VisitBookmarkStart(BookmarkStart bookmark)
	{
		// With the helper present, the start is handed over and no id is used up.
		if (DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜀ(bookmark);
			return VisitorAction.Continue;
		}
		// Every start takes a fresh id from NextId, the source also used for comment ids. A
		// repeated name overwrites the stored id, so the next end with that name pairs with the
		// latest start.
		int id = NextId();
		if (this.bookmarkIds.Contains(bookmark.Name))
		{
			this.bookmarkIds[bookmark.Name] = id;
		}
		else
		{
			this.bookmarkIds.Add(bookmark.Name, id);
		}
		this.writer.ᜊ(BookmarkStart.b("", 9));
		this.writer.ᜀ(BookmarkStart.b("", 9), id);
		this.writer.ᜃ(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
		this.writer.ᜇ(BookmarkStart.b("", 9), bookmark.Name);
		// Column bookmarks are remembered by name so that VisitBookmarkEnd can repeat their
		// ColumnFirst and ColumnLast.
		if (bookmark.IsTableColumnBookmark)
		{
			this.bookmarkStarts.Add(bookmark.Name, bookmark);
			this.writer.ᜀ(BookmarkStart.b("", 9), bookmark.ColumnFirst);
			this.writer.ᜀ(BookmarkStart.b("", 9), bookmark.ColumnLast);
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified bookmark end.
	/// </summary>
	/// <param name="bookmarkEnd">The bookmark end.</param>
	public override VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd)
	{
		if (DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜀ(bookmarkEnd);
			return VisitorAction.Continue;
		}
		// Cell-group ends are not written here. Their ids are queued and written after the row
		// closes by WriteCellGroupBookmarkEnds.
		if (bookmarkEnd.IsCellGroupBkmk)
		{
			this.cellGroupBookmarkIds.Add((int)this.bookmarkIds[bookmarkEnd.Name]);
			return VisitorAction.Continue;
		}
		// An end whose name never had a start recorded is dropped without output.
		if (!this.bookmarkIds.Contains(bookmarkEnd.Name))
		{
			return VisitorAction.Continue;
		}
		this.writer.ᜊ(BookmarkStart.b("", 3));
		this.writer.ᜀ(BookmarkStart.b("", 3), (int)this.bookmarkIds[bookmarkEnd.Name]);
		this.writer.ᜃ(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
		// Only column bookmarks were stored in bookmarkStarts, so only their ends get the two
		// column attributes.
		BookmarkStart bookmarkStart = (BookmarkStart)this.bookmarkStarts[bookmarkEnd.Name];
		if (bookmarkStart != null)
		{
			this.writer.ᜀ(BookmarkStart.b("", 3), bookmarkStart.ColumnFirst);
			this.writer.ᜀ(BookmarkStart.b("", 3), bookmarkStart.ColumnLast);
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified permission start.
	/// </summary>
	/// <param name="permission">The permission start.</param>
	public override VisitorAction VisitPermissionStart(PermissionStart permission)
	{
		if (DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜀ(permission);
			return VisitorAction.Continue;
		}
		// Permission ids follow the bookmark pattern: each start gets a new number, and the newest
		// number wins for a repeated id. For example, the first two starts get 2 and 3.
		string key = permission.Id;
		int id = NextPermissionId();
		if (this.permissionIds.ContainsKey(key))
		{
			this.permissionIds[key] = id;
		}
		else
		{
			this.permissionIds.Add(key, id);
		}
		this.writer.ᜊ(BookmarkStart.b("", 10));
		this.writer.ᜃ(BookmarkStart.b("", 10), id.ToString());
		// Optional attributes are written only when set: a non-zero editor group, a displacement
		// other than None, a non-empty editor, and each column bound that is zero or more.
		if (permission.EditorGroup != 0)
		{
			this.writer.ᜃ(BookmarkStart.b("", 10), GetEditingGroupName(permission.EditorGroup));
		}
		if (permission.DisplacedByCustomXml != DisplacedByCustomXml.None)
		{
			this.writer.ᜃ(BookmarkStart.b("", 10), GetDisplacedName(permission.DisplacedByCustomXml));
		}
		if (!string.IsNullOrEmpty(permission.Editor))
		{
			this.writer.ᜃ(BookmarkStart.b("", 10), permission.Editor);
		}
		if (permission.ColumnFirst >= 0)
		{
			this.writer.ᜀ(BookmarkStart.b("", 10), permission.ColumnFirst);
		}
		if (permission.ColumnLast >= 0)
		{
			this.writer.ᜀ(BookmarkStart.b("", 10), permission.ColumnLast);
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified permission end.
	/// </summary>
	/// <param name="permissionEnd">The permission end.</param>
	public override VisitorAction VisitPermissionEnd(PermissionEnd permissionEnd)
	{
		if (DocPackage.ᜁ() != null)
		{
			DocPackage.ᜁ().ᜀ(permissionEnd);
			return VisitorAction.Continue;
		}
		// An end whose id had no recorded start writes nothing.
		if (!this.permissionIds.ContainsKey(permissionEnd.Id))
		{
			return VisitorAction.Continue;
		}
		this.writer.ᜊ(BookmarkStart.b("", 16));
		this.writer.ᜀ(BookmarkStart.b("", 16), this.permissionIds[permissionEnd.Id]);
		if (permissionEnd.DisplacedByCustomXml != DisplacedByCustomXml.None)
		{
			this.writer.ᜃ(BookmarkStart.b("", 16), GetDisplacedName(permissionEnd.DisplacedByCustomXml));
		}
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	private int NextPermissionId()
	{
		return ++this.permissionCounter;
	}

	/// <summary>
	/// Maps an editing group to its lowercase attribute value; any unlisted value gives an empty
	/// string. VisitPermissionStart calls it only for a non-zero group.
	/// </summary>
	private string GetEditingGroupName(EditingGroup group)
	{
		switch (group)
		{
		case EditingGroup.Current:
			return "current";
		case EditingGroup.Owners:
			return "owners";
		case EditingGroup.Administrators:
			return "administrators";
		case EditingGroup.Contributors:
			return "contributors";
		case EditingGroup.Editors:
			return "editors";
		case EditingGroup.Everyone:
			return "everyone";
		default:
			return "";
		}
	}

	/// <summary>
	/// Maps Next and Prev to their attribute values and anything else to an empty string; callers
	/// skip None before calling.
	/// </summary>
	private string GetDisplacedName(DisplacedByCustomXml displaced)
	{
		switch (displaced)
		{
		case DisplacedByCustomXml.Next:
			return "next";
		case DisplacedByCustomXml.Prev:
			return "prev";
		default:
			return "";
		}
	}

	/// <summary>
	/// Visits the specified shape group.
	/// </summary>
	/// <param name="group">The shape group.</param>
	public override VisitorAction EnterShapeGroup(ShapeGroup group)
	{
		// ហ() is applied to the group before any output. Only top-level groups open a run, and
		// LeaveShapeGroup ends it under the same IsTopLevel test.
		group.ហ();
		if (group.IsTopLevel)
		{
			BeginShapeRun((ShapeObject)group);
		}
		ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)group, this.writer, (sprṖ)this.DocPackage);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified shape group.
	/// </summary>
	/// <param name="group">The shape group to leave.</param>
	public override VisitorAction LeaveShapeGroup(ShapeGroup group)
	{
		// The closing order reverses EnterShapeGroup: shape output is finished and closed first,
		// then the run of a top-level group ends.
		ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)group, this.writer);
		this.writer.ᜐ();
		if (group.IsTopLevel)
		{
			EndShapeRun();
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified shape object.
	/// </summary>
	/// <param name="shape">The shape to visit.</param>
	public override VisitorAction EnterShapeObject(ShapeObject shape)
	{
		// The revision start comes first, and the WriteRevisionEnd call in LeaveShapeObject comes
		// last. So revision marks enclose the hyperlink, the run and the shape output.
		WriteRevisionStart(shape.CharacterFormat);
		// For Ooxml controls, attribute 4155 is switched to ShapeType.Image while the shape is
		// written. LeaveShapeObject switches it to OleControl again if isOoxmlControl is still set
		// at that point.
		if (shape.IsOoxmlControl)
		{
			isOoxmlControl = true;
			shape.SetShapeAttribute(4155, ShapeType.Image);
		}
		else
		{
			isOoxmlControl = false;
		}
		shape.ហ();
		if (shape.IsHyperlinkedInline)
		{
			WriteShapeHyperlink(shape);
		}
		if (shape.IsTopLevel)
		{
			BeginShapeRun(shape);
		}
		// Inline OLE controls that hold an OLE object skip ShapeWriter here, and LeaveShapeObject
		// skips it by the same test.
		if (!IsInlineOleControl(shape))
		{
			ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)shape, this.writer, (sprṖ)this.DocPackage);
		}
		// With the helper active, the child content goes to ᜁ() with false, and LeaveShapeObject
		// is called here directly. SkipThisElement is then returned, so the closing writes come
		// from this call.
		if (shape.HasChildElements && DocPackage != null && ((sprṖ)this.DocPackage).ᜄ() && DocPackage.ᜁ() != null)
		{
			this.DocPackage.ᜁ().ᜀ(shape.ChildObjects as BodyRegionCollection, false);
			LeaveShapeObject(shape);
			return VisitorAction.SkipThisElement;
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified shape object.
	/// </summary>
	/// <param name="shape">The shape to leave.</param>
	public override VisitorAction LeaveShapeObject(ShapeObject shape)
	{
		// Shapes with children, and text boxes, close two extra levels before the shape output
		// itself is closed.
		if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
		{
			this.writer.ᜐ();
			this.writer.ᜐ();
		}
		if (!IsInlineOleControl(shape))
		{
			ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)shape, this.writer);
			this.writer.ᜐ();
		}
		// OLE data is written after the shape output; WriteOleObject picks the writer by
		// ShapeType.
		if (shape.IsOle)
		{
			WriteOleObject(shape);
		}
		if (shape.IsTopLevel)
		{
			EndShapeRun();
		}
		if (shape.IsHyperlinkedInline)
		{
			this.WriteHyperlinkEnd();
		}
		if (this.isOoxmlControl)
		{
			shape.SetShapeAttribute(4155, ShapeType.OleControl);
		}
		WriteRevisionEnd(shape.CharacterFormat);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified text range.
	/// </summary>
	/// <param name="range">The text range to visit.</param>
	public override VisitorAction VisitTextRange(TextRange range)
	{
		// Revision marks enclose the run. The run writer also receives the context flag from
		// IWriterContext.ᜂ.
		WriteRevisionStart(range.ahj());
		runWriter.ᜀ(range, ((IWriterContext)this).ᜂ());
		WriteRevisionEnd(range.ahj());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified comment.
	/// </summary>
	/// <param name="comment">The comment to visit.</param>
	public override VisitorAction VisitComment(Comment comment)
	{
		// The run opened through runWriter and the two openings made here stay open until
		// LeaveComment. That method balances the two openings with ᜐ and then ends the run with
		// runWriter.ᜃ().
		WriteRevisionStart(comment.CharacterFormat);
		runWriter.ᜀ(comment.CharacterFormat, (IRunAttrSource)comment.OwnerParagraph, false);
		this.writer.ᜊ(BookmarkStart.b("", 5));
		// GetCommentId gives the comment the same written id as its start and end marks.
		this.writer.ᜀ(BookmarkStart.b("", 5), GetCommentId(comment.Format.CommentId));
		this.writer.ᜃ(BookmarkStart.b("", 5), comment.Format.Author);
		this.writer.ᜂ(BookmarkStart.b("", 5), (object)comment.Format.DateTime);
		this.writer.ᜃ(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		this.writer.ᜃ(BookmarkStart.b("", 5), comment.Format.Initial);
		this.writer.ᜊ(BookmarkStart.b("", 5));
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified comment.
	/// </summary>
	/// <param name="comment">The comment to leave.</param>
	public override VisitorAction LeaveComment(Comment comment)
	{
		this.writer.ᜐ();
		this.writer.ᜐ();
		this.runWriter.ᜃ();
		WriteRevisionEnd(comment.ahj());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified comment start mark.
	/// </summary>
	/// <param name="mark">The comment mark being visited.</param>
	internal override VisitorAction VisitCommentMarkStart(CommentMark mark)
	{
		// Start and end marks take their ids from GetCommentId, so they match the comment
		// whichever of them is visited first.
		this.writer.ᜊ(BookmarkStart.b("", 12));
		this.writer.ᜀ(BookmarkStart.b("", 12), GetCommentId(mark.CommentId));
		this.writer.ᜃ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified comment end mark.
	/// </summary>
	/// <param name="mark">The comment mark being visited.</param>
	internal override VisitorAction VisitCommentMarkEnd(CommentMark mark)
	{
		this.writer.ᜊ(BookmarkStart.b("", 8));
		this.writer.ᜀ(BookmarkStart.b("", 8), GetCommentId(mark.CommentId));
		this.writer.ᜃ(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Assigns ids lazily. Hashtable returns null for an unknown key, so the first lookup of a
	/// comment id takes NextId and stores it, and later lookups return the stored value. For
	/// example, comment 7 first met at its start mark and given 12 keeps 12 for its body and end
	/// mark.
	/// </summary>
	private int GetCommentId(int commentId)
	{
		object existing = this.commentIds[commentId];
		if (existing != null)
		{
			return (int)existing;
		}
		int id = NextId();
		this.commentIds[commentId] = id;
		return id;
	}

	/// <summary>
	/// Visits the specified footnote.
	/// </summary>
	/// <param name="footnote">The footnote.</param>
	public override VisitorAction VisitFootnote(Footnote footnote)
	{
		// The run is opened before the type is checked. Only Footnote and Endnote are accepted;
		// any other type throws InvalidOperationException.
		WriteRevisionStart(footnote.ahj());
		this.runWriter.ᜀ(footnote.ahj(), (IRunAttrSource)footnote.OwnerParagraph, false);
		switch (footnote.FootnoteType)
		{
		case FootnoteType.Footnote:
			this.runWriter.ᜀ(FootnoteType.Footnote);
			this.writer.ᜊ(BookmarkStart.b("", 18));
			break;
		case FootnoteType.Endnote:
			this.runWriter.ᜀ(FootnoteType.Endnote);
			this.writer.ᜊ(BookmarkStart.b("", 18));
			break;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 18));
		}
		// The attribute is true when the footnote is not auto-numbered.
		this.writer.ᜃ(BookmarkStart.b("", 18), !footnote.IsAutoNumbered);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the specified footnote.
	/// </summary>
	/// <param name="footnote">The footnote.</param>
	public override VisitorAction LeaveFootnote(Footnote footnote)
	{
		// This opening closes first, then the run begun in VisitFootnote ends, then the revision
		// marks end.
		this.writer.ᜐ();
		this.runWriter.ᜃ();
		WriteRevisionEnd(footnote.ahj());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Looks up the prefix index for the namespace URI in ᜄ().ᜉ. With no entry the local name is
	/// returned unqualified; otherwise format, prefix and local name are combined by a format
	/// string.
	/// </summary>
	private string GetQualifiedName(string format, string namespaceUri, string localName)
	{
		object prefix = DocPackage.ᜄ().ᜉ[namespaceUri];
		if (prefix == null)
		{
			return localName;
		}
		return string.Format(BookmarkStart.b("", 18), format, prefix, localName);
	}

	/// <summary>
	/// Visits the custom properties node.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <returns></returns>
	public override VisitorAction EnterCustomProperties(CustomPropertyNode node)
	{
		// The element name and every attribute name are qualified through GetQualifiedName. The
		// node's ᜂ() value is written only when BinaryWriterHelper.ᜋ accepts it.
		this.writer.ᜊ(this.GetQualifiedName(BookmarkStart.b("", 6), node.ᜅ(), node.ᜀ()));
		if (BinaryWriterHelper.ᜋ(node.ᜂ()))
		{
			this.writer.ᜃ(BookmarkStart.b("", 6), node.ᜂ());
		}
		foreach (sprᤴ attribute in node.ᜃ())
		{
			this.writer.ᜃ(this.GetQualifiedName(BookmarkStart.b("", 6), attribute.ᜀ(), attribute.ᜂ()), attribute.ᜃ());
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Leaves the custom properties node.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <returns></returns>
	public override VisitorAction LeaveCustomProperties(CustomPropertyNode node)
	{
		this.writer.ᜐ();
		return VisitorAction.Continue;
	}

	private void WriteBackground(Background background, DocumentWriter output, sprṖ package)
	{
		// A background of type 0 writes nothing at all, not even the outer opening.
		if (background.Type == 0)
		{
			return;
		}
		output.ᜊ(BookmarkStart.b("", 10));
		switch (background.Type)
		{
		case BackgroundType.Gradient:
		{
			BackgroundGradient gradient = background.Gradient;
			output.ᜊ(BookmarkStart.b("", 10));
			output.ᜇ(BookmarkStart.b("", 10), ColorFormatter.ᜀ(gradient.Color1, false, true));
			output.ᜐ();
			this.WriteGradient(gradient, output);
			break;
		}
		case BackgroundType.Picture:
		case BackgroundType.Texture:
		{
			// Picture and texture backgrounds load the bytes into a temporary DocPicture. The
			// inner block is written only when ShapeObject.ᜁ accepts the picture; otherwise the
			// outer block stays empty.
			DocPicture docPicture = new DocPicture((IDocument)background.Document);
			docPicture.LoadImage(background.ImageBytes);
			if (ShapeObject.ᜁ(docPicture))
			{
				output.ᜊ(BookmarkStart.b("", 10));
				output.ᜇ(BookmarkStart.b("", 10), ColorFormatter.ᜀ(docPicture.Fill.ColorInternal, false, true));
				ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)docPicture, true, output, package);
				output.ᜐ();
				output.ᜐ();
			}
			break;
		}
		case BackgroundType.Color:
			output.ᜊ(BookmarkStart.b("", 10));
			output.ᜇ(BookmarkStart.b("", 10), ColorFormatter.ᜀ(background.Color, false, true));
			output.ᜐ();
			break;
		}
		output.ᜐ();
	}

	private void WriteGradient(BackgroundGradient gradient, DocumentWriter output)
	{
		// The first color is written only when it is not white. The inner block then holds the
		// second color followed by the shading, and both openings close at the end.
		output.ᜊ(BookmarkStart.b("", 2));
		if (gradient.Color1 != Color.White)
		{
			output.ᜇ(BookmarkStart.b("", 2), BookmarkStart.b("", 2) + ColorFormatter.ᜁ(gradient.Color1));
		}
		output.ᜊ(BookmarkStart.b("", 2));
		WriteGradientSecondColor(gradient, output);
		WriteGradientShading(gradient, output);
		output.ᜐ();
		output.ᜐ();
	}

	private void WriteGradientShading(BackgroundGradient gradient, DocumentWriter output)
	{
		// The shading style picks the first attribute value; DiagonalDown, FromCorner and
		// FromCenter share one value. Styles that are not listed write no attribute here.
		switch (gradient.ShadingStyle)
		{
		case GradientShadingStyle.Vertical:
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			break;
		case GradientShadingStyle.DiagonalUp:
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			break;
		case GradientShadingStyle.DiagonalDown:
		case GradientShadingStyle.FromCorner:
		case GradientShadingStyle.FromCenter:
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			break;
		}
		// After one fixed attribute, a single value is chosen: FromCorner wins over the shading
		// variant, then ShadingMiddle, ShadingOut and variant 0 are tried in that order.
		output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		else if (gradient.ShadingVariant == 0)
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		else
		{
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		// Focus attributes are written always for FromCenter, and for FromCorner only when a focus
		// is non-zero. For FromCorner the focus pair (1,1), left 1 alone, or top 1 alone picks the
		// value; other pairs such as (0.5,0) write only the trailing empty attribute.
		if ((gradient.ShadingStyle == GradientShadingStyle.FromCorner && (gradient.FocusLeft != 0.0 || gradient.FocusTop != 0.0)) || gradient.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			if (gradient.ShadingStyle != GradientShadingStyle.FromCorner)
			{
				output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			}
			else if (gradient.FocusLeft == 1.0 && gradient.FocusTop == 1.0)
			{
				output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			}
			else if (gradient.FocusLeft == 1.0)
			{
				output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			}
			else if (gradient.FocusTop == 1.0)
			{
				output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			}
			output.ᜇ(BookmarkStart.b("", 1), "");
		}
		// A nested block with two attributes is added for FromCorner, and for FromCenter with
		// ShadingDown.
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner || (gradient.ShadingStyle == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
		{
			output.ᜊ(BookmarkStart.b("", 1));
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			output.ᜇ(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
			output.ᜐ();
		}
	}

	private void WriteGradientSecondColor(BackgroundGradient gradient, DocumentWriter output)
	{
		// A white second color writes nothing.
		if (gradient.Color2 == Color.White)
		{
			return;
		}
		Color color = gradient.Color2;
		// A color name not starting with 'e' is written through ColorFormatter. Otherwise the name
		// from index 6 on is parsed as hex, and the character at index 5 picks one of two
		// templates; for example, a tail of "1a" gives 26.
		if (color.Name[0] != 'e')
		{
			output.ᜇ(BookmarkStart.b("", 12), BookmarkStart.b("", 12) + ColorFormatter.ᜁ(gradient.Color2));
			return;
		}
		int value = int.Parse(gradient.Color2.Name.Substring(6), NumberStyles.HexNumber);
		if (gradient.Color2.Name[5] != '1')
		{
			output.ᜇ(BookmarkStart.b("", 12), string.Concat(BookmarkStart.b("", 12), value, BookmarkStart.b("", 12)));
			return;
		}
		output.ᜇ(BookmarkStart.b("", 12), string.Concat(BookmarkStart.b("", 12), value, BookmarkStart.b("", 12)));
	}

	private void WriteOleData()
	{
		// Writes nothing unless the document has OLE objects; otherwise the package's ᜊ() stream
		// is written inside two nested openings.
		if (!DocPackage.ᜃ().HasDocOleObject)
		{
			return;
		}
		writer.ᜊ(BookmarkStart.b("", 14));
		writer.ᜊ(BookmarkStart.b("", 14));
		writer.ᜃ(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
		writer.ᜀ((Stream)DocPackage.ᜊ());
		writer.ᜐ();
		writer.ᜐ();
	}

	private void WriteBinaryData()
	{
		if (!NeedsBinaryData(document))
		{
			return;
		}
		writer.ᜊ(BookmarkStart.b("", 14));
		writer.ᜊ(BookmarkStart.b("", 14));
		writer.ᜃ(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriterHelper.ᜁ(BookmarkStart.b("", 14), memoryStream);
		BinaryWriterHelper.ᜀ(4026597376u, memoryStream);
		BinaryWriterHelper.ᜀ(4u, memoryStream);
		BinaryWriterHelper.ᜀ(uint.MaxValue, memoryStream);
		if (NeedsBinaryData(document))
		{
			BinaryWriterHelper.ᜀ(4027383808u, memoryStream);
			byte[] array = CreateLanguageRecord();
			BinaryWriterHelper.ᜀ((uint)array.Length, memoryStream);
			memoryStream.Write(array, 0, array.Length);
		}
		BinaryWriterHelper.ᜀ(4027252736u, memoryStream);
		BinaryWriterHelper.ᜀ(4u, memoryStream);
		BinaryWriterHelper.ᜀ(2018915346u, memoryStream);
		writer.ᜀ(memoryStream);
		writer.ᜐ();
		writer.ᜐ();
	}

	private static bool NeedsBinaryData(Document document)
	{
		return false;
	}

	private byte[] CreateLanguageRecord()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Position = 16L;
		memoryStream.Position = 0L;
		BinaryWriterHelper.ᜀ(268u, memoryStream);
		BinaryWriterHelper.ᜀ(0u, memoryStream);
		BinaryWriterHelper.ᜀ(1033u, memoryStream);
		return memoryStream.ToArray();
	}

	private void WriteLists()
	{
		// A document without list styles gets no list output, and listOverrideIds is not created.
		if (document.ListStyles.Count == 0)
		{
			return;
		}
		// Recreated on each run, so override numbers from a previous export are not reused.
		// Overrides are written last, and filling this table is what lets GetListStyleId resolve
		// LFO names while the body is written.
		this.listOverrideIds = new Dictionary<string, int>();
		writer.ᜊ(BookmarkStart.b("", 10));
		WritePictureBullets();
		WriteListDefinitions();
		WriteListOverrides();
		writer.ᜐ();
	}

	/// <summary>
	/// Counts ListStyleNames entries until one matches CustomStyleName. This count runs only when
	/// the current list style has a name; otherwise it stays 0. With no LFO name the count plus one
	/// is returned, otherwise the registered override number or, if the name is absent, the plain
	/// count. Example: values A, B, C with custom name B give 1, so 2 is returned without an LFO
	/// name.
	/// </summary>
	internal int GetListStyleId(WelriTec.Formatting.ListFormat listFormat)
	{
		int id = 0;
		if (!string.IsNullOrEmpty(listFormat.CurrentListStyle.Name))
		{
			foreach (KeyValuePair<string, string> entry in GetDocument().ListStyles.ListStyleNames)
			{
				if (entry.Value == listFormat.CustomStyleName)
				{
					break;
				}
				id++;
			}
		}
		if (string.IsNullOrEmpty(listFormat.LFOStyleName))
		{
			id++;
			return id;
		}
		string lfoStyleName = listFormat.LFOStyleName;
		// A non-empty LFO name needs listOverrideIds, which exists only after WriteLists has run
		// for a document with list styles.
		if (listOverrideIds.ContainsKey(lfoStyleName))
		{
			id = listOverrideIds[lfoStyleName];
		}
		return id;
	}

	/// <summary>
	/// Levels without a picture bullet are skipped. So are levels whose image already has an id, so
	/// an image shared by several levels is written once, under the first level's PicBulletId.
	/// </summary>
	private void WritePictureBullets()
	{
		foreach (ListStyle listStyle in document.ListStyles)
		{
			int count = listStyle.Levels.Count;
			for (int j = 0; j < count; j++)
			{
				ListLevel listLevel = listStyle.Levels[j];
				if (listLevel.PicBullet == null)
				{
					continue;
				}
				string imageId = GetImageId(imageIds, listLevel.PicBullet.ImageRecord);
				if (string.IsNullOrEmpty(imageId))
				{
					continue;
				}
				writer.ᜊ(BookmarkStart.b("", 17));
				writer.ᜀ(BookmarkStart.b("", 17), (int)listLevel.PicBulletId);
				writer.ᜊ(BookmarkStart.b("", 17));
				ShapeWriter.ᜀ((WelriTec.Fields.Shape.ShapeBase)listLevel.PicBullet, writer, (sprṖ)DocPackage);
				writer.ᜐ();
				writer.ᜐ();
				writer.ᜐ();
			}
		}
	}

	/// <summary>
	/// Registers the image under a new id only when it is not yet a value in the dictionary, and
	/// returns that id. Otherwise it returns the empty string, which WritePictureBullets treats as
	/// already written. ContainsValue scans every entry.
	/// </summary>
	private string GetImageId(Dictionary<string, ImageReference> ids, ImageReference image)
	{
		string text = string.Empty;
		if (!ids.ContainsValue(image))
		{
			int num = NextImageId();
			text = num.ToString();
			ids.Add(text, image);
		}
		return text;
	}

	private int NextImageId()
	{
		return ++imageCounter;
	}

	/// <summary>
	/// Writes the list styles.
	/// </summary>
	private void WriteListDefinitions()
	{
		// Each list style's zero-based position is its definition id and is written twice. Type,
		// template code, name and every level by index follow.
		int num = 0;
		while (num < document.ListStyles.Count)
		{
			ListStyle listStyle = document.ListStyles[num];
			writer.ᜊ(BookmarkStart.b("", 5));
			writer.ᜀ(BookmarkStart.b("", 5), num);
			writer.ᜂ(BookmarkStart.b("", 5), num);
			writer.ᜆ(BookmarkStart.b("", 5), EnumConverter2.ᜀ(listStyle.ListLevelsType));
			writer.ᜆ(BookmarkStart.b("", 5), NumberingHelper.ᜁ(listStyle.TemplateCode));
			writer.ᜆ(BookmarkStart.b("", 5), listStyle.Name);
			int num2 = 0;
			while (num2 < listStyle.Levels.Count)
			{
				WriteListLevel(listStyle.Levels[num2], num2);
				num2++;
			}
			writer.ᜐ();
			num++;
		}
	}

	/// <summary>
	/// Numbers start at 1 and advance only for names that ListStyles.ᜀ resolves to a non-negative
	/// index. Example: names A, X, B with X unresolved give A 1 and B 2. The override found for a
	/// number writes per-level start-at and formatting, and its name is registered with that number
	/// for GetListStyleId.
	/// </summary>
	private void WriteListOverrides()
	{
		int num = 1;
		foreach (string value in this.document.ListStyles.ListStyleNames.Values)
		{
			int num2 = this.document.ListStyles.ᜀ(value);
			if (num2 < 0)
			{
				continue;
			}
			this.writer.ᜊ(BookmarkStart.b("", 2));
			this.writer.ᜀ(BookmarkStart.b("", 2), num);
			this.writer.ᜂ(BookmarkStart.b("", 2), num2);
			ListOverrideEntry listOverride = document.ListOverrides.ᜁ(num);
			if (listOverride != null)
			{
				foreach (KeyValuePair<int, int> current in listOverride.ᜅ().ᜂ())
				{
					WelriTec.Formatting.OverrideLevelFormat levelFormat = listOverride.ᜅ().ᜀ(current.Key);
					this.writer.ᜊ(BookmarkStart.b("", 2));
					this.writer.ᜀ(BookmarkStart.b("", 2), current.Key);
					if (levelFormat.OverrideStartAtValue)
					{
						writer.ᜆ(BookmarkStart.b("", 2), levelFormat.StartAt.ToString());
					}
					if (levelFormat.OverrideFormatting)
					{
						WriteListLevel(levelFormat.OverrideListLevel, current.Key);
					}
					writer.ᜐ();
				}
				listOverrideIds.Add(listOverride.Name, num);
			}
			writer.ᜐ();
			num++;
		}
	}

	private void WriteListLevel(ListLevel level, int levelIndex)
	{
		// Level number, a false flag and StartAt are always written; the optional parts follow
		// only when they are set.
		this.writer.ᜊ(BookmarkStart.b("", 12));
		this.writer.ᜀ(BookmarkStart.b("", 12), level.LevelNumber);
		this.writer.ᜃ(BookmarkStart.b("", 12), false);
		this.writer.ᜂ(BookmarkStart.b("", 12), level.StartAt);
		// The paragraph style link is written only when ParaStyleName is known in StyleNameIds and
		// resolves to a paragraph style. The id comes from DocPackage for the style's Istd.
		if (!string.IsNullOrEmpty(level.ParaStyleName) && GetDocument().StyleNameIds.ContainsKey(level.ParaStyleName))
		{
			IParagraphStyle style = GetDocument().Styles.FindByName(GetDocument().StyleNameIds[level.ParaStyleName], StyleType.ParagraphStyle) as IParagraphStyle;
			if (style != null)
			{
				string styleId = DocPackage.ᜁ((style as Style).Istd);
				this.writer.ᜊ(BookmarkStart.b("", 12));
				this.writer.ᜇ(BookmarkStart.b("", 12), styleId);
				this.writer.ᜐ();
			}
		}
		// A pattern type of 0 is left out.
		if (level.PatternType != 0)
		{
			this.writer.ᜂ(BookmarkStart.b("", 12), (int)level.PatternType);
		}
		// NoRestartByHigher is written as the value 0.
		if (level.NoRestartByHigher)
		{
			this.writer.ᜂ(BookmarkStart.b("", 12), 0);
		}
		this.writer.ᜂ(BookmarkStart.b("", 12), false);
		if (level.FollowCharacter != 0)
		{
			this.writer.ᜆ(BookmarkStart.b("", 12), EnumConverter2.ᜀ(level.FollowCharacter));
		}
		// Level text is written when a prefix, suffix or bullet character exists. Bullets write
		// BulletCharacter; other patterns build the text from the prefix and the level number.
		if (level.NumberPrefix != null || level.NumberSufix != null || level.BulletCharacter != null)
		{
			this.writer.ᜊ(BookmarkStart.b("", 12));
			if (level.PatternType == ListPatternType.Bullet)
			{
				this.writer.ᜃ(BookmarkStart.b("", 12), level.BulletCharacter);
			}
			else
			{
				string prefix = string.Empty;
				if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
				{
					prefix = NumberingHelper.ᜈ(level.NumberPrefix);
				}
				string levelText = prefix;
				if (!level.NoLevelText && level.NumberSufix != null)
				{
					char placeholder = GetLevelPlaceholder(level.LevelNumber);
					level.NumberSufix = level.NumberSufix.Replace(placeholder.ToString(), string.Empty);
					// Trim(new char[1]) strips leading and trailing NUL characters from the
					// suffix.
					levelText = string.Concat(levelText, BookmarkStart.b("", 12), (levelIndex + 1).ToString(), level.NumberSufix.Trim(new char[1]));
				}
				else if (level.PatternType == ListPatternType.None)
				{
					levelText = level.LevelText;
				}
				this.writer.ᜃ(BookmarkStart.b("", 12), levelText);
			}
			this.writer.ᜐ();
		}
		// PicBulletId is written only for levels whose picture is not empty.
		if (!level.IsEmptyPicture)
		{
			this.writer.ᜂ(BookmarkStart.b("", 12), (int)level.PicBulletId);
		}
		this.writer.ᜆ(BookmarkStart.b("", 12), EnumConverter2.ᜀ(level.NumberAlignment));
		// The level's paragraph and character formats are written last. The owning paragraph is
		// the run attribute source when OwnerBase is a Paragraph, and null otherwise.
		sprḋ.ᜁ(level.ParagraphFormat, this);
		Paragraph owner = level.OwnerBase as Paragraph;
		CharacterFormatWriter.ᜀ(level.CharacterFormat, (IRunAttrSource)owner, (IWriterContext)this);
		this.writer.ᜐ();
	}

	/// <summary>
	/// Level n from 1 to 8 maps to the control character with code n-1. Any other number, 0 and 9
	/// included, maps to '\b', code 8.
	/// </summary>
	private char GetLevelPlaceholder(int levelNumber)
	{
		switch (levelNumber)
		{
		case 1:
			return '\0';
		case 2:
			return '\u0001';
		case 3:
			return '\u0002';
		case 4:
			return '\u0003';
		case 5:
			return '\u0004';
		case 6:
			return '\u0005';
		case 7:
			return '\u0006';
		case 8:
			return '\a';
		default:
			return '\b';
		}
	}

	/// <summary>
	/// Writes the latent styles.
	/// </summary>
	private void WriteLatentStyles()
	{
		Document doc = this.DocPackage.ᜃ();
		sprỢ latentStyles = doc.Styles.LatentStyles;
		this.writer.ᜊ(BookmarkStart.b("", 6));
		this.writer.ᜀ(BookmarkStart.b("", 6), latentStyles.ᜅ());
		this.writer.ᜀ(BookmarkStart.b("", 6), latentStyles.ᜇ());
		// Entries are skipped when BinaryWriterHelper.ᜋ rejects the name from sprᬺ.ᜀ, or when
		// their ᜆ() equals the collection's ᜅ() written above. So only entries whose value differs
		// are listed.
		for (int i = 0; i < latentStyles.ᜄ().ᜀ(); i++)
		{
			LatentStyleInfo latentStyle = latentStyles.ᜄ().ᜀ(i);
			string text = sprᬺ.ᜀ(latentStyle.ᜄ(), "");
			if (!BinaryWriterHelper.ᜋ(text))
			{
				continue;
			}
			if (latentStyle.ᜆ() == latentStyles.ᜅ())
			{
				continue;
			}
			this.writer.ᜊ(BookmarkStart.b("", 6));
			this.writer.ᜇ(BookmarkStart.b("", 6), text);
			this.writer.ᜀ(BookmarkStart.b("", 6), latentStyle.ᜆ());
			this.writer.ᜐ();
		}
		this.writer.ᜐ();
	}

	/// <summary>
	/// Table styles bearing one of four fixed names get an empty type, and other table styles get a
	/// fixed value. List styles get another fixed value, and every other style is converted from
	/// its StyleType.
	/// </summary>
	private string GetStyleTypeName(Style style)
	{
		string text = style.Name;
		string result = string.Empty;
		switch (style.TypeCode)
		{
		case WelriTec.Core.Biff_Records.WordStyleType.TableStyle:
			if (text == BookmarkStart.b("", 1) || text == BookmarkStart.b("", 1) || text == BookmarkStart.b("", 1) || text == BookmarkStart.b("", 1))
			{
				return result;
			}
			result = BookmarkStart.b("", 1);
			return result;
		case WelriTec.Core.Biff_Records.WordStyleType.ListStyle:
			result = BookmarkStart.b("", 1);
			return result;
		default:
			result = NumberStyleConverter.ᜀ(style.StyleType);
			return result;
		}
	}

	/// <summary>
	/// Writes the specified style.
	/// </summary>
	/// <param name="style">The style.</param>
	private void WriteStyle(Style style)
	{
		// For the style with this name, the document's default character and paragraph formats are
		// passed into the style's formats through ᜄ before anything is written, so they show up in
		// its output.
		if (style.Name == BookmarkStart.b("", 18))
		{
			if (GetDocument().DefCharFormat != null)
			{
				((WelriTec.Formatting.FormatBase)style.CharacterFormat).ᜄ(GetDocument().DefCharFormat);
			}
			if (GetDocument().DefParaFormat != null)
			{
				((WelriTec.Formatting.FormatBase)style.ParaPr).ᜄ(GetDocument().DefParaFormat);
			}
		}
		this.writer.ᜊ(BookmarkStart.b("", 18));
		this.writer.ᜇ(BookmarkStart.b("", 18), this.GetStyleTypeName(style));
		StyleIdentifier styleIdentifier = style.StyleIdentifier;
		// Normal, DefaultParagraphFont, TableNormal and NoList get one extra attribute.
		switch (styleIdentifier)
		{
		case StyleIdentifier.Normal:
		case StyleIdentifier.DefaultParagraphFont:
		case StyleIdentifier.TableNormal:
		case StyleIdentifier.NoList:
			this.writer.ᜇ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			break;
		}
		this.writer.ᜇ(BookmarkStart.b("", 18), DocPackage.ᜁ(style.StyleDocId));
		// The built-in name from sprᬺ is always written; the style's own name follows only when it
		// differs.
		string builtInName = sprᬺ.ᜀ(style.StyleIdentifier, style.Name);
		writer.ᜆ(BookmarkStart.b("", 18), builtInName);
		if (style.Name != builtInName)
		{
			writer.ᜆ(BookmarkStart.b("", 18), style.Name);
		}
		if (style.BaseStyle != null)
		{
			// The base style is referred to by the id DocPackage gives to its position in
			// DocStyleCollection.
			writer.ᜆ(BookmarkStart.b("", 18), DocPackage.ᜁ(style.Document.Styles.DocStyleCollection.ᜁ(style.BaseStyle as Style)));
		}
		if (!string.IsNullOrEmpty(style.NextStyle))
		{
			// A fixed substring is removed from the next and linked style names before they are
			// written.
			string nextStyle = style.NextStyle.Replace(BookmarkStart.b("", 18), string.Empty);
			writer.ᜆ(BookmarkStart.b("", 18), nextStyle);
		}
		if (!string.IsNullOrEmpty(style.LinkStyle))
		{
			string text = style.LinkStyle.Replace(BookmarkStart.b("", 18), string.Empty);
			writer.ᜆ(BookmarkStart.b("", 18), text);
		}
		// The seven flags are always passed to the writer; a non-zero Rsid is added after them.
		writer.ᜂ(BookmarkStart.b("", 18), style.AutomaticallyUpdate);
		writer.ᜂ(BookmarkStart.b("", 18), style.Hidden);
		writer.ᜂ(BookmarkStart.b("", 18), style.IsSemiHidden);
		writer.ᜂ(BookmarkStart.b("", 18), style.Locked);
		writer.ᜂ(BookmarkStart.b("", 18), style.Personal);
		writer.ᜂ(BookmarkStart.b("", 18), style.PersonalCompose);
		writer.ᜂ(BookmarkStart.b("", 18), style.PersonalReply);
		if (style.Rsid != 0)
		{
			writer.ᜆ(BookmarkStart.b("", 18), NumberingHelper.ᜁ(style.Rsid));
		}
		// Which formats are written depends on StyleType. Paragraph styles write paragraph then
		// character format, character styles only character format, and table styles their
		// paragraph part through sprḋ then character format.
		switch (style.StyleType)
		{
		case StyleType.ParagraphStyle:
			sprḋ.ᜁ((style as ParagraphStyle).ParagraphFormat, this);
			CharacterFormatWriter.ᜀ((style as ParagraphStyle).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
			break;
		case StyleType.CharacterStyle:
			CharacterFormatWriter.ᜀ(((object)style as CharacterStyleAdapter).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
			break;
		case StyleType.TableStyle:
			sprḋ.ᜁ(((object)style as StyleAdapter).ᜀ(), this);
			CharacterFormatWriter.ᜀ(((object)style as StyleAdapter).CharacterFormat, (IRunAttrSource)style, (IWriterContext)this);
			break;
		}
		// Table-style row and cell formats are written only when not default, followed by each
		// conditional format entry.
		if (style.StyleType == StyleType.TableStyle)
		{
			StyleAdapter tableStyle = (StyleAdapter)(object)style;
			if (!tableStyle.ᜉ().IsDefault)
			{
				RowFormatWriter.ᜀ((WelriTec.Formatting.RowFormat)tableStyle.ᜉ(), true, true, (IWriterContext)this);
			}
			if (!tableStyle.ᜋ().IsDefault)
			{
				RowFormatWriter.ᜀ((WelriTec.Formatting.RowFormat)tableStyle.ᜋ(), false, true, (IWriterContext)this);
			}
			if (!tableStyle.ᜃ().IsDefault)
			{
				CellFormatWriter.ᜀ((WelriTec.Formatting.CellFormat)tableStyle.ᜃ(), (IWriterContext)this);
			}
			foreach (KeyValuePair<ConditionalFormattingCode, ConditionalStyleFormat> current in tableStyle.ᜄ())
			{
				this.WriteConditionalFormat(current.Key, current.Value);
			}
		}
		writer.ᜐ();
	}

	private void WriteConditionalFormat(ConditionalFormattingCode code, ConditionalStyleFormat format)
	{
		// The block is keyed by the code from sprᬺ.ᜀ. Each of its five formats is written only
		// when it is not default, in the order paragraph, character, the two row formats, then
		// cell.
		writer.ᜊ(BookmarkStart.b("", 10));
		writer.ᜃ(BookmarkStart.b("", 10), sprᬺ.ᜀ(code));
		if (!format.ᜁ().IsDefault)
		{
			sprḋ.ᜁ(format.ᜁ(), this);
		}
		if (!format.CharacterFormat.IsDefault)
		{
			CharacterFormatWriter.ᜀ(format.CharacterFormat, (IRunAttrSource)format, (IWriterContext)this);
		}
		if (!format.ᜈ().IsDefault)
		{
			RowFormatWriter.ᜀ((WelriTec.Formatting.RowFormat)format.ᜈ(), true, true, (IWriterContext)this);
		}
		if (!format.ᜉ().IsDefault)
		{
			RowFormatWriter.ᜀ((WelriTec.Formatting.RowFormat)format.ᜉ(), false, true, (IWriterContext)this);
		}
		if (!format.ᜄ().IsDefault)
		{
			CellFormatWriter.ᜀ((WelriTec.Formatting.CellFormat)format.ᜄ(), (IWriterContext)this);
		}
		writer.ᜐ();
	}

	private void WriteOleObject(ShapeObject shape)
	{
		switch (shape.ShapeType)
		{
		case ShapeType.OleObject:
			WriteOleEmbedding(shape);
			break;
		case ShapeType.OleControl:
			WriteOleControl(shape);
			break;
		}
	}

	/// <summary>
	/// When the helper exists and shape.mye is set, the OLE object is handed over with the id rp.ᜀ
	/// gives the shape, and nothing is written here.
	/// </summary>
	private void WriteOleEmbedding(ShapeObject shape)
	{
		if (DocPackage.ᜁ() != null && shape.mye != null)
		{
			DocOleObject oleFormat = shape.OleFormat;
			DocPackage.ᜁ().ᜀ(oleFormat, rp.ᜀ((WelriTec.Fields.Shape.ShapeBase)shape));
			return;
		}
		DocOleObject docOleObject = shape.OleFormat;
		writer.ᜊ(BookmarkStart.b("", 0));
		// Linked objects write a link reference and a false flag; embedded objects refer to their
		// OleStorageName instead.
		writer.ᜃ(BookmarkStart.b("", 0), docOleObject.IsLink ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0));
		writer.ᜃ(BookmarkStart.b("", 0), docOleObject.ObjectType);
		writer.ᜃ(BookmarkStart.b("", 0), rp.ᜀ((WelriTec.Fields.Shape.ShapeBase)shape));
		writer.ᜃ(BookmarkStart.b("", 0), docOleObject.DisplayAsIcon ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0));
		if (!docOleObject.IsLink)
		{
			writer.ᜃ(BookmarkStart.b("", 0), BookmarkStart.b("", 0) + docOleObject.OleStorageName);
		}
		else
		{
			writer.ᜃ(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			writer.ᜂ(BookmarkStart.b("", 0), false);
			writer.ᜈ(BookmarkStart.b("", 0), BookmarkStart.b("", 0) + '\\'.ToString() + '\\'.ToString() + BookmarkStart.b("", 0));
		}
		writer.ᜐ();
	}

	/// <summary>
	/// A shape without OleFormat writes nothing. The picture bytes are copied into a new stream and
	/// stored through DocPackage.ᜀ, whose returned string is written as the image reference.
	/// </summary>
	private void WriteOleControl(ShapeObject shape)
	{
		DocOleObject docOleObject = shape.OleFormat;
		if (docOleObject == null)
		{
			return;
		}
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(docOleObject.OlePicture.ImageBytes, 0, docOleObject.OlePicture.ImageBytes.Length);
		string image = DocPackage.ᜀ(BookmarkStart.b("", 5), BookmarkStart.b("", 5), memoryStream);
		writer.ᜊ(BookmarkStart.b("", 5));
		writer.ᜃ(BookmarkStart.b("", 5), image);
		// Floating shapes add rp.ᜁ's value and one fixed attribute. Size always comes from
		// UnitConverter.jxk on Width and Height.
		if (!shape.IsInline)
		{
			writer.ᜃ(BookmarkStart.b("", 5), rp.ᜁ((WelriTec.Fields.Shape.ShapeBase)shape));
			writer.ᜃ(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		}
		writer.ᜀ(BookmarkStart.b("", 5), UnitConverter.jxk(shape.Width));
		writer.ᜀ(BookmarkStart.b("", 5), UnitConverter.jxk(shape.Height));
		writer.ᜃ(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		writer.ᜐ();
	}

	private void WriteShapeHyperlink(ShapeObject shape)
	{
		// Starts a hyperlink from the shape's address, sub-address, target and screen tip.
		// LeaveShapeObject ends it under the same IsHyperlinkedInline test.
		WriteHyperlinkStart(shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.Target, shape.ScreenTip);
	}

	private void WriteHyperlinkStart(string address, string subAddress, string target, string screenTip)
	{
		// All four attributes are passed to the writer unconditionally, whatever their values. The
		// opening is left to WriteHyperlinkEnd.
		writer.ᜊ(BookmarkStart.b("", 17));
		writer.ᜃ(BookmarkStart.b("", 17), address);
		writer.ᜃ(BookmarkStart.b("", 17), subAddress);
		writer.ᜃ(BookmarkStart.b("", 17), target);
		writer.ᜃ(BookmarkStart.b("", 17), screenTip);
	}

	private void WriteHyperlinkEnd()
	{
		// Called from LeaveShapeObject under the same IsHyperlinkedInline test as
		// WriteShapeHyperlink.
		writer.ᜇ(BookmarkStart.b("", 1));
	}

	/// <summary>
	/// Writes one field char run. A null mark means a field begin, and its format comes from the
	/// field with a null run attribute source; a mark supplies its own format and uses itself as
	/// the source.
	/// </summary>
	private void WriteFieldMark(FieldMark mark, Field field)
	{
		if (mark == null)
		{
			WriteRevisionStart(field.CharacterFormat);
			runWriter.ᜀ(field.CharacterFormat, (IRunAttrSource)null, false);
		}
		else
		{
			WriteRevisionStart(mark.CharacterFormat);
			runWriter.ᜀ(mark.CharacterFormat, (IRunAttrSource)mark, false);
		}
		string fieldCharType = BookmarkStart.b("", 17);
		if (mark != null)
		{
			switch (mark.Type)
			{
			case FieldMarkType.FieldSeparator:
				fieldCharType = BookmarkStart.b("", 17);
				// A separator replaces the top stack entry with the separator type and lowers
				// fieldDepth.
				if (fieldTypeStack.Count > 0)
				{
					fieldTypeStack.Pop();
				}
				fieldTypeStack.Push(fieldCharType);
				fieldDepth--;
				break;
			case FieldMarkType.FieldEnd:
				fieldCharType = BookmarkStart.b("", 17);
				// An end pops the top entry and lowers fieldDepth only when that entry equals the
				// compared type.
				if (fieldTypeStack.Count > 0 && (string)fieldTypeStack.Pop() == BookmarkStart.b("", 17))
				{
					fieldDepth--;
				}
				break;
			}
		}
		else
		{
			// A field begin pushes its type and raises fieldDepth.
			fieldCharType = BookmarkStart.b("", 17);
			fieldTypeStack.Push(fieldCharType);
			fieldDepth++;
		}
		// The run writer learns whether any field is still open.
		runWriter.ᜀ(fieldDepth != 0);
		writer.ᜁ(BookmarkStart.b("", 17), new object[] { BookmarkStart.b("", 17), fieldCharType });
		// The dirty and locked flags are written only for a field begin, and only without the
		// helper.
		if (mark == null && DocPackage.ᜁ() == null)
		{
			writer.ᜃ(BookmarkStart.b("", 17), field.IsDirty);
			writer.ᜃ(BookmarkStart.b("", 17), field.IsLocked);
		}
		// Runs for marks too: field is null then, the FormField cast yields null, and nothing is
		// added.
		this.WriteFormFieldData(field);
		writer.ᜐ();
		runWriter.ᜃ();
		// A mark is finished once its run ends. A field begin goes on to write its code as a text
		// run.
		if (mark != null)
		{
			WriteRevisionEnd(mark.CharacterFormat);
			return;
		}
		// Field.Text is overwritten before the field is visited as a text range. TOC fields get a
		// fixed prefix plus FormattingString, and other fields, except text-input form fields, get
		// Code.
		if (field.Type == FieldType.FieldTOC)
		{
			field.Text = BookmarkStart.b("", 17) + field.FormattingString;
		}
		else if (field.Type != FieldType.FieldFormTextInput)
		{
			field.Text = field.Code;
		}
		// Text-input form fields keep their Text; a temporary TextRange holding Code with the
		// field's format is visited instead.
		if (field.Type == FieldType.FieldFormTextInput)
		{
			TextRange textRange = new TextRange((IDocument)field.Document, field.Code, field.CharacterFormat);
			VisitTextRange(textRange);
			return;
		}
		VisitTextRange(field);
	}

	private void WriteFormFieldData(Field field)
	{
		FormField formField = field as FormField;
		if (formField == null)
		{
			return;
		}
		writer.ᜊ(BookmarkStart.b("", 18));
		writer.ᜀ((Stream)formField.ᜄ());
		writer.ᜐ();
	}

	private void WriteBreak(Break breakItem)
	{
		// A CR break writes a fixed pair of nested openings and returns. Other breaks write their
		// type inside a second opening.
		writer.ᜊ(BookmarkStart.b("", 17));
		if (breakItem.IsCrBreak)
		{
			writer.ᜊ(BookmarkStart.b("", 17));
			writer.ᜐ();
			writer.ᜐ();
			return;
		}
		writer.ᜊ(BookmarkStart.b("", 17));
		switch (breakItem.BreakType)
		{
		case BreakType.PageBreak:
			writer.ᜃ(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
			break;
		case BreakType.ColumnBreak:
			writer.ᜃ(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
			break;
		case BreakType.LineBreak:
			// A line break adds its two clear attributes only when ClearType is non-zero;
			// otherwise it writes no attribute.
			if (breakItem.ClearType != 0)
			{
				writer.ᜃ(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
				writer.ᜃ(BookmarkStart.b("", 17), ClearTypeConverter.ᜀ(breakItem.ClearType));
			}
			break;
		}
		writer.ᜐ();
		writer.ᜐ();
	}

	private void WriteSymbol(WelriTec.Fields.Symbol symbol)
	{
		WriteRevisionStart(symbol.CharacterFormat);
		runWriter.ᜀ(symbol.CharacterFormat, (IRunAttrSource)symbol.OwnerParagraph, false);
		writer.ᜊ(BookmarkStart.b("", 15));
		writer.ᜃ(BookmarkStart.b("", 15), symbol.FontName);
		// The character code is written as uppercase hex without padding; for example, 61623
		// becomes "F0B7".
		writer.ᜃ(BookmarkStart.b("", 15), Convert.ToString((int)symbol.Text, 16).ToUpper());
		writer.ᜐ();
		runWriter.ᜃ();
		WriteRevisionEnd(symbol.ahj());
	}

	/// <summary>
	/// Writes one end per queued cell-group id, then clears the list so the next row starts empty.
	/// </summary>
	private void WriteCellGroupBookmarkEnds()
	{
		if (this.cellGroupBookmarkIds.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < this.cellGroupBookmarkIds.Count; i++)
		{
			writer.ᜊ(BookmarkStart.b("", 0));
			writer.ᜃ(BookmarkStart.b("", 0), this.cellGroupBookmarkIds[i].ToString());
			writer.ᜃ(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			writer.ᜐ();
		}
		this.cellGroupBookmarkIds.Clear();
	}

	private void WriteMergeField(MergeField field)
	{
		// ᜁ reports whether it opened something, and the closing call at the end runs only in that
		// case. The content comes from the field's TextItems, or, when there are none, from a
		// temporary TextRange with the field's text and format.
		string text = BuildMergeFieldCode(field);
		bool written = writer.ᜁ(BookmarkStart.b("", 7), new object[] { BookmarkStart.b("", 7), text });
		if (field.TextItems.Count <= 0)
		{
			TextRange textRange = new TextRange((IDocument)field.Document);
			textRange.ApplyCharacterFormat(field.CharacterFormat);
			textRange.Text = field.Text;
			VisitTextRange(textRange);
		}
		else
		{
			int count = field.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				VisitTextRange(field.TextItems[i] as TextRange);
			}
		}
		if (written)
		{
			writer.ᜐ();
		}
	}

	private void WriteHyperlinkField(Field field)
	{
		// Hyperlink fields write their begin through WriteFieldMark, which also writes the code as
		// text, and then a run of their own.
		string value = BookmarkStart.b("", 12) + field.Value;
		WriteFieldMark(null, field);
		runWriter.ᜀ(field.CharacterFormat, (IRunAttrSource)null, false);
		// The prefixed Value is written directly only when the field has no Code.
		if (string.IsNullOrEmpty(field.Code))
		{
			writer.ᜈ(BookmarkStart.b("", 12), value);
		}
		runWriter.ᜃ();
	}

	/// <summary>
	/// Appends Code, then the prefix, the text-before and text-after switches, the date and number
	/// formats in double quotes, the text format switch and finally FormattingString. Empty parts
	/// are left out. For example, a DateFormat "dd.MM" alone gives Code, the switch text around
	/// Backslash, "\"dd.MM\"" and FormattingString.
	/// </summary>
	private string BuildMergeFieldCode(MergeField field)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(field.Code);
		if (field.Prefix != string.Empty)
		{
			stringBuilder.Append(field.Prefix);
			stringBuilder.Append(BookmarkStart.b("", 8));
		}
		if (field.TextBefore != string.Empty)
		{
			stringBuilder.Append(BookmarkStart.b("", 8) + Backslash + BookmarkStart.b("", 8));
			stringBuilder.Append(field.TextBefore);
		}
		if (field.TextAfter != string.Empty)
		{
			stringBuilder.Append(BookmarkStart.b("", 8) + Backslash + BookmarkStart.b("", 8));
			stringBuilder.Append(field.TextAfter);
		}
		if (!string.IsNullOrEmpty(field.DateFormat))
		{
			stringBuilder.Append(BookmarkStart.b("", 8) + Backslash + BookmarkStart.b("", 8));
			stringBuilder.Append(Quote + field.DateFormat + Quote);
		}
		if (!string.IsNullOrEmpty(field.NumberFormat))
		{
			stringBuilder.Append(BookmarkStart.b("", 8) + Backslash + BookmarkStart.b("", 8));
			stringBuilder.Append(Quote + field.NumberFormat + Quote);
		}
		if (field.TextFormat != 0)
		{
			stringBuilder.Append(BookmarkStart.b("", 8) + Backslash + BookmarkStart.b("", 8));
			stringBuilder.Append(GetTextFormatSwitch(field.TextFormat));
		}
		stringBuilder.Append(field.FormattingString);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The four cases map to their switch text, and any other value gives an empty string.
	/// BuildMergeFieldCode calls this only for a non-zero format.
	/// </summary>
	private string GetTextFormatSwitch(TextFormat format)
	{
		string result = "";
		switch (format)
		{
		case TextFormat.Titlecase:
			result = BookmarkStart.b("", 15);
			break;
		case TextFormat.Lowercase:
			result = BookmarkStart.b("", 15);
			break;
		case TextFormat.FirstCapital:
			result = BookmarkStart.b("", 15);
			break;
		case TextFormat.Uppercase:
			result = BookmarkStart.b("", 15);
			break;
		}
		return result;
	}

	/// <summary>
	/// A run is opened around the shape unless the package's ᜄ() is true and the shape is an image
	/// or text box. The choice is pushed so that EndShapeRun ends the run only when one was opened.
	/// </summary>
	private void BeginShapeRun(ShapeObject shape)
	{
		inShapeRun = false;
		if (!((sprṖ)this.DocPackage).ᜄ() || (shape.ShapeType != ShapeType.Image && shape.ShapeType != ShapeType.TextBox))
		{
			inShapeRun = true;
			runWriter.ᜀ(shape.CharacterFormat, (IRunAttrSource)shape, false);
		}
		shapeRunStack.Push(inShapeRun);
		writer.ᜊ(BookmarkStart.b("", 8));
	}

	/// <summary>
	/// The order reverses BeginShapeRun: the shape's opening closes first, then the popped flag
	/// decides whether the run ends.
	/// </summary>
	private void EndShapeRun()
	{
		writer.ᜐ();
		inShapeRun = shapeRunStack.Pop();
		if (inShapeRun)
		{
			runWriter.ᜃ();
		}
	}

	private void WriteParagraphProperties(Paragraph paragraph)
	{
		WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
		// For a paragraph inside a table cell, a clone of the format is changed, so the
		// paragraph's own Format stays as it is.
		TableCell tableCell = paragraph.ᜏ();
		if (tableCell != null)
		{
			format = paragraph.Format.Clone() as WelriTec.Formatting.ParagraphFormat;
			((OwnerHolder)format).ᜀ(paragraph);
			Table table = tableCell.Owner.Owner as Table;
			if (table != null && table.TableStyle != null)
			{
				StyleParagraphProperties tableStyle = table.TableStyle;
				// Each key test guards the property copied right after it. The table style fills
				// after spacing, before spacing and line spacing with its rule, but only where the
				// paragraph has no explicit value.
				if (!paragraph.Format.HasKey(1220) && tableStyle.ᜀ().HasValue(1220))
				{
					format.AfterSpacing = tableStyle.ᜀ().AfterSpacing;
				}
				if (!paragraph.Format.HasKey(1200) && tableStyle.ᜀ().HasValue(1200))
				{
					format.BeforeSpacing = tableStyle.ᜀ().BeforeSpacing;
				}
				if (!paragraph.Format.HasKey(1650) && tableStyle.ᜀ().HasValue(1650))
				{
					format.LineSpacing = tableStyle.ᜀ().LineSpacing;
					format.LineSpacingRule = tableStyle.ᜀ().LineSpacingRule;
				}
				// Paragraph style values are applied after the table style's, so they win where
				// both define one; explicit paragraph values win over both. Paragraph styles are
				// consulted only when the table has a table style.
				if (paragraph.ParaStyle != null)
				{
					IParagraphStyle paraStyle = paragraph.ParaStyle;
					if (!paragraph.Format.HasKey(1220) && paraStyle.ParagraphFormat.HasValue(1220))
					{
						format.AfterSpacing = paraStyle.ParagraphFormat.AfterSpacing;
					}
					if (!paragraph.Format.HasKey(1200) && paraStyle.ParagraphFormat.HasValue(1200))
					{
						format.BeforeSpacing = paraStyle.ParagraphFormat.BeforeSpacing;
					}
					if (!paragraph.Format.HasKey(1650) && paraStyle.ParagraphFormat.HasValue(1650))
					{
						format.LineSpacing = paraStyle.ParagraphFormat.LineSpacing;
						format.LineSpacingRule = paraStyle.ParagraphFormat.LineSpacingRule;
					}
				}
			}
		}
		// List text and font are set only for list paragraphs whose current level has no picture
		// bullet.
		if (paragraph.ListFormat.ListType != ListType.NoList && paragraph.ListFormat.CurrentListLevel != null && paragraph.ListFormat.CurrentListLevel.PicBullet == null)
		{
			listText = paragraph.ListText;
			listFontName = paragraph.ListFormat.CurrentListLevel.CharacterFormat.FontName;
		}
		// listText is visible through CurrentListText only during this call and is cleared
		// straight after.
		bool hasProperties = sprḋ.ᜀ(format, (IWriterContext)this);
		listText = null;
		listFontName = null;
		// The break-character formatter is told, through !hasProperties, that no paragraph
		// properties were written yet. Its result joins hasProperties.
		bool hasBreakFormat = CharacterFormatWriter.ᜀ(paragraph.BreakCharacterFormat, (IRunAttrSource)paragraph, !hasProperties, (IWriterContext)this);
		hasProperties = hasProperties || hasBreakFormat;
		// The last paragraph of a section that is not the last one carries the section properties.
		// If nothing was written so far, an opening is made first so there is a block to hold
		// them.
		if (paragraph == lastParagraph && !currentSection.IsLastChild)
		{
			if (!hasProperties)
			{
				writer.ᜊ(BookmarkStart.b("", 7));
				hasProperties = true;
			}
			sprḤ.ᜁ(currentSection, this);
		}
		// The final ᜇ call runs only when some property was written.
		if (hasProperties)
		{
			writer.ᜇ(BookmarkStart.b("", 7));
		}
	}

	private void WriteRevisionStart(WelriTec.Formatting.CharacterFormat format)
	{
		// Ids come from the helper's ᝫ() when the context flag is set, and from NextId otherwise.
		// Insert and delete revisions each get their own id.
		bool flag = ((IWriterContext)this).ᜂ();
		if (format.HasInsertRevision)
		{
			string insertId = flag ? DocPackage.ᜁ().ᝫ() : NextId().ToString();
			writer.ᜀ(format.InsertRevision, insertId, flag);
		}
		if (format.HasDeleteRevision)
		{
			string deleteId = flag ? DocPackage.ᜁ().ᝫ() : NextId().ToString();
			writer.ᜀ(format.DeleteRevision, deleteId, flag);
		}
	}

	private void WriteRevisionEnd(WelriTec.Formatting.CharacterFormat format)
	{
		// Each revision present on the format is ended with the context flag, mirroring
		// WriteRevisionStart.
		if (format.HasInsertRevision)
		{
			writer.ᜀ(format.InsertRevision.ᜂ(), ((IWriterContext)this).ᜂ());
		}
		if (format.HasDeleteRevision)
		{
			writer.ᜀ(format.DeleteRevision.ᜂ(), ((IWriterContext)this).ᜂ());
		}
	}

	/// <summary>
	/// True only for inline OLE controls whose OleFormat holds an OLE object.
	/// </summary>
	private static bool IsInlineOleControl(ShapeObject shape)
	{
		if (!shape.IsInline)
		{
			return false;
		}
		if (!shape.IsOleControl)
		{
			return false;
		}
		return shape.OleFormat.OleObject != null;
	}

	/// <summary>
	/// Both IWriterContext ᜀ lookups, by number and by name, pass straight through to DocPackage.ᜁ.
	/// </summary>
	string IWriterContext.ᜀ(int id)
	{
		return DocPackage.ᜁ(id);
	}

	string IWriterContext.ᜀ(string name)
	{
		return DocPackage.ᜁ(name);
	}

	[System.Runtime.CompilerServices.SpecialName]
	DocumentWriter IWriterContext.ᜁ()
	{
		return writer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool IWriterContext.ᜂ()
	{
		return contextFlag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	void IWriterContext.ᜀ(bool value)
	{
		contextFlag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Document IWriterContext.ᜀ()
	{
		return document;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	int IWriterContext.ᜃ()
	{
		return contextCounter++;
	}

	/// <summary>
	/// Writes the specified header or footer.
	/// </summary>
	/// <param name="headerFooter">The header or footer.</param>
	void IWriterContext.ᜀ(HeaderFooter headerFooter)
	{
		// Headers and footers open one of two element names according to IsHeader and write their
		// type. They then walk their content with this same visitor before closing.
		this.writer.ᜊ((!headerFooter.IsHeader) ? BookmarkStart.b("", 9) : BookmarkStart.b("", 9));
		this.writer.ᜃ(BookmarkStart.b("", 9), EnumConverter.ᜀ(headerFooter.Type, false));
		headerFooter.Accept(this);
		this.writer.ᜐ();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void WriteFootnoteOptions(AttrCollection attributes, bool flag)
	{
		// For FootEndnoteOptions, non-default options are written once, as footnote options when
		// OptionsType is 0 and as endnote options when it is Endnote.
		if (attributes is FootEndnoteOptions)
		{
			FootEndnoteOptions options = attributes as FootEndnoteOptions;
			if (!attributes.IsDefault && options.OptionsType == 0)
			{
				FootnoteWriter.ᜀ(this, FootnoteType.Footnote, attributes, flag);
			}
			if (!attributes.IsDefault && options.OptionsType == FootnoteType.Endnote)
			{
				FootnoteWriter.ᜀ(this, FootnoteType.Endnote, attributes, flag);
			}
			return;
		}
		// An AttributeWriter supplies footnote and endnote options separately; each is written
		// only when it is non-default and has the matching type. Any other attribute collection
		// writes nothing.
		AttributeWriter attributeWriter = (object)attributes as AttributeWriter;
		if (attributeWriter == null)
		{
			return;
		}
		FootEndnoteOptions footnoteOptions = attributeWriter.lqu();
		if (!footnoteOptions.IsDefault && footnoteOptions.OptionsType == 0)
		{
			FootnoteWriter.ᜀ(this, FootnoteType.Footnote, footnoteOptions, flag);
		}
		FootEndnoteOptions endnoteOptions = attributeWriter.ᜯ();
		if (!endnoteOptions.IsDefault && endnoteOptions.OptionsType == FootnoteType.Endnote)
		{
			FootnoteWriter.ᜀ(this, FootnoteType.Endnote, endnoteOptions, flag);
		}
	}

	/// <summary>
	/// Non-null only while WriteParagraphProperties writes a list paragraph's format.
	/// </summary>
	internal string CurrentListText
	{
		get
		{
			return this.listText;
		}
	}

	internal string CurrentListFontName
	{
		get
		{
			return this.listFontName;
		}
	}

	/// <summary>
	/// Read by WriteDocument to add one extra root attribute pair.
	/// </summary>
	internal bool IsBodyComplete
	{
		get
		{
			return this.bodyComplete;
		}
		set
		{
			this.bodyComplete = value;
		}
	}
}
