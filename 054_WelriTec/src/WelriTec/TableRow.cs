using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	/// <summary>
	/// A row of a table: its cells, its format and its height in points.
	/// </summary>
	public partial class TableRow : DocumentContainer
	{
		private RowFormat m_rowFormat;

		private CharacterFormat m_charFormat;

		private float m_height;

		private TableRowHeightType m_heightType = TableRowHeightType.AtLeast;

		private bool m_isHeader;

		public TableRow(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TableRow; }
		}

		public WelriTec.Collections.CellCollection Cells
		{
			get { return (WelriTec.Collections.CellCollection)ChildObjects; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new WelriTec.Collections.CellCollection(this);
		}

		/// <summary>
		/// The format of the row; unset values come from the table's format.
		/// </summary>
		public RowFormat RowFormat
		{
			get
			{
				if (m_rowFormat == null)
				{
					m_rowFormat = new RowFormat(Document);
					m_rowFormat.SetOwner(this);
				}
				if (m_rowFormat.BaseFormat == null && OwnerTable != null)
				{
					m_rowFormat.BaseFormat = OwnerTable.TableFormat;
				}
				return m_rowFormat;
			}
		}

		public Table OwnerTable
		{
			get { return Owner as Table; }
		}

		public float Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public TableRowHeightType HeightType
		{
			get { return m_heightType; }
			set { m_heightType = value; }
		}

		/// <summary>
		/// True when the row repeats at the top of each page.
		/// </summary>
		public bool IsHeader
		{
			get { return m_isHeader; }
			set { m_isHeader = value; }
		}

		/// <summary>
		/// Appends an empty cell (with one empty paragraph) and returns it.
		/// </summary>
		public TableCell AddCell()
		{
			TableCell cell = new TableCell(Document);
			Cells.Add(cell);
			cell.AddParagraph();
			return cell;
		}

		/// <summary>
		/// Position of the row in its table, or -1.
		/// </summary>
		public int GetRowIndex()
		{
			return OwnerTable != null ? OwnerTable.Rows.IndexOf(this) : -1;
		}

		/// <summary>
		/// The row's layout data: cells side by side, with the row's position in its table, which the cell layout data reads
		/// the row by (CellLayout.2: (OwnerRow.LayoutInfo as CellBorderState).Index()).
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			CellBorderState info = new CellBorderState(Spire.Layouting.ChildrenLayoutDirection.Horizontal);
			info.SetIndex(GetRowIndex());
			LayoutInfo = info;
		}

		/// <summary>
		/// The character format of the row mark (the end-of-row character).
		/// </summary>
		public CharacterFormat CharacterFormat
		{
			get
			{
				if (m_charFormat == null)
				{
					m_charFormat = new CharacterFormat(Document);
					m_charFormat.SetOwner(this);
				}
				return m_charFormat;
			}
		}

		protected override object CloneImpl()
		{
			TableRow clone = (TableRow)base.CloneImpl();
			clone.m_rowFormat = null;
			if (m_rowFormat != null)
			{
				m_rowFormat.CopyPropertiesTo(clone.RowFormat);
			}
			clone.m_charFormat = null;
			if (m_charFormat != null)
			{
				m_charFormat.CopyPropertiesTo(clone.CharacterFormat);
			}
			return clone;
		}

		/// <summary>
		/// The row is marked inserted / deleted (tracked changes); the readers keep the mark on the row format.
		/// </summary>
		internal bool IsInsertRevision
		{
			get { return RowFormat.IsInsertRevision; }
		}

		internal bool IsDeleteRevision
		{
			get { return RowFormat.IsDeleteRevision; }
		}

		/// <summary>
		/// True when the row has its own table property exceptions (tblPrEx): its row format's borders then apply to its cells.
		/// </summary>
		internal bool HasTblPrEx { get; set; }
	}
}
