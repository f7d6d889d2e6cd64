// Written from its callers (RtfDocumentReader.TableCells PopTableStack lines 340/361: Table.CompleteTable; RtfDocumentReader.ProcessText:201 font-table end: Document.AddStyle(BuiltinStyle); RtfDocumentReader.ApplyProperty group shapes: GroupShape.NumLevel).
using System.Collections.Generic;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The document's built-in style of that identifier (written from the RTF readers' font-table end: the Normal style
		/// takes the default font): the one the document has under its name, else a new one added to the styles.
		/// </summary>
		public WelriTec.Documents.Style AddStyle(BuiltinStyle identifier)
		{
			WelriTec.Documents.Style style = WelriTec.Documents.Style.CreateBuiltinStyle(identifier, this);
			WelriTec.Documents.Style existing = FindStyle(style.Name);
			if (existing != null)
			{
				return existing;
			}
			AddStyle(style);
			return style;
		}
	}

	public partial class Table
	{
		/// <summary>
		/// Ends a table the RTF reader has read: fills the table's grid (TableGrid, twips from the table's left edge, the
		/// first 0) from the right edges (\cellx) of the cells of every row, which is all RTF gives of the grid.
		/// </summary>
		internal void CompleteTable()
		{
			float left = float.MaxValue;
			foreach (TableRow row in Rows)
			{
				if (row.Cells.Count > 0)
				{
					TableCell first = row.Cells[0];
					left = System.Math.Min(left, first.CellFormat.Cellx - first.CellFormat.CellWidth * 20f);
				}
			}
			if (left == float.MaxValue)
			{
				return;
			}
			SortedSet<float> edges = new SortedSet<float>();
			foreach (TableRow row in Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					edges.Add(cell.CellFormat.Cellx - left);
				}
			}
			TableGrid.Clear();
			TableGrid.Add(0f);
			foreach (float edge in edges)
			{
				if (edge > 0f)
				{
					TableGrid.Add(edge);
				}
			}
		}
	}
}

/// <summary>
/// The RTF readers' scale of a shape group: group coordinate units per twip of the group's width (\shpgrp with a
/// 1000 x 1000 coordinate space: coordsize / (width * 20), at least 1); child positions (\shpleft, \shptop) are divided
/// by it. 1 until the group start sets it.
/// </summary>
internal partial class GroupShape
{
	internal int NumLevel { get; set; } = 1;
}

namespace WelriTec.Fields
{
	/// <summary>
	/// An IF field ({ IF expression1 operator expression2 "true text" "false text" }): the readers make it for FieldIf codes
	/// (RtfDocumentReader.CreateField BuildIfField, DocxReader.ProcessFields, spr_.2, EndHandler), the layout tests for it (ColumnBalancer.ParagraphHasColumnBreak,
	/// BodyLayouter); a field like the others otherwise.
	/// </summary>
	public class IfField : Field
	{
		public IfField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldIf;
		}
	}
}
