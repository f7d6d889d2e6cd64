using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	/// <summary>
	/// A table: its rows and the format of the whole table.
	/// </summary>
	public partial class Table : DocumentContainer
	{
		private RowFormat m_tableFormat;

		public Table(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Table; }
		}

		public RowCollection Rows
		{
			get { return (RowCollection)ChildObjects; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new RowCollection(this);
		}

		/// <summary>
		/// The table's grid (w:tblGrid) as the readers keep it: the edges of the grid columns from the table's left
		/// edge, the first 0; empty until a reader fills it.
		/// </summary>
		internal System.Collections.Generic.List<float> TableGrid
		{
			get
			{
				if (m_tableGrid == null)
				{
					m_tableGrid = new System.Collections.Generic.List<float>();
				}
				return m_tableGrid;
			}
		}

		private System.Collections.Generic.List<float> m_tableGrid;

		/// <summary>
		/// The name of the table's style (w:tblStyle); null when the table has none.
		/// </summary>
		internal string TableStyleName { get; set; }

		/// <summary>
		/// The document's table style named TableStyleName; null when the table has none.
		/// </summary>
		internal TableStyle2 TableStyle
		{
			get
			{
				if (Document == null || string.IsNullOrEmpty(TableStyleName))
				{
					return null;
				}
				return Document.Styles.FindByName(TableStyleName, StyleType.TableStyle) as TableStyle2;
			}
		}

		// Which conditional parts of the table's style apply (w:tblLook): flags of the table format's TableOption.
		internal bool ApplyStyleForHeaderRow
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.FirstRow); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.FirstRow, value); }
		}

		internal bool ApplyStyleForLastRow
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.LastRow); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.LastRow, value); }
		}

		internal bool ApplyStyleForFirstColumn
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.FirstColumn); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.FirstColumn, value); }
		}

		internal bool ApplyStyleForLastColumn
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.LastColumn); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.LastColumn, value); }
		}

		internal bool ApplyStyleForBandedRows
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.RowBands); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.RowBands, value); }
		}

		internal bool ApplyStyleForBandedColumns
		{
			get { return HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions.ColumnBands); }
			set { SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions.ColumnBands, value); }
		}

		private bool HasTableOption(WelriTec.Documents.Convertors.TableStyleOptions option)
		{
			return (TableFormat.TableOption & option) != 0;
		}

		private void SetTableOption(WelriTec.Documents.Convertors.TableStyleOptions option, bool value)
		{
			TableFormat.TableOption = value ? TableFormat.TableOption | option : TableFormat.TableOption & ~option;
		}

		/// <summary>
		/// The table's preferred width: the table format's (TablePreferredWidthInfo).
		/// </summary>
		internal PreferredWidth PreferredTableWidth
		{
			get { return TableFormat.TablePreferredWidthInfo; }
			set { TableFormat.TablePreferredWidthInfo = value; }
		}

		/// <summary>
		/// The format of the table; the rows inherit unset values from it.
		/// </summary>
		public RowFormat TableFormat
		{
			get
			{
				if (m_tableFormat == null)
				{
					m_tableFormat = new RowFormat(Document);
					m_tableFormat.SetOwner(this);
				}
				return m_tableFormat;
			}
		}

		public TableRow FirstRow
		{
			get { return Rows.Count > 0 ? Rows[0] : null; }
		}

		public TableRow LastRow
		{
			get { return Rows.Count > 0 ? Rows[Rows.Count - 1] : null; }
		}

		/// <summary>
		/// The last cell of the last row, or null.
		/// </summary>
		internal TableCell LastCell
		{
			get { return LastRow != null && LastRow.Cells.Count > 0 ? LastRow.Cells[LastRow.Cells.Count - 1] : null; }
		}

		/// <summary>
		/// True when the table stands inside a table cell.
		/// </summary>
		public bool IsInCell
		{
			get { return Owner is TableCell; }
		}

		public Body OwnerTextBody
		{
			get { return Owner as Body; }
		}

		/// <summary>
		/// True when the table stands in a frame (the readers set it).
		/// </summary>
		internal bool IsFrame { get; set; }

		/// <summary>
		/// True when the table stands for a text box and stands in a table cell.
		/// </summary>
		internal bool IsTextBoxInTable
		{
			get { return IsTextBox && IsInCell; }
		}

		/// <summary>
		/// True when the table stands in the content of a block content control.
		/// </summary>
		internal bool IsSDTTable
		{
			get { return OwnerTextBody != null && OwnerTextBody.Owner is StructureDocumentTag; }
		}

		/// <summary>
		/// Indent of the table from the left margin, in points.
		/// </summary>
		internal float IndentFromLeft
		{
			get { return TableFormat.LeftIndent; }
			set { TableFormat.LeftIndent = value; }
		}

		private int m_defaultColumnsNumber;

		private float m_defaultRowHeight;

		/// <summary>
		/// The number of cells AddRow gives the first row of an empty table.
		/// </summary>
		public int DefaultColumnsNumber
		{
			get { return m_defaultColumnsNumber; }
			set { m_defaultColumnsNumber = value; }
		}

		/// <summary>
		/// The height in points AddRow gives a new row; 0 leaves the row's height automatic.
		/// </summary>
		public float DefaultRowHeight
		{
			get { return m_defaultRowHeight; }
			set { m_defaultRowHeight = value; }
		}

		/// <summary>
		/// Appends a row with as many cells as the last row has (DefaultColumnsNumber, at least one, if the table is empty).
		/// </summary>
		/// <summary>
		/// The width the table layouters give the table, in points (0 until they set it).
		/// </summary>
		internal float LayoutWidth { get; set; }

		/// <summary>
		/// The table stands for a text box (the HTML writer writes a text box as a one-cell table marked so).
		/// </summary>
		internal virtual bool IsTextBox { get; set; }

		/// <summary>
		/// The text box the table stands for (see <see cref="IsTextBox" />), or null.
		/// </summary>
		internal virtual WelriTec.Fields.TextBox TextBox { get; set; }

		/// <summary>
		/// The format of the text box the table stands for, or null.
		/// </summary>
		internal virtual TextBoxFormat TextBoxFormat
		{
			get { return TextBox != null ? TextBox.Format : null; }
		}

		public TableRow AddRow()
		{
			int cellCount = LastRow != null ? LastRow.Cells.Count : System.Math.Max(1, m_defaultColumnsNumber);
			TableRow row = new TableRow(Document);
			if (m_defaultRowHeight > 0)
			{
				row.Height = m_defaultRowHeight;
			}
			Rows.Add(row);
			for (int i = 0; i < cellCount; i++)
			{
				row.AddCell();
			}
			return row;
		}

		/// <summary>
		/// Replaces the rows by <paramref name="rowsNum" /> rows of <paramref name="columnsNum" /> empty cells.
		/// </summary>
		public void ResetCells(int rowsNum, int columnsNum)
		{
			Rows.Clear();
			for (int i = 0; i < rowsNum; i++)
			{
				TableRow row = new TableRow(Document);
				Rows.Add(row);
				for (int j = 0; j < columnsNum; j++)
				{
					row.AddCell();
				}
			}
		}

		/// <summary>
		/// Merges the cells <paramref name="startCellIndex" /> to <paramref name="endCellIndex" /> of a row into one:
		/// the first starts the merge, the others continue it.
		/// </summary>
		public void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex)
		{
			TableRow row = Rows[rowIndex];
			for (int i = startCellIndex; i <= endCellIndex; i++)
			{
				row.Cells[i].CellFormat.HorizontalMerge = i == startCellIndex ? CellMerge.Start : CellMerge.Continue;
			}
		}

		protected override object CloneImpl()
		{
			Table clone = (Table)base.CloneImpl();
			clone.m_tableFormat = null;
			clone.m_tableGrid = m_tableGrid != null ? new System.Collections.Generic.List<float>(m_tableGrid) : null;
			if (m_tableFormat != null)
			{
				m_tableFormat.CopyPropertiesTo(clone.TableFormat);
			}
			return clone;
		}
	}
}
