// Written from its callers: the docx table style writers (DocxPackageWriter.WriteRunProperties WriteTableProperties /
// WriteParagraphProperties / WriteCellProperties, called by the style writer .45.2) read a table style's table and row
// format (RowFormat) for w:tblPr / w:trPr; the style reader (DocxReader.ReadStyle ReadTableFormat / ReadTextProperties) fills them.
// Twins: DocumentXmlWriter.66 WriteRowProperties (IsHeader, IsHidden, IsBreakAcrossPages), 055 Styles (shading keys 108/111/110),
// DocxPackageWriter.46.2 / DocumentExporter.50 (band sizes under 4500/4510). The package writer's latent styles as read.
using System.Drawing;

namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		// The shading colour beside the back colour (108) and texture (110) of a table format (055 Styles WriteRowBorders).
		internal const int ForeColorKey = 111;

		// A row's hidden flag (w:trPr w:hidden); no binary reader or writer fixes a key: fresh.
		internal const int IsHiddenKey = 4390;

		internal Color ForeColor
		{
			get { return HasKey(ForeColorKey) ? (Color)this[ForeColorKey] : Color.Empty; }
			set { this[ForeColorKey] = value; }
		}

		internal bool IsHidden
		{
			get { return HasValue(IsHiddenKey) && (bool)this[IsHiddenKey]; }
		}

		internal void SetHidden(bool value)
		{
			this[IsHiddenKey] = value;
		}

		internal long GetRowBandSize()
		{
			return (long)this[RowBandSizeKey];
		}

		internal long GetColumnBandSize()
		{
			return (long)this[ColumnBandSizeKey];
		}
	}
}

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The styles part's w:latentStyles element as an XML node (the writers write it back with WriteTo before the
		/// Word 2010 copy LatentStyles2010); null when none was kept.
		/// </summary>
		internal System.Xml.XmlNode LatentStyles { get; set; }
	}
}

// The field's text case switch (\* Upper, Lower, FirstCap, Caps) and its converted-to-text flag, read on any field by the
// docx field writer (DocxPackageWriter.WriteField WriteField2, twin .ConvertTextWatermark; DocumentExporter.32): they stand here once for all fields,
// MergeField, TextFormField and SequenceField included.
namespace WelriTec.Fields
{
	public partial class Field
	{
		private WelriTec.Documents.TextFormat m_textFormat = WelriTec.Documents.TextFormat.None;

		public WelriTec.Documents.TextFormat TextFormat
		{
			get { return m_textFormat; }
			set { m_textFormat = value; }
		}

		/// <summary>
		/// True once the field was replaced by its text (the writers then write the text only).
		/// </summary>
		internal bool ConvertedToText { get; set; }
	}
}

// The paragraph's remove-when-empty flag, read by the docx paragraph writer (DocxPackageWriter.WriteRowFormat WriteParagraph; twins
// .15, DocumentExporter.17, DocumentFieldWriter.16): an empty paragraph so marked is not written. No file sets it.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal bool RemoveEmpty { get; set; }
	}
}

// The items of an inline content control are paragraph items (SDTInlineContent.Items; its callers DocxPackageWriter.WriteMergeFieldText/.WriteGradientStyle,
// DocxReader.ReadRun, TextConverter take them as a ParagraphItemCollection).
namespace WelriTec.Collections
{
	public partial class ParagraphItemCollection
	{
		internal ParagraphItemCollection(WelriTec.Documents.SDTInlineContent owner)
			: base(owner.Document, owner)
		{
		}
	}
}
