// Written from its callers: the paragraph split of the docx writer (DocxPackageWriter.ProcessParagraph, twin
// DocumentExporter.41/.42) and the field-mark copy of DocxPackageWriter.WriteMergeFieldText take over a format's base format after its values
// (CopyFormatFrom; twins FontResolver.6.3 and spr_.2.6 write ImportContainer then ApplyBase(source.BaseFormat)), and give a
// moved field its offset in the new paragraph from the end of the item before it (StartPos/EndPos; StartPos stands
// on every paragraph item, as the text search reads it on breaks too); the WordML border writers (Utf8RtfWriter,
// 055 ContentWriter2) write the border's frame flag (the fFrame bit of the binary Brc, BorderRecord). The WordML enum
// converter EmptyMarker (rendering of spr_.28 sprᬺ) names the conditional table style parts TableStyleOverrideType.
global using TableStyleOverrideType = WelriTec.Documents.ConditionalFormattingCode;

namespace WelriTec.Formatting
{
	public abstract partial class FormatBase
	{
		/// <summary>
		/// Takes over the format <paramref name="source" /> inherits unset values from (after ImportContainer took its values).
		/// </summary>
		internal void CopyFormatFrom(FormatBase source)
		{
			ApplyBase(source.BaseFormat);
		}
	}

	public partial class Border
	{
		internal const int FrameKey = 8;

		/// <summary>
		/// True when the border is drawn as a frame (w:frame; fFrame of the binary Brc).
		/// </summary>
		public bool Frame
		{
			get { return (bool)this[FrameKey]; }
			set { this[FrameKey] = value; }
		}
	}
}

namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase
	{
		/// <summary>
		/// Offset of the item in its paragraph's text (set by the text search and the layout; the docx writer's paragraph
		/// split sets it on the fields it moves).
		/// </summary>
		internal int StartPos { get; set; }

		/// <summary>
		/// Offset just after the item in its paragraph's text: an item other than text takes one character.
		/// </summary>
		internal virtual int EndPos
		{
			get { return StartPos + 1; }
		}
	}

	public partial class TextRange
	{
		internal override int EndPos
		{
			get { return StartPos + TextLength; }
		}
	}
}
