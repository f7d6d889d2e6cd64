// Written from its callers (the table-grid sync TableGridWriter.ApplyRowDefaults and the WordML
// row-revision writer RowFormatRevisionWriter): TableRow.CompleteRow, the end of a row the readers build (DocxReader.ReadTable;
// its twins DocumentConverter and DocumentBuilder.2 call it row.CompleteRow / row.UpdateCellWidths, which the grid
// helpers TableGridSerializer and RtfTableGridHelper name UpdateCellWidths(row) = TableGridWriter.ApplyRowDefaults);
// TableCell.SetCellWidth (width and its unit); CellFormat.RevisedPr (as RowFormat.RevisedPr);
// WordAttrCollection.AcceptFormatRevision: the format takes the values the tracked change holds and keeps no change, as
// the callers read it (RowFormatRevisionWriter writes as the change the keys accepting alters; RunFormatWriter.4 writes
// the accepted format as the properties and the format itself inside the change element).
namespace WelriTec
{
	public partial class TableRow
	{
		/// <summary>
		/// Ends a row a reader has built: the table's grid (key 5103) is made from the first row's cell widths when no
		/// reader set it, and the cells take their widths in twips from the grid columns they span.
		/// </summary>
		internal void CompleteRow()
		{
			TableGridWriter.ApplyRowDefaults(this);
		}
	}

	public partial class TableCell
	{
		/// <summary>
		/// Sets the cell's preferred width and its unit (points, or percent of the table width).
		/// </summary>
		internal void SetCellWidth(float width, FtsWidth widthType)
		{
			Width = width;
			WidthType = widthType;
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class CellFormat
	{
		/// <summary>
		/// The cell format as revised: the format the tracked change holds, else the format itself.
		/// </summary>
		internal CellFormat RevisedPr
		{
			get { return FormatRevision != null ? (CellFormat)FormatRevision.GetFormat() : this; }
		}
	}

	public abstract partial class WordAttrCollection
	{
		/// <summary>
		/// Accepts the tracked formatting change: the values the change holds under its keys are set on this format, which
		/// then carries no change. The parts kept as formats of their own (borders, paddings, position) are not taken:
		/// the callers accept on a Clone, which shares those parts with the format it copies.
		/// </summary>
		internal void AcceptFormatRevision()
		{
			if (FormatRevision == null)
			{
				return;
			}
			foreach (System.Collections.Generic.KeyValuePair<int, object> entry in FormatRevision.GetFormat().PropertiesHash)
			{
				this[entry.Key] = entry.Value;
			}
			FormatRevision = null;
			IsChangedFormat = false;
		}
	}
}
