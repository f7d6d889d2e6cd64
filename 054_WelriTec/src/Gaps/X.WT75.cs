// Written from its callers (WT75 S23): the run-owner marker the run-properties writers take (WordMlWriter, RunFormatWriter.4), the picture-part context EmbeddedObjectExporter implements, the .doc reader's document-builder interface (DocumentBuilder.2 implements it), and a break's clear type and carriage-return flag (set by the readers, written by the savers).
using System.Collections;

namespace WelriTec.Documents
{
	/// <summary>
	/// The object whose run properties are written: a paragraph (its mark), a paragraph item, a style or a shape.
	/// The writers only pass it on and test it with <c>is Paragraph</c>.
	/// </summary>
	internal interface IRunAttrSource
	{
	}

	public partial class Paragraph : IRunAttrSource
	{
	}

	public abstract partial class Style : IRunAttrSource
	{
	}
}

namespace WelriTec
{
	public partial class Break
	{
		/// <summary>
		/// Where the text after a text-wrapping line break restarts (w:br clear; the .doc readers take it from the break's
		/// character property 45).
		/// </summary>
		internal WelriTec.Documents.LineBreakClear ClearType { get; set; }

		/// <summary>
		/// The break was read from a carriage return (U+000D) rather than a vertical tab; the writers give it back as such.
		/// </summary>
		internal bool IsCrBreak { get; set; }
	}
}

namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase : WelriTec.Documents.IRunAttrSource
	{
	}
}

internal partial class ShapeObject : WelriTec.Documents.IRunAttrSource
{
}

/// <summary>
/// The picture and embedded-part side of an export context (EmbeddedObjectExporter): part names, the parts added, the
/// image parts by content, and the flag the WordML writer sets while it writes (IsActive).
/// </summary>
internal interface IPicturePartContext
{
	IExportContext Source { get; }

	string PicturePrefix { get; }

	string PictureExtension { get; }

	ArrayList Parts { get; }

	string GetShapeName(int shapeId);

	string ResolveName(string name);

	string AddImage(byte[] imageBytes);

	bool IsActive { get; set; }
}

/// <summary>
/// The document builder as the .doc reader drives it (DocumentContext5.Context2(): DocumentConverter.27, TableNestingTracker,
/// the PLC iterators ItemTraverser/ItemValueWriter); DocumentBuilder (DocumentBuilder.2.cs) implements it. Start/End calls
/// open and close the document, sections, stories, paragraphs, fields, shapes, notes, comments, tables and custom XML.
/// </summary>
internal interface IDocumentWriter
{
	void StartDocument();

	void EndDocument(bool completed);

	void StartSection(SectionProperties properties);

	void EndSection();

	void StartBody();

	void EndBody();

	void StartHeaderFooter(WelriTec.Documents.HeaderFooterType type);

	void EndHeaderFooter();

	void StartNoteSeparator(WelriTec.FootnoteSeparatorType type);

	void EndNoteSeparator();

	void StartParagraph();

	void EndParagraph(WelriTec.Formatting.ParagraphFormat format, WelriTec.Formatting.CharacterFormat breakFormat);

	void WriteText(string text, WelriTec.Formatting.CharacterFormat format);

	void WriteChar(char character, WelriTec.Formatting.CharacterFormat format);

	void WriteSymbol(FormatState symbolData, WelriTec.Formatting.CharacterFormat format);

	void WriteFormField(FormFieldAttributes attributes, WelriTec.Formatting.CharacterFormat format);

	void StartField(WelriTec.Formatting.CharacterFormat format, WelriTec.FieldType type);

	void WriteFieldSeparator(WelriTec.Formatting.CharacterFormat format, CustomProperties2 separatorData);

	void EndField(WelriTec.Formatting.CharacterFormat format, bool isLocked, bool isDirty);

	void WriteShape(WelriTec.Fields.Shape.ShapeBase shape);

	void StartTextBox(global::ShapeObject shape);

	void EndTextBox(global::ShapeObject shape);

	void StartFootnote(WelriTec.FootnoteType type, bool isAutoNumbered, string customMarker, WelriTec.Formatting.CharacterFormat markerFormat);

	void EndFootnote();

	void StartComment(int commentId, string initial, string author, System.DateTime dateTime, WelriTec.Formatting.CharacterFormat format);

	void EndComment();

	void WriteCommentStart(int commentId);

	void WriteCommentEnd(int commentId);

	void WriteBookmarkStart(string name, int flags);

	void WriteBookmarkEnd(string name);

	void StartTable();

	void EndTable();

	void StartRow();

	void EndRow(WelriTec.Formatting.RowFormat format);

	void StartCell();

	void EndCell();

	void EndSmartTag();

	void StartCustomXml(CustomXmlNode node);

	void EndCustomXml();

	WelriTec.FieldType GetCurrentFieldType();
}
