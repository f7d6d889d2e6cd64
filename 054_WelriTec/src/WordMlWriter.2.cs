/*
 * Writes a Document model out as one XML stream by walking the document tree as a visitor. Each
 * entry point applies shape z-order, builds an XmlWriter2 and a ContextProvider over the same
 * stream, and resets the per-write state before anything is written. The public constructor only
 * prepares this state and sets alt-chunk mode; IWriterFactory.Write and Save go on to call
 * WriteDocument. WriteDocument writes the root attributes and the document-wide parts, then visits
 * each section; the Visit* callbacks open elements when the traversal enters a node and close them
 * when it leaves. Shared state connects the starts and ends: NextId numbers bookmarks, comments
 * and revisions, bookmarkIds, permissionIds and commentIds let end markers reuse the ids of their
 * starts, fieldStack and fieldDepth track field nesting, and runFormatStack pairs the starts and
 * ends of top-level shapes.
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
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordMlWriter : DocumentVisitor, IWriterFactory, IWriterContext
{
	/// <summary>
	/// Pre-incremented by NextImageId, so the first picture-bullet image id is 1.
	/// </summary>
	private int imageIdCounter;

	/// <summary>
	/// Records whether WriteTopLevelShapeStart opened a run for the current shape; each value is
	/// also pushed onto runFormatStack so nested shapes restore their own flag.
	/// </summary>
	private bool runFormatOpened;

	private RunWriter runWriter;

	/// <summary>
	/// Supplies the source document, options, namespace settings, style ids, binary parts and the
	/// optional alt-chunk writer; every visitor method reads it.
	/// </summary>
	internal ContextProvider context;

	private XmlWriter2 writer;

	/// <summary>
	/// Maps a list override style name to the override id assigned in WriteListOverrides;
	/// GetListStyleIndex reads it. It is created only in WriteLists, and only when the document has
	/// list styles.
	/// </summary>
	private Dictionary<string, int> listOverrideIds;

	/// <summary>
	/// The last paragraph of the section being written; WriteParagraphProperties compares against
	/// it so that it can embed the section properties of a section that is not the last one.
	/// </summary>
	private Paragraph lastParagraph;

	private Section currentSection;

	/// <summary>
	/// Bookmark name to output id. A later start with the same name replaces the id, so an end
	/// marker pairs with the most recent start of that name.
	/// </summary>
	private IDictionary bookmarkIds;

	/// <summary>
	/// Bookmark name to its start object, for table-column bookmarks only, so that the matching end
	/// can repeat the same column range.
	/// </summary>
	private IDictionary columnBookmarks;

	/// <summary>
	/// Holds the char-type strings pushed at a field begin or separator; WriteFieldChar pops it at
	/// separators and ends.
	/// </summary>
	private Stack fieldStack;

	/// <summary>
	/// Number of open field begins not yet balanced; a non-zero value is passed to runWriter as
	/// "inside field".
	/// </summary>
	private int fieldDepth;

	private Document document;

	/// <summary>
	/// Post-incremented by NextId, so the first id handed out is 0.
	/// </summary>
	private int idCounter;

	/// <summary>
	/// Set only while WriteParagraphProperties runs ParagraphFormatWriter.WriteProperties, and
	/// reset to null right after; exposed through CurrentListText.
	/// </summary>
	private string currentListText;

	private string currentListFontName;

	/// <summary>
	/// Set for each shape in VisitShapeStart and read in VisitShapeEnd to restore shape attribute
	/// 4155 after a temporary change.
	/// </summary>
	private bool isOoxmlControl;

	/// <summary>
	/// When true, WriteDocument registers and writes one more root namespace pair; set through
	/// SetWritingFlag.
	/// </summary>
	private bool isWritingFlag;

	/// <summary>
	/// Backing field for IWriterContext.IsInRevision, which decides where revision ids come from
	/// and is passed on to text and revision writers.
	/// </summary>
	private bool isInRevision;

	/// <summary>
	/// Image id string to picture-bullet image; RegisterImage uses it so that one image is written
	/// only once.
	/// </summary>
	private Dictionary<string, EmbeddedImage> pictureBullets = new Dictionary<string, EmbeddedImage>();

	/// <summary>
	/// Stack of runFormatOpened values, one per open top-level shape, popped in
	/// WriteTopLevelShapeEnd.
	/// </summary>
	private Stack<bool> runFormatStack = new Stack<bool>();

	/// <summary>
	/// Permission Id to its numeric output id; a later start with the same Id replaces the value.
	/// </summary>
	private Dictionary<string, int> permissionIds = new Dictionary<string, int>();

	/// <summary>
	/// Ids of cell-group bookmark ends met inside a row; they are written after the row element
	/// closes and then cleared.
	/// </summary>
	private List<int> cellGroupBookmarkIds = new List<int>();

	/// <summary>
	/// Source comment id to output id, so the comment and its start and end marks share one id
	/// whatever order they are visited in.
	/// </summary>
	private readonly Hashtable commentIds = new Hashtable();

	/// <summary>
	/// Single-character strings used when merge-field switches and OLE link paths are built.
	/// </summary>
	internal readonly string backslash = '\\'.ToString();

	internal readonly string quote = '"'.ToString();

	/// <summary>
	/// Starts at 1 and is pre-incremented, so the first permission id written is 2.
	/// </summary>
	private int permissionIdCounter = 1;

	/// <summary>
	/// Leaves the writer, context and per-write collections unassigned; IWriterFactory.Write or
	/// Save must run before any visitor method is used.
	/// </summary>
	public WordMlWriter()
	{
	}

	/// <summary>
	/// Prepares a writer in alt-chunk mode with export options but does not write anything;
	/// WriteDocument is not called here.
	/// </summary>
	public WordMlWriter(Document document, Stream stream, ExportOptions options)
	{
		// Z-order is applied to the document before the XML writer is created, so shapes are
		// already ordered when they are visited.
		FileFormatInfo formatInfo = FileFormatInfo.FromFormat(FileFormat.WordML);
		ShapeZOrderer zOrderer = new ShapeZOrderer(document, stream, string.Empty, formatInfo);
		zOrderer.ApplyZOrder();
		this.document = document;
		writer = new XmlWriter2(stream, zOrderer.Format.GetWriterSettings());
		context = new ContextProvider(zOrderer, document, writer, options);
		// Alt-chunk mode makes VisitField, VisitFieldMark and VisitShapeStart hand items to the
		// alt-chunk writer whenever the context has one.
		context.SetAltChunkMode(true);
		runWriter = new RunWriter(this);
		fieldStack = new Stack();
		fieldDepth = 0;
		columnBookmarks = CollectionFactory.CreateDictionary();
		bookmarkIds = CollectionFactory.CreateDictionary();
	}

	/// <summary>
	/// Takes the document and stream from the z-orderer, resets all per-write state, writes the
	/// whole document and returns a WriterResult.
	/// </summary>
	WriterResult IWriterFactory.Write(ShapeZOrderer zOrderer)
	{
		zOrderer.ApplyZOrder();
		document = zOrderer.Document;
		writer = new XmlWriter2(zOrderer.Stream, zOrderer.Format.GetWriterSettings());
		context = new ContextProvider(zOrderer, writer);
		runWriter = new RunWriter(this);
		fieldStack = new Stack();
		fieldDepth = 0;
		columnBookmarks = CollectionFactory.CreateDictionary();
		bookmarkIds = CollectionFactory.CreateDictionary();
		WriteDocument();
		return new WriterResult(BookmarkStart.b("", 16));
	}

	/// <summary>
	/// Same setup as the public constructor, but without options and without alt-chunk mode,
	/// followed by WriteDocument.
	/// </summary>
	public void Save(Document document, Stream stream)
	{
		FileFormatInfo formatInfo = FileFormatInfo.FromFormat(FileFormat.WordML);
		ShapeZOrderer zOrderer = new ShapeZOrderer(document, stream, string.Empty, formatInfo);
		zOrderer.ApplyZOrder();
		this.document = document;
		writer = new XmlWriter2(stream, zOrderer.Format.GetWriterSettings());
		context = new ContextProvider(zOrderer, document, writer);
		runWriter = new RunWriter(this);
		fieldStack = new Stack();
		fieldDepth = 0;
		columnBookmarks = CollectionFactory.CreateDictionary();
		bookmarkIds = CollectionFactory.CreateDictionary();
		WriteDocument();
	}

	/// <summary>
	/// FileMode.Create truncates an existing file. The stream is flushed before the using block
	/// disposes it.
	/// </summary>
	public void SaveToFile(Document document, string fileName)
	{
		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			Save(document, stream);
			stream.Flush();
		}
	}

	/// <summary>
	/// Writes the root attributes first and then the parts in a fixed order: properties, settings,
	/// theme, lists, styles, OLE data, binary data, background, options and finally the body
	/// element holding every section. WriteLists runs before the styles and sections so that
	/// listOverrideIds is filled before later writers ask for list indexes.
	/// </summary>
	private void WriteDocument()
	{
		writer.WriteStartDocument();
		// Each RegisterPrefix call is followed by a WriteAttribute call, so the underlying XML
		// writer knows the prefix before the matching attribute is written.
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		// Adds one more prefix and attribute pair only when SetWritingFlag(true) was called before
		// writing.
		if (IsWritingFlag)
		{
			writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
			writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}
		// Writes the namespaces collected in the context's namespace settings, after the fixed
		// ones.
		WriteNamespaces();
		// Three root attributes whose values are chosen by whether the document has macros, an OLE
		// object, and OLE controls.
		writer.WriteAttribute(BookmarkStart.b("", 12), HasMacros(document) ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), context.GetDocument().HasDocOleObject ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), context.GetNamespaceSettings().HasOleControls ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12));
		writer.GetXmlWriter().RegisterPrefix(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		// Raw text is written only when the context options report HasComment.
		if (context.GetOptions().HasComment())
		{
			writer.GetXmlWriter().WriteRaw(string.Format(BookmarkStart.b("", 12), BookmarkStart.b("", 12)));
		}
		DocumentPropertiesWriter.Write(document, writer, false);
		SettingsWriter.Write(document, writer);
		ThemeWriter.Write(document, writer, false);
		WriteLists();
		WriteStyles();
		WriteOleData();
		WriteDocumentBinaryData();
		WriteBackground(document.Background, writer, context);
		DocumentOptionsWriter.Write(this);
		writer.WriteStartElement(BookmarkStart.b("", 12));
		// Every top-level child is cast to Section; a child of any other type throws
		// InvalidCastException.
		for (DocumentObject child = document.FirstChild; child != null; child = (DocumentObject)child.NextSibling)
		{
			WriteSection((Section)child);
		}
		writer.WriteEndElement();
		// Closing the writer ends the document; nothing can be written after this.
		writer.Close();
	}

	/// <summary>
	/// For each namespace URI the attribute name is formatted from a prefix and the URI's index;
	/// the prefix depends on whether the namespace has a schema location registered.
	/// </summary>
	private void WriteNamespaces()
	{
		foreach (DictionaryEntry entry in context.GetNamespaceSettings().NamespaceIndexes)
		{
			string namespaceUri = (string)entry.Key;
			int index = (int)entry.Value;
			string prefix = context.GetNamespaceSettings().SchemaLocations[namespaceUri] != null ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16);
			writer.WriteAttribute(string.Format(BookmarkStart.b("", 16), prefix, index), namespaceUri);
		}
	}

	/// <summary>
	/// currentSection and lastParagraph must be set before the body is visited, because
	/// WriteParagraphProperties reads both. lastParagraph is null when the last body item is not a
	/// Paragraph.
	/// </summary>
	private void WriteSection(Section section)
	{
		currentSection = section;
		lastParagraph = section.Body.LastParagraph as Paragraph;
		writer.WriteStartElement(BookmarkStart.b("", 5));
		section.Body.Accept(this);
		// The last section writes its properties after its body; every other section gets them
		// inside its last paragraph through WriteParagraphProperties.
		if (currentSection.IsLastChild)
		{
			SectionWriter.Write(currentSection, this);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The table style is applied before any format is written, so the table and row formats
	/// already carry the style's values. Tables with an empty style name are written as they are.
	/// </summary>
	public override VisitorAction VisitTableStart(Table table)
	{
		if (!string.IsNullOrEmpty(table.TableStyleName))
		{
			table.ApplyTableStyle();
		}
		writer.WriteStartElement(BookmarkStart.b("", 12));
		// The flags true, false mark this as table-level formatting, not row formatting and not
		// style formatting.
		RowFormatWriter.Write(table.TableFormat, true, false, this);
		TableGridWriter.Write(writer, table);
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitTableEnd(Table table)
	{
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitRowStart(TableRow row)
	{
		writer.WriteStartElement(BookmarkStart.b("", 19));
		RowFormatWriter.Write(row.RowFormat, false, false, this);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Cell-group bookmark ends collected while the row was visited are written only after the row
	/// element closes.
	/// </summary>
	public override VisitorAction VisitRowEnd(TableRow row)
	{
		writer.WriteEndElement();
		WriteCellGroupBookmarkEnds();
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitCellStart(TableCell cell)
	{
		writer.WriteStartElement(BookmarkStart.b("", 2));
		CellFormatWriter.Write(cell.CellFormat, this);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Math objects are not written, but the traversal still continues into their children.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override VisitorAction VisitIgnoredStart(MathObject mathObject)
	{
		return VisitorAction.Continue;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override VisitorAction VisitIgnoredEnd(MathObject mathObject)
	{
		return VisitorAction.Continue;
	}

	/// <summary>
	/// A cell with no children still gets a minimal body: three nested elements are opened, the
	/// innermost gets one attribute and is closed, the cell's character format is written into the
	/// middle one, and then the remaining two are closed before the cell itself.
	/// </summary>
	public override VisitorAction VisitCellEnd(TableCell cell)
	{
		if (cell.Count == 0)
		{
			writer.WriteStartElement(BookmarkStart.b("", 19));
			writer.WriteStartElement(BookmarkStart.b("", 19));
			writer.WriteStartElement(BookmarkStart.b("", 19));
			writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
			writer.WriteEndElement();
			RunFormatWriter.Write(cell.CharacterFormat, null, this);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Data binding is refreshed before the cell is written, so the cell content reflects the bound
	/// values.
	/// </summary>
	public override VisitorAction VisitSdtCellStart(StructureDocumentTagCell cell)
	{
		cell.UpdateDataBinding();
		writer.WriteStartElement(BookmarkStart.b("", 15));
		CellFormatWriter.Write(cell.CellFormat, this);
		return base.VisitSdtCellStart(cell);
	}

	public override VisitorAction VisitSdtCellEnd(StructureDocumentTagCell cell)
	{
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The row element is opened only when the first child is not itself an SDT row. VisitSdtRowEnd
	/// repeats the same test so that opens and closes stay balanced; an empty row writes nothing.
	/// </summary>
	public override VisitorAction VisitSdtRowStart(StructureDocumentTagRow row)
	{
		row.UpdateDataBinding();
		if (row.ChildObjects.Count > 0 && !(row.ChildObjects[0] is StructureDocumentTagRow))
		{
			writer.WriteStartElement(BookmarkStart.b("", 14));
			RowFormatWriter.Write(row.RowFormat, false, false, this);
		}
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitSdtRowEnd(StructureDocumentTagRow row)
	{
		if (row.ChildObjects.Count > 0 && !(row.ChildObjects[0] is StructureDocumentTagRow))
		{
			writer.WriteEndElement();
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Inline and block SDTs produce no element here; only their data binding is refreshed before
	/// their children are visited.
	/// </summary>
	public override VisitorAction VisitSdtInline(StructureDocumentTagInline sdt)
	{
		sdt.UpdateDataBinding();
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitSdt(StructureDocumentTag sdt)
	{
		sdt.UpdateDataBinding();
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitParagraphStart(Paragraph paragraph)
	{
		writer.WriteStartElement(BookmarkStart.b("", 3));
		WriteParagraphProperties(paragraph);
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitParagraphEnd(Paragraph paragraph)
	{
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// In alt-chunk mode the field goes to the alt-chunk writer. For a hyperlink, SkipDocxItem is
	/// set on every item in its range. Otherwise merge fields and hyperlinks get their own writers,
	/// and every other type is written as a field-begin char.
	/// </summary>
	public override VisitorAction VisitField(Field field)
	{
		if (context != null && context.IsAltChunkMode() && context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().WriteItem(field);
			if (field.Type == FieldType.FieldHyperlink)
			{
				foreach (ParagraphBase item in field.Range)
				{
					item.SkipDocxItem = true;
				}
			}
			return VisitorAction.Continue;
		}
		FieldType type = field.Type;
		if (type == FieldType.FieldMergeField)
		{
			WriteMergeField(field as MergeField);
		}
		else if (type == FieldType.FieldHyperlink)
		{
			WriteHyperlinkField(field);
		}
		else
		{
			WriteFieldChar(null, field);
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Field separators and field ends go through the same field-char path as field begins, with
	/// the mark instead of the field.
	/// </summary>
	public override VisitorAction VisitFieldMark(FieldMark fieldMark)
	{
		if (context != null && context.IsAltChunkMode() && context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().WriteItem(fieldMark);
			return VisitorAction.Continue;
		}
		WriteFieldChar(fieldMark, null);
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitBreak(Break breakItem)
	{
		WriteBreak(breakItem);
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitSymbol(Symbol symbol)
	{
		WriteSymbol(symbol);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The alt-chunk check here looks only at GetAltChunkWriter, not at IsAltChunkMode. Each start
	/// takes a fresh id from the shared NextId counter.
	/// </summary>
	public override VisitorAction VisitBookmarkStart(BookmarkStart bookmark)
	{
		if (context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().Write(bookmark);
			return VisitorAction.Continue;
		}
		int id = ((IWriterContext)this).NextId();
		if (bookmarkIds.Contains(bookmark.Name))
		{
			bookmarkIds[bookmark.Name] = id;
		}
		else
		{
			bookmarkIds.Add(bookmark.Name, id);
		}
		writer.WriteStartElement(BookmarkStart.b("", 4));
		writer.WriteAttribute(BookmarkStart.b("", 4), id);
		writer.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
		writer.WriteAttribute(BookmarkStart.b("", 4), bookmark.Name);
		// For a table-column bookmark, ColumnFirst and ColumnLast come from attribute 243 as
		// "first,last". For example "2,4" gives 2 and 4, "3" gives 3 and -1, and an empty value
		// gives -1 for both.
		if (bookmark.IsTableColumnBookmark)
		{
			columnBookmarks.Add(bookmark.Name, bookmark);
			writer.WriteAttribute(BookmarkStart.b("", 4), bookmark.ColumnFirst);
			writer.WriteAttribute(BookmarkStart.b("", 4), bookmark.ColumnLast);
		}
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// An end with an unknown name writes nothing. A cell-group end is deferred: its id is queued
	/// and written by WriteCellGroupBookmarkEnds after the row closes.
	/// </summary>
	public override VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd)
	{
		if (context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().Write(bookmarkEnd);
			return VisitorAction.Continue;
		}
		if (bookmarkEnd.IsCellGroupBkmk)
		{
			cellGroupBookmarkIds.Add((int)bookmarkIds[bookmarkEnd.Name]);
			return VisitorAction.Continue;
		}
		if (!bookmarkIds.Contains(bookmarkEnd.Name))
		{
			return VisitorAction.Continue;
		}
		writer.WriteStartElement(BookmarkStart.b("", 13));
		writer.WriteAttribute(BookmarkStart.b("", 13), (int)bookmarkIds[bookmarkEnd.Name]);
		writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		// A column range is repeated only when the start was registered as a table-column
		// bookmark; for any other name the lookup yields null.
		BookmarkStart bookmarkStart = (BookmarkStart)columnBookmarks[bookmarkEnd.Name];
		if (bookmarkStart != null)
		{
			writer.WriteAttribute(BookmarkStart.b("", 13), bookmarkStart.ColumnFirst);
			writer.WriteAttribute(BookmarkStart.b("", 13), bookmarkStart.ColumnLast);
		}
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Each start gets a new id, even when the same permission Id was seen before. The editor
	/// group, displacement and editor attributes are written only when set, and the column
	/// attributes only when they are 0 or more.
	/// </summary>
	public override VisitorAction VisitPermissionStart(PermissionStart permission)
	{
		if (context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().Write(permission);
			return VisitorAction.Continue;
		}
		string permissionKey = permission.Id;
		int id = NextPermissionId();
		if (permissionIds.ContainsKey(permission.Id))
		{
			permissionIds[permissionKey] = id;
		}
		else
		{
			permissionIds.Add(permissionKey, id);
		}
		writer.WriteStartElement(BookmarkStart.b("", 12));
		writer.WriteAttributeString(BookmarkStart.b("", 12), id.ToString());
		if (permission.EditorGroup != EditingGroup.None)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 12), GetEditingGroupName(permission.EditorGroup));
		}
		if (permission.DisplacedByCustomXml != DisplacedByCustomXml.None)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 12), GetDisplacedByCustomXmlName(permission.DisplacedByCustomXml));
		}
		if (!string.IsNullOrEmpty(permission.Editor) && !permission.Editor.Equals(""))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 12), permission.Editor);
		}
		if (permission.ColumnFirst >= 0)
		{
			writer.WriteAttribute(BookmarkStart.b("", 12), permission.ColumnFirst);
		}
		if (permission.ColumnLast >= 0)
		{
			writer.WriteAttribute(BookmarkStart.b("", 12), permission.ColumnLast);
		}
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// An end whose Id had no start is skipped. Otherwise the end reuses the id stored at its
	/// start.
	/// </summary>
	public override VisitorAction VisitPermissionEnd(PermissionEnd permissionEnd)
	{
		if (context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().Write(permissionEnd);
			return VisitorAction.Continue;
		}
		if (!permissionIds.ContainsKey(permissionEnd.Id))
		{
			return VisitorAction.Continue;
		}
		writer.WriteStartElement(BookmarkStart.b("", 6));
		writer.WriteAttribute(BookmarkStart.b("", 6), permissionIds[permissionEnd.Id]);
		if (permissionEnd.DisplacedByCustomXml != DisplacedByCustomXml.None)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 6), GetDisplacedByCustomXmlName(permissionEnd.DisplacedByCustomXml));
		}
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	private int NextPermissionId()
	{
		return ++permissionIdCounter;
	}

	/// <summary>
	/// Returns an empty string for None or any unlisted group; the caller calls it only when the
	/// group is not None.
	/// </summary>
	private string GetEditingGroupName(EditingGroup group)
	{
		switch (group)
		{
		case EditingGroup.Administrators:
			return BookmarkStart.b("", 13);
		case EditingGroup.Contributors:
			return BookmarkStart.b("", 13);
		case EditingGroup.Current:
			return BookmarkStart.b("", 13);
		case EditingGroup.Editors:
			return BookmarkStart.b("", 13);
		case EditingGroup.Everyone:
			return BookmarkStart.b("", 13);
		case EditingGroup.Owners:
			return BookmarkStart.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// Returns an empty string for None; callers call it only when displacement is set.
	/// </summary>
	private string GetDisplacedByCustomXmlName(DisplacedByCustomXml displaced)
	{
		switch (displaced)
		{
		case DisplacedByCustomXml.Next:
			return BookmarkStart.b("", 3);
		case DisplacedByCustomXml.Prev:
			return BookmarkStart.b("", 3);
		default:
			return "";
		}
	}

	/// <summary>
	/// PrepareForSave runs before any output. A top-level group is first wrapped in a run and
	/// container by WriteTopLevelShapeStart.
	/// </summary>
	public override VisitorAction VisitShapeGroupStart(ShapeGroup group)
	{
		group.PrepareForSave();
		if (group.IsTopLevel)
		{
			WriteTopLevelShapeStart((ShapeObject)group);
		}
		ShapeWriter.WriteShapeStart(group, writer, context);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Closes in reverse order of VisitShapeGroupStart: the shape end, the shape element, then the
	/// top-level wrapper.
	/// </summary>
	public override VisitorAction VisitShapeGroupEnd(ShapeGroup group)
	{
		ShapeWriter.WriteShapeEnd(group, writer);
		writer.WriteEndElement();
		if (group.IsTopLevel)
		{
			WriteTopLevelShapeEnd();
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The revision wrapper is opened first so that it encloses the hyperlink, the run and the
	/// shape. An OOXML control is temporarily given ShapeType.Image through attribute 4155;
	/// VisitShapeEnd sets it back to OleControl.
	/// </summary>
	public override VisitorAction VisitShapeStart(ShapeObject shape)
	{
		WriteRevisionStart(shape.CharacterFormat);
		if (shape.IsOoxmlControl)
		{
			isOoxmlControl = true;
			shape.SetShapeAttribute(4155, ShapeType.Image);
		}
		else
		{
			isOoxmlControl = false;
		}
		shape.PrepareForSave();
		if (shape.IsHyperlinkedInline)
		{
			WriteShapeHyperlink(shape);
		}
		if (shape.IsTopLevel)
		{
			WriteTopLevelShapeStart(shape);
		}
		// Inline OLE controls with an OLE object skip the generic shape element; VisitShapeEnd
		// applies the same test, so starts and ends stay paired.
		if (!IsInlineOleControl(shape))
		{
			ShapeWriter.WriteShapeStart(shape, writer, context);
		}
		// In alt-chunk mode a shape with children has its body written by the alt-chunk writer and
		// its closing tags written here at once; returning SkipThisElement keeps the visitor from
		// descending into the children.
		if (shape.HasChildElements && context != null && context.IsAltChunkMode() && context.GetAltChunkWriter() != null)
		{
			context.GetAltChunkWriter().WriteBody(shape.ChildObjects as BodyRegionCollection, false);
			VisitShapeEnd(shape);
			return VisitorAction.SkipThisElement;
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Closes in reverse order of VisitShapeStart. Shapes with children or text boxes close two
	/// content elements first, OLE data follows the closed shape element, and the revision is
	/// closed last.
	/// </summary>
	public override VisitorAction VisitShapeEnd(ShapeObject shape)
	{
		if (shape.HasChildElements || shape.ShapeType == ShapeType.TextBox)
		{
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		if (!IsInlineOleControl(shape))
		{
			ShapeWriter.WriteShapeEnd(shape, writer);
			writer.WriteEndElement();
		}
		if (shape.IsOle)
		{
			WriteOleShape(shape);
		}
		if (shape.IsTopLevel)
		{
			WriteTopLevelShapeEnd();
		}
		if (shape.IsHyperlinkedInline)
		{
			WriteHyperlinkEnd();
		}
		if (isOoxmlControl)
		{
			shape.SetShapeAttribute(4155, ShapeType.OleControl);
		}
		WriteRevisionEnd(shape.CharacterFormat);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The text run is placed between the revision start and end taken from its own character
	/// format.
	/// </summary>
	public override VisitorAction VisitTextRange(TextRange textRange)
	{
		WriteRevisionStart(textRange.GetCharFormat());
		runWriter.WriteTextRange(textRange, ((IWriterContext)this).IsInRevision);
		WriteRevisionEnd(textRange.GetCharFormat());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Opens a run and a comment element with id, author, date and initials, and leaves an inner
	/// element open for the comment body; VisitCommentEnd closes both elements, then the run and
	/// the revision.
	/// </summary>
	public override VisitorAction VisitCommentStart(Comment comment)
	{
		WriteRevisionStart(comment.CharacterFormat);
		runWriter.WriteRunStart(comment.CharacterFormat, comment.OwnerParagraph, false);
		writer.WriteStartElement(BookmarkStart.b("", 15));
		writer.WriteAttribute(BookmarkStart.b("", 15), GetCommentId(comment.Format.CommentId));
		writer.WriteAttributeString(BookmarkStart.b("", 15), comment.Format.Author);
		writer.WriteValue(BookmarkStart.b("", 15), (object)comment.Format.DateTime);
		writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
		writer.WriteAttributeString(BookmarkStart.b("", 15), comment.Format.Initial);
		writer.WriteStartElement(BookmarkStart.b("", 15));
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitCommentEnd(Comment comment)
	{
		writer.WriteEndElement();
		writer.WriteEndElement();
		runWriter.WriteRunEnd();
		WriteRevisionEnd(comment.GetCharFormat());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The mark id goes through GetCommentId, so it matches the id written for the comment itself.
	/// </summary>
	internal override VisitorAction WriteCommentMarkStart(CommentMark commentMark)
	{
		writer.WriteStartElement(BookmarkStart.b("", 9));
		writer.WriteAttribute(BookmarkStart.b("", 9), GetCommentId(commentMark.CommentId));
		writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	internal override VisitorAction WriteCommentMarkEnd(CommentMark commentMark)
	{
		writer.WriteStartElement(BookmarkStart.b("", 14));
		writer.WriteAttribute(BookmarkStart.b("", 14), GetCommentId(commentMark.CommentId));
		writer.WriteAttributeString(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// The first request for a source comment id takes the next shared id, and later requests
	/// return it. For example, with idCounter at 5, the first mark for comment 42 gets 5, the
	/// comment later also gets 5, and the counter moves on to 6.
	/// </summary>
	private int GetCommentId(int commentId)
	{
		object value = commentIds[commentId];
		if (value != null)
		{
			return (int)value;
		}
		int id = ((IWriterContext)this).NextId();
		commentIds[commentId] = id;
		return id;
	}

	/// <summary>
	/// The footnote type is also passed to runWriter before the element is opened; any type other
	/// than Footnote or Endnote throws InvalidOperationException. The attribute written is the
	/// negation of IsAutoNumbered.
	/// </summary>
	public override VisitorAction VisitFootnoteStart(Footnote footnote)
	{
		WriteRevisionStart(footnote.GetCharFormat());
		runWriter.WriteRunStart(footnote.GetCharFormat(), footnote.OwnerParagraph, false);
		switch (footnote.FootnoteType)
		{
		case FootnoteType.Footnote:
			runWriter.SetFootnoteType(FootnoteType.Footnote);
			writer.WriteStartElement(BookmarkStart.b("", 9));
			break;
		case FootnoteType.Endnote:
			runWriter.SetFootnoteType(FootnoteType.Endnote);
			writer.WriteStartElement(BookmarkStart.b("", 9));
			break;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 9));
		}
		writer.WriteAttributeString(BookmarkStart.b("", 9), !footnote.IsAutoNumbered);
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitFootnoteEnd(Footnote footnote)
	{
		writer.WriteEndElement();
		runWriter.WriteRunEnd();
		WriteRevisionEnd(footnote.GetCharFormat());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// A namespace known to the context yields a name formatted from the prefix, the namespace
	/// index and the local name; an unknown namespace yields the bare local name.
	/// </summary>
	private string FormatQualifiedName(string prefix, string namespaceUri, string localName)
	{
		object index = context.GetNamespaceSettings().NamespaceIndexes[namespaceUri];
		if (index == null)
		{
			return localName;
		}
		return string.Format(BookmarkStart.b("", 14), prefix, index, localName);
	}

	/// <summary>
	/// The URI attribute is written only when it is not empty. Each attribute name is qualified by
	/// its Location namespace and given the Alias value.
	/// </summary>
	public override VisitorAction VisitContentControlStart(AttributeName element)
	{
		writer.WriteStartElement(FormatQualifiedName(BookmarkStart.b("", 17), element.NamespaceUri(), element.LocalName()));
		if (StringHelper.IsNotEmpty(element.Uri()))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 17), element.Uri());
		}
		foreach (ResourceLocator attribute in element.Attributes())
		{
			writer.WriteAttributeString(FormatQualifiedName(BookmarkStart.b("", 17), attribute.Location(), attribute.Name()), attribute.Alias());
		}
		return VisitorAction.Continue;
	}

	public override VisitorAction VisitContentControlEnd(AttributeName element)
	{
		writer.WriteEndElement();
		return VisitorAction.Continue;
	}

	/// <summary>
	/// NoBackground writes nothing. For the other types an outer element wraps the type-specific
	/// content; a background type not listed in the switch leaves the outer element empty.
	/// </summary>
	private void WriteBackground(Background background, BookmarkWriter output, ContextBase writerContext)
	{
		if (background.Type == BackgroundType.NoBackground)
		{
			return;
		}
		output.WriteStartElement(BookmarkStart.b("", 9));
		switch (background.Type)
		{
		case BackgroundType.Gradient:
		{
			BackgroundGradient gradient = background.Gradient;
			output.WriteStartElement(BookmarkStart.b("", 9));
			output.WriteAttribute(BookmarkStart.b("", 9), ColorFormatter.Format(gradient.Color1, false, true));
			output.WriteEndElement();
			WriteGradientFill(gradient, output);
			break;
		}
		case BackgroundType.Picture:
		case BackgroundType.Texture:
		{
			// The picture is loaded into a temporary DocPicture; when it has no image, nothing
			// goes inside the outer element.
			DocPicture picture = new DocPicture(background.Document);
			picture.LoadImage(background.ImageBytes);
			if (ShapeObject.HasImage(picture))
			{
				output.WriteStartElement(BookmarkStart.b("", 9));
				output.WriteAttribute(BookmarkStart.b("", 9), ColorFormatter.Format(picture.Fill.ColorInternal, false, true));
				ShapeWriter.WriteShapeStart(picture, true, output, writerContext);
				output.WriteEndElement();
				output.WriteEndElement();
			}
			break;
		}
		case BackgroundType.Color:
			output.WriteStartElement(BookmarkStart.b("", 9));
			output.WriteAttribute(BookmarkStart.b("", 9), ColorFormatter.Format(background.Color, false, true));
			output.WriteEndElement();
			break;
		}
		output.WriteEndElement();
	}

	/// <summary>
	/// Color1 is written only when it is not white. An inner element then receives the Color2 and
	/// style attributes.
	/// </summary>
	private void WriteGradientFill(BackgroundGradient gradient, BookmarkWriter output)
	{
		output.WriteStartElement(BookmarkStart.b("", 16));
		if (gradient.Color1 != Color.White)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16) + ColorFormatter.FormatHex(gradient.Color1));
		}
		output.WriteStartElement(BookmarkStart.b("", 16));
		WriteGradientColor2(gradient, output);
		WriteGradientStyle(gradient, output);
		output.WriteEndElement();
		output.WriteEndElement();
	}

	/// <summary>
	/// Horizontal shading writes no direction attribute, and DiagonalDown, FromCorner and
	/// FromCenter share one value. FromCorner takes its variant value before ShadingVariant is
	/// checked.
	/// </summary>
	private void WriteGradientStyle(BackgroundGradient gradient, BookmarkWriter output)
	{
		if (gradient.ShadingStyle != GradientShadingStyle.Horizontal)
		{
			switch (gradient.ShadingStyle)
			{
			case GradientShadingStyle.Vertical:
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
				break;
			case GradientShadingStyle.DiagonalUp:
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
				break;
			case GradientShadingStyle.DiagonalDown:
			case GradientShadingStyle.FromCorner:
			case GradientShadingStyle.FromCenter:
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
				break;
			}
		}
		output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		else
		{
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		// FromCorner has a focus only when FocusLeft or FocusTop is non-zero, FromCenter always
		// has one, and other styles never do. For example, FromCorner with FocusLeft 1 and
		// FocusTop 0 takes the FocusLeft branch and then writes the empty-valued attribute.
		bool hasFocus = gradient.ShadingStyle == GradientShadingStyle.FromCorner
			? (gradient.FocusLeft != 0d || gradient.FocusTop != 0d)
			: gradient.ShadingStyle == GradientShadingStyle.FromCenter;
		if (hasFocus)
		{
			if (gradient.ShadingStyle != GradientShadingStyle.FromCorner)
			{
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			}
			else if (gradient.FocusLeft == 1d && gradient.FocusTop == 1d)
			{
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			}
			else if (gradient.FocusLeft == 1d)
			{
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			}
			else if (gradient.FocusTop == 1d)
			{
				output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			}
			output.WriteAttribute(BookmarkStart.b("", 16), "");
		}
		// An extra child element is added for FromCorner, and for FromCenter only when the variant
		// is ShadingDown.
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner
			|| (gradient.ShadingStyle == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
		{
			output.WriteStartElement(BookmarkStart.b("", 16));
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			output.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			output.WriteEndElement();
		}
	}

	/// <summary>
	/// White Color2 writes nothing. A name not starting with 'e' is written as hex. Otherwise the
	/// characters from index 6 are parsed as hex, for example "1A" gives 26, and the character at
	/// index 5 picks between two formats; such a name needs at least seven characters or the parse
	/// throws.
	/// </summary>
	private void WriteGradientColor2(BackgroundGradient gradient, BookmarkWriter output)
	{
		if (gradient.Color2 == Color.White)
		{
			return;
		}
		Color color2 = gradient.Color2;
		if (color2.Name[0] != 'e')
		{
			output.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5) + ColorFormatter.FormatHex(gradient.Color2));
			return;
		}
		int value = int.Parse(gradient.Color2.Name.Substring(6), NumberStyles.HexNumber);
		if (gradient.Color2.Name[5] != '1')
		{
			output.WriteAttribute(BookmarkStart.b("", 5), string.Concat(BookmarkStart.b("", 5), value, BookmarkStart.b("", 5)));
			return;
		}
		output.WriteAttribute(BookmarkStart.b("", 5), string.Concat(BookmarkStart.b("", 5), value, BookmarkStart.b("", 5)));
	}

	/// <summary>
	/// Writes only when the document has an OLE object; the binary content comes from the context's
	/// OLE data stream.
	/// </summary>
	private void WriteOleData()
	{
		if (!context.GetDocument().HasDocOleObject)
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 19));
		writer.WriteStartElement(BookmarkStart.b("", 19));
		writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
		writer.WriteBinaryData(context.GetOleDataStream());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns unless HasMacros is true. It then builds a memory stream from a header string
	/// followed by 32-bit values, with the record from BuildBinaryRecord prefixed by its length,
	/// and writes it as binary data.
	/// </summary>
	private void WriteDocumentBinaryData()
	{
		if (!HasMacros(document))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 18));
		writer.WriteStartElement(BookmarkStart.b("", 18));
		writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		MemoryStream stream = new MemoryStream();
		StringHelper.WriteString(BookmarkStart.b("", 18), stream);
		StringHelper.WriteUInt32(4026597376u, stream);
		StringHelper.WriteUInt32(4u, stream);
		StringHelper.WriteUInt32(uint.MaxValue, stream);
		if (HasMacros(document))
		{
			StringHelper.WriteUInt32(4027383808u, stream);
			byte[] record = BuildBinaryRecord();
			StringHelper.WriteUInt32((uint)record.Length, stream);
			stream.Write(record, 0, record.Length);
		}
		StringHelper.WriteUInt32(4027252736u, stream);
		StringHelper.WriteUInt32(4u, stream);
		StringHelper.WriteUInt32(2018915346u, stream);
		writer.WriteBinaryData(stream);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns false for any document; the root attribute and WriteDocumentBinaryData branch on
	/// this result.
	/// </summary>
	private static bool HasMacros(Document document)
	{
		return false;
	}

	/// <summary>
	/// Returns three 32-bit values written one after another with StringHelper.WriteUInt32.
	/// </summary>
	private byte[] BuildBinaryRecord()
	{
		MemoryStream stream = new MemoryStream();
		stream.Position = 16L;
		stream.Position = 0L;
		StringHelper.WriteUInt32(268u, stream);
		StringHelper.WriteUInt32(0u, stream);
		StringHelper.WriteUInt32(1033u, stream);
		return stream.ToArray();
	}

	/// <summary>
	/// With no list styles nothing is written and listOverrideIds is not created. Picture bullets
	/// come before the list definitions, which come before the overrides.
	/// </summary>
	private void WriteLists()
	{
		if (document.ListStyles.Count == 0)
		{
			return;
		}
		listOverrideIds = new Dictionary<string, int>();
		writer.WriteStartElement(BookmarkStart.b("", 7));
		WritePictureBullets();
		WriteListDefinitions();
		WriteListOverrides();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Counts ListStyleNames entries until one equals CustomStyleName, and the count reaches the
	/// total when none matches. Without an LFO name the result is the count plus 1; for example,
	/// names A, B, C with B gives 2. With an LFO name registered in listOverrideIds its override id
	/// is returned; an unregistered LFO name returns the 0-based count.
	/// </summary>
	internal int GetListStyleIndex(ListFormat listFormat)
	{
		int index = 0;
		if (!string.IsNullOrEmpty(listFormat.CurrentListStyle.Name))
		{
			foreach (KeyValuePair<string, string> pair in document.ListStyles.ListStyleNames)
			{
				if (pair.Value == listFormat.CustomStyleName)
				{
					break;
				}
				index++;
			}
		}
		if (string.IsNullOrEmpty(listFormat.LFOStyleName))
		{
			index++;
			return index;
		}
		string overrideName = listFormat.LFOStyleName;
		if (listOverrideIds.ContainsKey(overrideName))
		{
			index = listOverrideIds[overrideName];
		}
		return index;
	}

	/// <summary>
	/// Only levels that have a picture bullet are visited. An image already registered returns an
	/// empty id and is skipped, so a shared bullet image is written once.
	/// </summary>
	private void WritePictureBullets()
	{
		foreach (ListStyle listStyle in document.ListStyles)
		{
			int count = listStyle.Levels.Count;
			for (int i = 0; i < count; i++)
			{
				ListLevel level = listStyle.Levels[i];
				if (level.PicBullet == null)
				{
					continue;
				}
				string imageId = RegisterImage(pictureBullets, level.PicBullet.ImageRecord);
				if (string.IsNullOrEmpty(imageId))
				{
					continue;
				}
				writer.WriteStartElement(BookmarkStart.b("", 1));
				writer.WriteAttribute(BookmarkStart.b("", 1), (int)level.PicBulletId);
				writer.WriteStartElement(BookmarkStart.b("", 1));
				ShapeWriter.WriteShapeStart(level.PicBullet, writer, context);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// ContainsValue compares against every registered image. A new image gets the next counter
	/// value as its key ("1", "2", ...), and a known image returns an empty string.
	/// </summary>
	private string RegisterImage(Dictionary<string, EmbeddedImage> images, EmbeddedImage image)
	{
		string id = string.Empty;
		if (!images.ContainsValue(image))
		{
			int imageId = NextImageId();
			id = imageId.ToString();
			images.Add(id, image);
		}
		return id;
	}

	private int NextImageId()
	{
		return ++imageIdCounter;
	}

	/// <summary>
	/// The list's position i is written both as the attribute and as the value, followed by each
	/// level in order.
	/// </summary>
	private void WriteListDefinitions()
	{
		for (int i = 0; i < document.ListStyles.Count; i++)
		{
			ListStyle listStyle = document.ListStyles[i];
			writer.WriteStartElement(BookmarkStart.b("", 19));
			writer.WriteAttribute(BookmarkStart.b("", 19), i);
			writer.WriteValue(BookmarkStart.b("", 19), i);
			writer.WriteStringValue(BookmarkStart.b("", 19), EnumNameMapper.GetName(listStyle.ListLevelsType));
			writer.WriteStringValue(BookmarkStart.b("", 19), NumberFormatHelper.ToHexString(listStyle.TemplateCode));
			writer.WriteStringValue(BookmarkStart.b("", 19), listStyle.Name);
			for (int j = 0; j < listStyle.Levels.Count; j++)
			{
				WriteListLevel(listStyle.Levels[j], j);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Ids start at 1 and rise only for names that resolve to a list style; names with no style are
	/// skipped without using an id. The override with the same id adds level entries, and its name
	/// is then registered for GetListStyleIndex.
	/// </summary>
	private void WriteListOverrides()
	{
		int id = 1;
		foreach (string styleName in document.ListStyles.ListStyleNames.Values)
		{
			int styleIndex = document.ListStyles.IndexOf(styleName);
			if (styleIndex < 0)
			{
				continue;
			}
			writer.WriteStartElement(BookmarkStart.b("", 11));
			writer.WriteAttribute(BookmarkStart.b("", 11), id);
			writer.WriteValue(BookmarkStart.b("", 11), styleIndex);
			ListOverrideStyle overrideStyle = document.ListOverrides.FindById(id);
			if (overrideStyle != null)
			{
				foreach (KeyValuePair<int, int> pair in overrideStyle.GetLevels().GetIndexMap())
				{
					OverrideLevelFormat levelFormat = overrideStyle.GetLevels().GetLevel(pair.Key);
					writer.WriteStartElement(BookmarkStart.b("", 11));
					writer.WriteAttribute(BookmarkStart.b("", 11), pair.Key);
					// A level override writes StartAt only when OverrideStartAtValue is set, and
					// the full level only when OverrideFormatting is set.
					if (levelFormat.OverrideStartAtValue)
					{
						writer.WriteStringValue(BookmarkStart.b("", 11), levelFormat.StartAt.ToString());
					}
					if (levelFormat.OverrideFormatting)
					{
						WriteListLevel(levelFormat.OverrideListLevel, pair.Key);
					}
					writer.WriteEndElement();
				}
				listOverrideIds.Add(overrideStyle.Name, id);
			}
			writer.WriteEndElement();
			id++;
		}
	}

	/// <summary>
	/// The paragraph style is written only when its name maps through StyleNameIds to an existing
	/// paragraph style. The pattern is written only when it is not Arabic, the follow character
	/// only when it is not Tab, and the picture id unless IsEmptyPicture.
	/// </summary>
	private void WriteListLevel(ListLevel level, int levelIndex)
	{
		writer.WriteStartElement(BookmarkStart.b("", 12));
		writer.WriteAttribute(BookmarkStart.b("", 12), level.LevelNumber);
		writer.WriteAttributeString(BookmarkStart.b("", 12), false);
		writer.WriteValue(BookmarkStart.b("", 12), level.StartAt);
		if (!string.IsNullOrEmpty(level.ParaStyleName) && document.StyleNameIds.ContainsKey(level.ParaStyleName))
		{
			IParagraphStyle paraStyle = document.Styles.FindByName(document.StyleNameIds[level.ParaStyleName], StyleType.ParagraphStyle) as IParagraphStyle;
			if (paraStyle != null)
			{
				string styleId = context.GetStyleId((paraStyle as Style).Istd);
				writer.WriteStartElement(BookmarkStart.b("", 12));
				writer.WriteAttribute(BookmarkStart.b("", 12), styleId);
				writer.WriteEndElement();
			}
		}
		if (level.PatternType != ListPatternType.Arabic)
		{
			writer.WriteValue(BookmarkStart.b("", 12), (int)level.PatternType);
		}
		if (level.NoRestartByHigher)
		{
			writer.WriteValue(BookmarkStart.b("", 12), 0);
		}
		writer.WriteValue(BookmarkStart.b("", 12), false);
		if (level.FollowCharacter != FollowCharacterType.Tab)
		{
			writer.WriteStringValue(BookmarkStart.b("", 12), EnumNameMapper.GetName(level.FollowCharacter));
		}
		// Bullets write the bullet character. Otherwise the converted prefix is combined with the
		// level number and the suffix. PatternType None without a usable suffix falls back to
		// LevelText; any other case keeps only the prefix.
		if (level.NumberPrefix != null || level.NumberSufix != null || level.BulletCharacter != null)
		{
			writer.WriteStartElement(BookmarkStart.b("", 12));
			if (level.PatternType == ListPatternType.Bullet)
			{
				writer.WriteAttributeString(BookmarkStart.b("", 12), level.BulletCharacter);
			}
			else
			{
				string prefix = string.Empty;
				if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
				{
					prefix = NumberFormatHelper.ConvertLevelText(level.NumberPrefix);
				}
				string levelText = prefix;
				if (!level.NoLevelText && level.NumberSufix != null)
				{
					// The placeholder is removed from level.NumberSufix itself, so the level is
					// changed by writing it. For example, levelIndex 0, LevelNumber 1 and suffix
					// "\0." give the suffix ".", and the text becomes the prefix, the fixed
					// string, "1" and ".".
					char placeholder = GetLevelPlaceholder(level.LevelNumber);
					level.NumberSufix = level.NumberSufix.Replace(placeholder.ToString(), string.Empty);
					// A one-element char array holds '\0', so Trim removes NUL characters from
					// both ends of the suffix.
					char[] trimChars = new char[1];
					levelText = string.Concat(levelText, BookmarkStart.b("", 12), (levelIndex + 1).ToString(), level.NumberSufix.Trim(trimChars));
				}
				else if (level.PatternType == ListPatternType.None)
				{
					levelText = level.LevelText;
				}
				writer.WriteAttributeString(BookmarkStart.b("", 12), levelText);
			}
			writer.WriteEndElement();
		}
		if (!level.IsEmptyPicture)
		{
			writer.WriteValue(BookmarkStart.b("", 12), (int)level.PicBulletId);
		}
		writer.WriteStringValue(BookmarkStart.b("", 12), EnumNameMapper.GetName(level.NumberAlignment));
		ParagraphFormatWriter.Write(level.ParagraphFormat, this);
		// The level's character format is written against its owning paragraph when OwnerBase is
		// one, and against null otherwise.
		Paragraph ownerParagraph = level.OwnerBase as Paragraph;
		RunFormatWriter.Write(level.CharacterFormat, ownerParagraph, this);
		writer.WriteEndElement();
	}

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
			return '\u0007';
		default:
			return '\b';
		}
	}

	/// <summary>
	/// An entry is written only when it has a non-empty name and a locked state different from the
	/// default, so entries that match the default are left out.
	/// </summary>
	private void WriteLatentStyles()
	{
		Document doc = context.GetDocument();
		LatentStyleSettings latentStyles = doc.Styles.LatentStyles;
		writer.WriteStartElement(BookmarkStart.b("", 3));
		writer.WriteAttribute(BookmarkStart.b("", 3), latentStyles.DefLockedState());
		writer.WriteAttribute(BookmarkStart.b("", 3), latentStyles.LatentStyleCount());
		for (int i = 0; i < latentStyles.GetEntries().Count(); i++)
		{
			LatentStyleEntry entry = latentStyles.GetEntries().Get(i);
			string styleName = PositionConverter.GetName(entry.StyleIdentifier(), "");
			if (StringHelper.IsNotEmpty(styleName) && entry.Locked() != latentStyles.DefLockedState())
			{
				writer.WriteStartElement(BookmarkStart.b("", 3));
				writer.WriteAttribute(BookmarkStart.b("", 3), styleName);
				writer.WriteAttribute(BookmarkStart.b("", 3), entry.Locked());
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Table styles with one of four specific names return an empty string, other table styles and
	/// list styles return fixed names, and every other style type is named by FootnoteTypeMapper
	/// from its StyleType.
	/// </summary>
	private string GetStyleTypeName(Style style)
	{
		string name = style.Name;
		string result = string.Empty;
		switch (style.TypeCode)
		{
		case WordStyleType.TableStyle:
			if (name == BookmarkStart.b("", 0) || name == BookmarkStart.b("", 0) || name == BookmarkStart.b("", 0) || name == BookmarkStart.b("", 0))
			{
				return result;
			}
			result = BookmarkStart.b("", 0);
			break;
		case WordStyleType.ListStyle:
			result = BookmarkStart.b("", 0);
			break;
		default:
			result = FootnoteTypeMapper.GetName(style.StyleType);
			break;
		}
		return result;
	}

	/// <summary>
	/// The style with one specific name first imports the document's default character and
	/// paragraph formats, so those defaults are written as part of it.
	/// </summary>
	private void WriteStyle(Style style)
	{
		if (style.Name == BookmarkStart.b("", 6))
		{
			if (document.DefCharFormat != null)
			{
				style.CharacterFormat.ImportFrom(document.DefCharFormat);
			}
			if (document.DefParaFormat != null)
			{
				style.ParaPr.ImportFrom(document.DefParaFormat);
			}
		}
		writer.WriteStartElement(BookmarkStart.b("", 6));
		writer.WriteAttribute(BookmarkStart.b("", 6), GetStyleTypeName(style));
		StyleIdentifier identifier = style.StyleIdentifier;
		// The default attribute is added only for the Normal, DefaultParagraphFont, TableNormal
		// and NoList identifiers.
		if (identifier == StyleIdentifier.Normal || identifier == StyleIdentifier.DefaultParagraphFont || identifier == StyleIdentifier.TableNormal || identifier == StyleIdentifier.NoList)
		{
			writer.WriteAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		}
		writer.WriteAttribute(BookmarkStart.b("", 6), context.GetStyleId(style.StyleDocId));
		string styleName = PositionConverter.GetName(style.StyleIdentifier, style.Name);
		writer.WriteStringValue(BookmarkStart.b("", 6), styleName);
		// A second name is written only when the style's own name differs from the mapped one.
		if (style.Name != styleName)
		{
			writer.WriteStringValue(BookmarkStart.b("", 6), style.Name);
		}
		if (style.BaseStyle != null)
		{
			// The base style is written as the style id of its index in DocStyleCollection.
			writer.WriteStringValue(BookmarkStart.b("", 6), context.GetStyleId(style.Document.Styles.DocStyleCollection.IndexOf(style.BaseStyle as Style)));
		}
		if (!string.IsNullOrEmpty(style.NextStyle))
		{
			string nextStyle = style.NextStyle.Replace(BookmarkStart.b("", 6), string.Empty);
			writer.WriteStringValue(BookmarkStart.b("", 6), nextStyle);
		}
		if (!string.IsNullOrEmpty(style.LinkStyle))
		{
			string linkStyle = style.LinkStyle.Replace(BookmarkStart.b("", 6), string.Empty);
			writer.WriteStringValue(BookmarkStart.b("", 6), linkStyle);
		}
		// These seven flags are written for every style, whatever their values; Rsid is written in
		// hex only when it is non-zero.
		writer.WriteValue(BookmarkStart.b("", 6), style.AutomaticallyUpdate);
		writer.WriteValue(BookmarkStart.b("", 6), style.Hidden);
		writer.WriteValue(BookmarkStart.b("", 6), style.IsSemiHidden);
		writer.WriteValue(BookmarkStart.b("", 6), style.Locked);
		writer.WriteValue(BookmarkStart.b("", 6), style.Personal);
		writer.WriteValue(BookmarkStart.b("", 6), style.PersonalCompose);
		writer.WriteValue(BookmarkStart.b("", 6), style.PersonalReply);
		if (style.Rsid != 0)
		{
			writer.WriteStringValue(BookmarkStart.b("", 6), NumberFormatHelper.ToHexString(style.Rsid));
		}
		switch (style.StyleType)
		{
		case StyleType.ParagraphStyle:
			ParagraphFormatWriter.Write((style as ParagraphStyle).ParagraphFormat, this);
			RunFormatWriter.Write((style as ParagraphStyle).CharacterFormat, style, this);
			break;
		case StyleType.CharacterStyle:
			RunFormatWriter.Write((style as CharStyle).CharacterFormat, style, this);
			break;
		case StyleType.TableStyle:
			ParagraphFormatWriter.Write((style as FormatHolder).GetParagraphFormat(), this);
			RunFormatWriter.Write((style as FormatHolder).CharacterFormat, style, this);
			break;
		}
		// Table styles also write their table, row and cell formats when these are not default,
		// followed by one entry for each conditional style.
		if (style.StyleType == StyleType.TableStyle)
		{
			FormatHolder tableStyle = (FormatHolder)style;
			if (!tableStyle.GetTableFormat().IsDefault)
			{
				RowFormatWriter.Write((RowFormat)tableStyle.GetTableFormat(), true, true, this);
			}
			if (!tableStyle.GetRowFormat().IsDefault)
			{
				RowFormatWriter.Write((RowFormat)tableStyle.GetRowFormat(), false, true, this);
			}
			if (!tableStyle.GetCellFormat().IsDefault)
			{
				CellFormatWriter.Write((CellFormat)tableStyle.GetCellFormat(), this);
			}
			foreach (KeyValuePair<ConditionalFormattingCode, ConditionalStyleFormat> pair in tableStyle.GetConditionalStyles())
			{
				WriteConditionalStyle(pair.Key, pair.Value);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each part of a conditional style is written only when it is not default, so a fully default
	/// condition writes only its type attribute.
	/// </summary>
	private void WriteConditionalStyle(ConditionalFormattingCode code, ConditionalStyleFormat format)
	{
		writer.WriteStartElement(BookmarkStart.b("", 15));
		writer.WriteAttributeString(BookmarkStart.b("", 15), PositionConverter.GetName(code));
		if (!format.GetParagraphFormat().IsDefault)
		{
			ParagraphFormatWriter.Write(format.GetParagraphFormat(), this);
		}
		if (!format.CharacterFormat.IsDefault)
		{
			RunFormatWriter.Write(format.CharacterFormat, format, this);
		}
		if (!format.GetTableFormat().IsDefault)
		{
			RowFormatWriter.Write((RowFormat)format.GetTableFormat(), true, true, this);
		}
		if (!format.GetRowFormat().IsDefault)
		{
			RowFormatWriter.Write((RowFormat)format.GetRowFormat(), false, true, this);
		}
		if (!format.GetCellFormat().IsDefault)
		{
			CellFormatWriter.Write((CellFormat)format.GetCellFormat(), this);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Only OleObject and OleControl shapes write OLE data; other OLE shape types write nothing
	/// here.
	/// </summary>
	private void WriteOleShape(ShapeObject shape)
	{
		ShapeType shapeType = shape.ShapeType;
		if (shapeType == ShapeType.OleObject)
		{
			WriteOleObject(shape);
			return;
		}
		if (shapeType == ShapeType.OleControl)
		{
			WriteOleControl(shape);
		}
	}

	private void WriteOleObject(ShapeObject shape)
	{
		// When an alt-chunk writer exists and the shape has OLE data, the object is handed over
		// under the shape name and no element is written here.
		if (context.GetAltChunkWriter() != null && shape.OleData != null)
		{
			DocOleObject oleFormat = shape.OleFormat;
			context.GetAltChunkWriter().WriteOleObject(oleFormat, ValueFormatter.GetShapeName(shape));
			return;
		}
		DocOleObject oleObject = shape.OleFormat;
		writer.WriteStartElement(BookmarkStart.b("", 9));
		writer.WriteAttributeString(BookmarkStart.b("", 9), oleObject.IsLink ? BookmarkStart.b("", 9) : BookmarkStart.b("", 9));
		writer.WriteAttributeString(BookmarkStart.b("", 9), oleObject.ObjectType);
		writer.WriteAttributeString(BookmarkStart.b("", 9), ValueFormatter.GetShapeName(shape));
		writer.WriteAttributeString(BookmarkStart.b("", 9), oleObject.DisplayAsIcon ? BookmarkStart.b("", 9) : BookmarkStart.b("", 9));
		// A linked object writes a path element built with two backslashes between fixed parts; an
		// embedded object refers to its storage name with a fixed prefix.
		if (oleObject.IsLink)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
			writer.WriteValue(BookmarkStart.b("", 9), false);
			writer.WriteElementString(BookmarkStart.b("", 9), string.Concat(BookmarkStart.b("", 9), backslash, backslash, BookmarkStart.b("", 9)));
		}
		else
		{
			writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9) + oleObject.OleStorageName);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns when there is no OLE format. The OLE picture bytes are copied into a new stream and
	/// added as a binary part, and the returned part id is written.
	/// </summary>
	private void WriteOleControl(ShapeObject shape)
	{
		DocOleObject oleObject = shape.OleFormat;
		if (oleObject == null)
		{
			return;
		}
		MemoryStream stream = new MemoryStream();
		stream.Write(oleObject.OlePicture.ImageBytes, 0, oleObject.OlePicture.ImageBytes.Length);
		string partId = context.AddBinaryPart(BookmarkStart.b("", 8), BookmarkStart.b("", 8), stream);
		writer.WriteStartElement(BookmarkStart.b("", 8));
		writer.WriteAttributeString(BookmarkStart.b("", 8), partId);
		// Only floating controls write a generated shape name and an extra attribute.
		if (!shape.IsInline)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), ValueFormatter.GenerateShapeName(shape));
			writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		}
		// Sizes are converted from points to twips at 20 twips per point; for example, a width of
		// 72 points becomes 1440.
		writer.WriteAttribute(BookmarkStart.b("", 8), UnitConverter.PointToTwip(shape.Width));
		writer.WriteAttribute(BookmarkStart.b("", 8), UnitConverter.PointToTwip(shape.Height));
		writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		writer.WriteEndElement();
	}

	private void WriteShapeHyperlink(ShapeObject shape)
	{
		WriteHyperlinkStart(shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.Target, shape.ScreenTip);
	}

	/// <summary>
	/// Leaves the hyperlink element open; WriteHyperlinkEnd in VisitShapeEnd closes it.
	/// </summary>
	private void WriteHyperlinkStart(string address, string subAddress, string target, string screenTip)
	{
		writer.WriteStartElement(BookmarkStart.b("", 11));
		writer.WriteAttributeString(BookmarkStart.b("", 11), address);
		writer.WriteAttributeString(BookmarkStart.b("", 11), subAddress);
		writer.WriteAttributeString(BookmarkStart.b("", 11), target);
		writer.WriteAttributeString(BookmarkStart.b("", 11), screenTip);
	}

	private void WriteHyperlinkEnd()
	{
		writer.WriteEndElement(BookmarkStart.b("", 8));
	}

	/// <summary>
	/// A null fieldMark means a field begin: the field's format opens the revision and the run.
	/// Otherwise the mark's format is used, and field may be null.
	/// </summary>
	private void WriteFieldChar(FieldMark fieldMark, Field field)
	{
		if (fieldMark == null)
		{
			WriteRevisionStart(field.CharacterFormat);
			runWriter.WriteRunStart(field.CharacterFormat, fieldMark, false);
		}
		else
		{
			WriteRevisionStart(fieldMark.CharacterFormat);
			runWriter.WriteRunStart(fieldMark.CharacterFormat, fieldMark, false);
		}
		string charType = BookmarkStart.b("", 8);
		// A begin pushes its type and raises fieldDepth, and a separator replaces the top entry
		// and lowers it. For begin, separator, end the depth is 1, then 0; at the end it drops
		// again only when the popped entry equals the compared string.
		if (fieldMark == null)
		{
			charType = BookmarkStart.b("", 8);
			fieldStack.Push(charType);
			fieldDepth++;
		}
		else
		{
			switch (fieldMark.Type)
			{
			case FieldMarkType.FieldSeparator:
				charType = BookmarkStart.b("", 8);
				if (fieldStack.Count > 0)
				{
					fieldStack.Pop();
				}
				fieldStack.Push(charType);
				fieldDepth--;
				break;
			case FieldMarkType.FieldEnd:
				charType = BookmarkStart.b("", 8);
				if (fieldStack.Count > 0 && (string)fieldStack.Pop() == BookmarkStart.b("", 8))
				{
					fieldDepth--;
				}
				break;
			}
		}
		// Tells runWriter whether any field is still open, that is, whether fieldDepth is not
		// zero.
		runWriter.SetInsideField(fieldDepth != 0);
		writer.TryWriteStartElement(BookmarkStart.b("", 8), new object[] { BookmarkStart.b("", 8), charType });
		// Dirty and locked attributes are written only for a field begin outside alt-chunk
		// writing.
		if (fieldMark == null && context.GetAltChunkWriter() == null)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), field.IsDirty);
			writer.WriteAttributeString(BookmarkStart.b("", 8), field.IsLocked);
		}
		// With a field mark, field is null here and WriteFormFieldData returns at once.
		WriteFormFieldData(field);
		writer.WriteEndElement();
		runWriter.WriteRunEnd();
		// A separator or end closes its revision and stops here; only a begin goes on to write the
		// field code as text.
		if (fieldMark != null)
		{
			WriteRevisionEnd(fieldMark.CharacterFormat);
			return;
		}
		// This rewrites field.Text: a TOC field gets a fixed prefix plus its formatting string,
		// other fields get their Code, and FormTextInput keeps its text. Its code is written
		// through a temporary TextRange instead.
		if (field.Type == FieldType.FieldTOC)
		{
			field.Text = string.Concat(BookmarkStart.b("", 8), field.FormattingString);
		}
		else if (field.Type != FieldType.FieldFormTextInput)
		{
			field.Text = field.Code;
		}
		if (field.Type == FieldType.FieldFormTextInput)
		{
			TextRange codeRange = new TextRange(field.Document, field.Code, field.CharacterFormat);
			VisitTextRange(codeRange);
			return;
		}
		VisitTextRange(field);
	}

	/// <summary>
	/// Only form fields write their binary form data, inside its own element.
	/// </summary>
	private void WriteFormFieldData(Field field)
	{
		FormField formField = field as FormField;
		if (formField == null)
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 5));
		MemoryStream data = formField.GetFormFieldData();
		writer.WriteBinaryData(data);
		writer.WriteEndElement();
	}

	/// <summary>
	/// A CR break writes one empty child. Other breaks set an attribute by type, and a line break
	/// sets attributes only when its clear type is not None.
	/// </summary>
	private void WriteBreak(Break breakItem)
	{
		writer.WriteStartElement(BookmarkStart.b("", 15));
		if (breakItem.IsCrBreak)
		{
			writer.WriteStartElement(BookmarkStart.b("", 15));
			writer.WriteEndElement();
			writer.WriteEndElement();
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 15));
		switch (breakItem.BreakType)
		{
		case BreakType.PageBreak:
			writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			break;
		case BreakType.ColumnBreak:
			writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			break;
		case BreakType.LineBreak:
			if (breakItem.ClearType != BreakClearType.None)
			{
				writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
				writer.WriteAttributeString(BookmarkStart.b("", 15), ClearTypeNames.GetName(breakItem.ClearType));
			}
			break;
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// The symbol character is written as uppercase hex; for example, 'A' (65) becomes "41".
	/// </summary>
	private void WriteSymbol(Symbol symbol)
	{
		WriteRevisionStart(symbol.CharacterFormat);
		runWriter.WriteRunStart(symbol.CharacterFormat, symbol.OwnerParagraph, false);
		writer.WriteStartElement(BookmarkStart.b("", 0));
		writer.WriteAttributeString(BookmarkStart.b("", 0), symbol.FontName);
		writer.WriteAttributeString(BookmarkStart.b("", 0), Convert.ToString((int)symbol.Text, 16).ToUpper());
		writer.WriteEndElement();
		runWriter.WriteRunEnd();
		WriteRevisionEnd(symbol.GetCharFormat());
	}

	/// <summary>
	/// Each queued cell-group id gets one end element, and the list is then cleared so no id is
	/// written twice.
	/// </summary>
	private void WriteCellGroupBookmarkEnds()
	{
		if (cellGroupBookmarkIds.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < cellGroupBookmarkIds.Count; i++)
		{
			writer.WriteStartElement(BookmarkStart.b("", 10));
			writer.WriteAttributeString(BookmarkStart.b("", 10), cellGroupBookmarkIds[i].ToString());
			writer.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			writer.WriteEndElement();
		}
		cellGroupBookmarkIds.Clear();
	}

	/// <summary>
	/// TryWriteStartElement reports whether it opened the element, and the end is written only in
	/// that case. Existing text items are visited; otherwise a single temporary run carries the
	/// field's text and format.
	/// </summary>
	private void WriteMergeField(MergeField field)
	{
		string code = BuildMergeFieldCode(field);
		bool started = writer.TryWriteStartElement(BookmarkStart.b("", 6), new object[] { BookmarkStart.b("", 6), code });
		if (field.TextItems.Count > 0)
		{
			int count = field.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				VisitTextRange(field.TextItems[i] as TextRange);
			}
		}
		else
		{
			TextRange textRange = new TextRange(field.Document);
			textRange.ApplyCharacterFormat(field.CharacterFormat);
			textRange.Text = field.Text;
			VisitTextRange(textRange);
		}
		if (started)
		{
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The field begin is written first. A run with a text element follows only when Code is empty;
	/// the text is a fixed prefix plus the field Value.
	/// </summary>
	private void WriteHyperlinkField(Field field)
	{
		string text = BookmarkStart.b("", 3) + field.Value;
		WriteFieldChar(null, field);
		runWriter.WriteRunStart(field.CharacterFormat, null, false);
		if (string.IsNullOrEmpty(field.Code))
		{
			writer.WriteElementString(BookmarkStart.b("", 3), text);
		}
		runWriter.WriteRunEnd();
	}

	/// <summary>
	/// Appends, in order, the code, prefix, text before, text after, date format, number format,
	/// text-format switch and formatting string, and leaves out any part that is empty or not set.
	/// Date and number formats are wrapped in double quotes.
	/// </summary>
	private string BuildMergeFieldCode(MergeField field)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(field.Code);
		if (field.Prefix != string.Empty)
		{
			// The prefix passes through AppendFormat with no arguments, so a prefix containing a
			// format item such as "{0}" throws FormatException.
			builder.AppendFormat(field.Prefix, new object[0]);
			builder.Append(BookmarkStart.b("", 16));
		}
		if (field.TextBefore != string.Empty)
		{
			builder.Append(BookmarkStart.b("", 16) + backslash + BookmarkStart.b("", 16));
			builder.Append(field.TextBefore);
		}
		if (field.TextAfter != string.Empty)
		{
			builder.Append(BookmarkStart.b("", 16) + backslash + BookmarkStart.b("", 16));
			builder.Append(field.TextAfter);
		}
		if (!string.IsNullOrEmpty(field.DateFormat))
		{
			builder.Append(BookmarkStart.b("", 16) + backslash + BookmarkStart.b("", 16));
			builder.Append(quote + field.DateFormat + quote);
		}
		if (!string.IsNullOrEmpty(field.NumberFormat))
		{
			builder.Append(BookmarkStart.b("", 16) + backslash + BookmarkStart.b("", 16));
			builder.Append(quote + field.NumberFormat + quote);
		}
		if (field.TextFormat != TextFormat.None)
		{
			builder.Append(BookmarkStart.b("", 16) + backslash + BookmarkStart.b("", 16));
			builder.Append(GetTextFormatSwitch(field.TextFormat));
		}
		builder.Append(field.FormattingString);
		return builder.ToString();
	}

	/// <summary>
	/// Returns an empty string for any value not listed; the caller calls it only when TextFormat
	/// is not None.
	/// </summary>
	private string GetTextFormatSwitch(TextFormat textFormat)
	{
		string result = "";
		switch (textFormat)
		{
		case TextFormat.Uppercase:
			result = BookmarkStart.b("", 9);
			break;
		case TextFormat.Lowercase:
			result = BookmarkStart.b("", 9);
			break;
		case TextFormat.FirstCapital:
			result = BookmarkStart.b("", 9);
			break;
		case TextFormat.Titlecase:
			result = BookmarkStart.b("", 9);
			break;
		}
		return result;
	}

	/// <summary>
	/// In alt-chunk mode images and text boxes get no run; all other top-level shapes open one. The
	/// flag is pushed so that the matching end closes only what this start opened.
	/// </summary>
	private void WriteTopLevelShapeStart(ShapeObject shape)
	{
		runFormatOpened = false;
		if (!context.IsAltChunkMode() || (shape.ShapeType != ShapeType.Image && shape.ShapeType != ShapeType.TextBox))
		{
			runFormatOpened = true;
			runWriter.WriteRunStart(shape.CharacterFormat, shape, false);
		}
		runFormatStack.Push(runFormatOpened);
		writer.WriteStartElement(BookmarkStart.b("", 18));
	}

	/// <summary>
	/// The container element is closed before the run, which is closed only when the popped flag
	/// shows this shape opened one.
	/// </summary>
	private void WriteTopLevelShapeEnd()
	{
		writer.WriteEndElement();
		runFormatOpened = runFormatStack.Pop();
		if (runFormatOpened)
		{
			runWriter.WriteRunEnd();
		}
	}

	/// <summary>
	/// Paragraphs in cells get a cloned format, so borrowed spacing values never change the
	/// paragraph itself.
	/// </summary>
	private void WriteParagraphProperties(Paragraph paragraph)
	{
		ParagraphFormat format = paragraph.Format;
		TableCell ownerCell = paragraph.GetOwnerCell();
		if (ownerCell != null)
		{
			format = paragraph.Format.Clone() as ParagraphFormat;
			((OwnerHolder)format).SetOwner(paragraph);
			// Spacing is filled only when the table has a style and the paragraph has no own value
			// for the key. Paragraph style values are assigned after the table style ones, so they
			// win; for example, table style 6, paragraph style 12 and none on the paragraph give
			// 12.
			if (ownerCell.Owner.Owner is Table && (ownerCell.Owner.Owner as Table).TableStyle != null)
			{
				StyleProperties tableStyle = (ownerCell.Owner.Owner as Table).TableStyle;
				if (!paragraph.Format.HasKey(1220) && tableStyle.GetParagraphFormat().HasValue(1220))
				{
					format.AfterSpacing = tableStyle.GetParagraphFormat().AfterSpacing;
				}
				if (!paragraph.Format.HasKey(1200) && tableStyle.GetParagraphFormat().HasValue(1200))
				{
					format.BeforeSpacing = tableStyle.GetParagraphFormat().BeforeSpacing;
				}
				if (!paragraph.Format.HasKey(1650) && tableStyle.GetParagraphFormat().HasValue(1650))
				{
					format.LineSpacing = tableStyle.GetParagraphFormat().LineSpacing;
					format.LineSpacingRule = tableStyle.GetParagraphFormat().LineSpacingRule;
				}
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
		// List text and font are published only for list paragraphs that have a level without a
		// picture bullet, and are cleared right after the property writer runs.
		if (paragraph.ListFormat.ListType != ListType.NoList && paragraph.ListFormat.CurrentListLevel != null && paragraph.ListFormat.CurrentListLevel.PicBullet == null)
		{
			currentListText = paragraph.ListText;
			currentListFontName = paragraph.ListFormat.CurrentListLevel.CharacterFormat.FontName;
		}
		bool hasProperties = ParagraphFormatWriter.WriteProperties(format, this);
		currentListText = null;
		currentListFontName = null;
		// Passing !hasProperties tells the run format writer whether a properties element has
		// already been opened.
		bool hasRunProperties = RunFormatWriter.Write(paragraph.BreakCharacterFormat, paragraph, !hasProperties, this);
		hasProperties = hasProperties || hasRunProperties;
		// The last paragraph of a section that is not last carries that section's properties, and
		// a properties element is opened for them if none exists yet.
		if (paragraph == lastParagraph && !currentSection.IsLastChild)
		{
			if (!hasProperties)
			{
				writer.WriteStartElement(BookmarkStart.b("", 5));
				hasProperties = true;
			}
			SectionWriter.Write(currentSection, this);
		}
		if (hasProperties)
		{
			writer.WriteEndElement(BookmarkStart.b("", 5));
		}
	}

	/// <summary>
	/// Insert revisions are opened before delete revisions. Inside a revision the id comes from the
	/// alt-chunk writer, otherwise from the shared NextId counter.
	/// </summary>
	private void WriteRevisionStart(CharacterFormat characterFormat)
	{
		bool inRevision = ((IWriterContext)this).IsInRevision;
		if (characterFormat.HasInsertRevision)
		{
			string insertId = inRevision ? context.GetAltChunkWriter().NextRevisionId() : ((IWriterContext)this).NextId().ToString();
			writer.WriteRevisionStart(characterFormat.InsertRevision, insertId, inRevision);
		}
		if (characterFormat.HasDeleteRevision)
		{
			string deleteId = inRevision ? context.GetAltChunkWriter().NextRevisionId() : ((IWriterContext)this).NextId().ToString();
			writer.WriteRevisionStart(characterFormat.DeleteRevision, deleteId, inRevision);
		}
	}

	/// <summary>
	/// Ends are written in the same order as the starts, insert first and delete second.
	/// </summary>
	private void WriteRevisionEnd(CharacterFormat characterFormat)
	{
		if (characterFormat.HasInsertRevision)
		{
			writer.WriteRevisionEnd(characterFormat.InsertRevision.GetKind(), ((IWriterContext)this).IsInRevision);
		}
		if (characterFormat.HasDeleteRevision)
		{
			writer.WriteRevisionEnd(characterFormat.DeleteRevision.GetKind(), ((IWriterContext)this).IsInRevision);
		}
	}

	/// <summary>
	/// True only for inline OLE controls whose OLE format holds an OLE object.
	/// </summary>
	private static bool IsInlineOleControl(ShapeObject shape)
	{
		if (shape.IsInline && shape.IsOleControl)
		{
			return shape.OleFormat.OleObject != null;
		}
		return false;
	}

	string IWriterContext.GetStyleId(int istd)
	{
		return context.GetStyleId(istd);
	}

	string IWriterContext.GetStyleId(string styleName)
	{
		return context.GetStyleId(styleName);
	}

	BookmarkWriter IWriterContext.Writer
	{
		get
		{
			return writer;
		}
	}

	bool IWriterContext.IsInRevision
	{
		get
		{
			return isInRevision;
		}
		set
		{
			isInRevision = value;
		}
	}

	Document IWriterContext.Document
	{
		get
		{
			return document;
		}
	}

	/// <summary>
	/// Post-increments idCounter, so ids start at 0. Bookmarks, comments and revisions draw from
	/// this one sequence, so no two of them get the same id.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	int IWriterContext.NextId()
	{
		return idCounter++;
	}

	/// <summary>
	/// The element name depends on IsHeader and the type attribute comes from the header or footer
	/// type; its content is visited by this same writer, so all shared counters carry on.
	/// </summary>
	void IWriterContext.WriteHeaderFooter(HeaderFooter headerFooter)
	{
		writer.WriteStartElement(headerFooter.IsHeader ? BookmarkStart.b("", 10) : BookmarkStart.b("", 10));
		writer.WriteAttributeString(BookmarkStart.b("", 10), AttributeConverter.GetName(headerFooter.Type, false));
		headerFooter.Accept(this);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Footnote or endnote options are written when they are not default, according to their own
	/// OptionsType. Section properties check their footnote and endnote options separately, and any
	/// other attribute collection writes nothing.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void WriteFootnoteOptions(AttrCollection attributes, bool isSection)
	{
		if (attributes is FootEndnoteOptions)
		{
			FootEndnoteOptions options = attributes as FootEndnoteOptions;
			if (!attributes.IsDefault && options.OptionsType == FootnoteType.Footnote)
			{
				FootnoteWriter.Write(this, FootnoteType.Footnote, attributes, isSection);
			}
			if (!attributes.IsDefault && options.OptionsType == FootnoteType.Endnote)
			{
				FootnoteWriter.Write(this, FootnoteType.Endnote, attributes, isSection);
			}
		}
		else if (attributes is SectionProperties)
		{
			FootEndnoteOptions footnoteOptions = (attributes as SectionProperties).GetFootnoteOptions();
			if (!footnoteOptions.IsDefault && footnoteOptions.OptionsType == FootnoteType.Footnote)
			{
				FootnoteWriter.Write(this, FootnoteType.Footnote, footnoteOptions, isSection);
			}
			FootEndnoteOptions endnoteOptions = (attributes as SectionProperties).GetEndnoteOptions();
			if (!endnoteOptions.IsDefault && endnoteOptions.OptionsType == FootnoteType.Endnote)
			{
				FootnoteWriter.Write(this, FootnoteType.Endnote, endnoteOptions, isSection);
			}
		}
	}

	/// <summary>
	/// Non-null only while WriteParagraphProperties is writing a list paragraph's format.
	/// </summary>
	internal string CurrentListText
	{
		get
		{
			return currentListText;
		}
	}

	internal string CurrentListFontName
	{
		get
		{
			return currentListFontName;
		}
	}

	/// <summary>
	/// Must be set before WriteDocument runs to add the extra root namespace pair.
	/// </summary>
	internal void SetWritingFlag(bool value)
	{
		isWritingFlag = value;
	}

	internal bool IsWritingFlag
	{
		get
		{
			return isWritingFlag;
		}
	}
}
