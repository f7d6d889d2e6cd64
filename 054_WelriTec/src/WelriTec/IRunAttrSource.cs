// Written from its callers: the run-owner marker the run-properties writers take (WordMlWriter, RunFormatWriter.4), the picture-part context EmbeddedObjectExporter implements, and a break's clear type and carriage-return flag (set by the readers, written by the savers).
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
	ShapeZOrderWriter Source { get; }

	string PicturePrefix { get; }

	string PictureExtension { get; }

	ArrayList Parts { get; }

	string GetShapeName(int shapeId);

	string ResolveName(string name);

	string AddImage(byte[] imageBytes);

	bool IsActive { get; set; }
}
