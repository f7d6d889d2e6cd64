using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	/// <summary>
	/// A cell of a table row: a body (paragraphs, nested tables) with a cell format.
	/// </summary>
	public partial class TableCell : Body
	{
		private CellFormat m_cellFormat;

		private CharacterFormat m_charFormat;

		public TableCell(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TableCell; }
		}

		/// <summary>
		/// The cell's layout data (column index, resolved borders, merge state: CellLayout), which the table layouters
		/// read as aec and cast to CellLayout.
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new CellLayout(this);
		}

		public CellFormat CellFormat
		{
			get
			{
				if (m_cellFormat == null)
				{
					m_cellFormat = new CellFormat(Document);
					m_cellFormat.SetOwner(this);
				}
				return m_cellFormat;
			}
		}

		public TableRow OwnerRow
		{
			get { return Owner as TableRow; }
		}

		/// <summary>
		/// Width of the cell in points.
		/// </summary>
		public float Width
		{
			get { return CellFormat.CellWidth; }
			set { CellFormat.CellWidth = value; }
		}

		/// <summary>
		/// The number of grid columns the cell spans: the cell format's.
		/// </summary>
		internal short GridSpan
		{
			get { return CellFormat.GridSpan; }
			set { CellFormat.GridSpan = value; }
		}

		/// <summary>
		/// The unit of Width (points, percent of the table, automatic): the cell format's width unit.
		/// </summary>
		internal FtsWidth WidthType
		{
			get { return CellFormat.WidthUnit; }
			set { CellFormat.WidthUnit = value; }
		}

		/// <summary>
		/// The shading pattern colour and pattern of the cell (kept in the cell format).
		/// </summary>
		internal System.Drawing.Color ForeColor
		{
			get { return CellFormat.ForeColor; }
			set { CellFormat.ForeColor = value; }
		}

		internal TextureStyle TextureStyle
		{
			get { return CellFormat.TextureStyle; }
			set { CellFormat.TextureStyle = value; }
		}

		/// <summary>
		/// The width the table layout gives the cell, in points (the layouters set it; 0 until then).
		/// </summary>
		internal float LayoutWidth { get; set; }

		/// <summary>
		/// Position of the cell in its row, or -1.
		/// </summary>
		public int GetCellIndex()
		{
			return OwnerRow != null ? OwnerRow.Cells.IndexOf(this) : -1;
		}

		/// <summary>
		/// The character format of the cell mark (the end-of-cell character).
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
			TableCell clone = (TableCell)base.CloneImpl();
			clone.m_cellFormat = null;
			if (m_cellFormat != null)
			{
				m_cellFormat.CopyPropertiesTo(clone.CellFormat);
			}
			clone.m_charFormat = null;
			if (m_charFormat != null)
			{
				m_charFormat.CopyPropertiesTo(clone.CharacterFormat);
			}
			return clone;
		}

		/// <summary>
		/// The cell's width as a percentage of its grid width (the RTF readers set it); 100 when not scaled.
		/// </summary>
		internal float Scaling { get; set; } = 100f;
	}
}
