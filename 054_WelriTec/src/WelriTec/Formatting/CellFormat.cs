using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The format of a table cell: borders, paddings, shading, alignment, merging, text direction and width
	/// in points.
	/// </summary>
	public partial class CellFormat : WordAttrCollection
	{
		internal const int BordersKey = 1;
		// The shading keys are the docx cell writer's (DocxPackageWriter.12.2: 3 back colour, 4 fore colour,
		// 5 texture); the paddings take a key no writer reads. Vertical alignment (3060), the merges (3030
		// horizontal, 3040 vertical), text wrapping (3180) and fit text (3190) take the keys the binary table
		// readers and writers set and read them under (TableReader.2, TableFormatHandler, TableBinaryWriter, ...).
		internal const int VerticalAlignmentKey = 3060;
		internal const int BackColorKey = 3;
		internal const int ForeColorKey = 4;
		internal const int TextureStyleKey = 5;
		internal const int PaddingsKey = 3230;
		internal const int VerticalMergeKey = 3040;
		internal const int HorizontalMergeKey = 3030;
		internal const int TextDirectionKey = 7;
		internal const int CellWidthKey = 8;
		internal const int WidthUnitKey = 3014;
		// The number of grid columns the cell spans (w:gridSpan), the key of the RTF table grid helper.
		internal const int GridSpanKey = 3900;
		internal const int TextWrapKey = 3180;
		internal const int FitTextKey = 3190;
		internal const int SamePaddingsAsTableKey = 11;

		private Borders m_borders;

		private Paddings m_paddings;

		public CellFormat()
		{
		}

		public CellFormat(Document doc)
			: base(doc)
		{
		}

		public Borders Borders
		{
			get
			{
				if (m_borders == null)
				{
					m_borders = new Borders(this, BordersKey);
				}
				return m_borders;
			}
		}

		public Paddings Paddings
		{
			get
			{
				if (m_paddings == null)
				{
					m_paddings = new Paddings(this, PaddingsKey);
				}
				return m_paddings;
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return (VerticalAlignment)this[VerticalAlignmentKey]; }
			set { this[VerticalAlignmentKey] = value; }
		}

		public Color BackColor
		{
			get { return (Color)this[BackColorKey]; }
			set { this[BackColorKey] = value; }
		}

		/// <summary>
		/// The pattern colour of the cell shading (w:shd color).
		/// </summary>
		internal Color ForeColor
		{
			get { return (Color)this[ForeColorKey]; }
			set { this[ForeColorKey] = value; }
		}

		internal TextureStyle TextureStyle
		{
			get { return (TextureStyle)this[TextureStyleKey]; }
			set { this[TextureStyleKey] = value; }
		}

		public CellMerge VerticalMerge
		{
			get { return (CellMerge)this[VerticalMergeKey]; }
			set { this[VerticalMergeKey] = value; }
		}

		public CellMerge HorizontalMerge
		{
			get { return (CellMerge)this[HorizontalMergeKey]; }
			set { this[HorizontalMergeKey] = value; }
		}

		public TextDirection TextDirection
		{
			get { return (TextDirection)this[TextDirectionKey]; }
			set { this[TextDirectionKey] = value; }
		}

		/// <summary>
		/// Width of the cell in points.
		/// </summary>
		public float CellWidth
		{
			get { return (float)this[CellWidthKey]; }
			set { this[CellWidthKey] = value; }
		}

		/// <summary>
		/// The unit of the cell's preferred width (the readers keep the binary format's width unit under 3014).
		/// </summary>
		internal FtsWidth WidthUnit
		{
			get { return (FtsWidth)this[WidthUnitKey]; }
			set { this[WidthUnitKey] = value; }
		}

		internal short GridSpan
		{
			get { return (short)this[GridSpanKey]; }
			set { this[GridSpanKey] = value; }
		}

		public bool TextWrap
		{
			get { return (bool)this[TextWrapKey]; }
			set { this[TextWrapKey] = value; }
		}

		public bool FitText
		{
			get { return (bool)this[FitTextKey]; }
			set { this[FitTextKey] = value; }
		}

		/// <summary>
		/// True when the cell takes its paddings from the table.
		/// </summary>
		public bool SamePaddingsAsTable
		{
			get { return (bool)this[SamePaddingsAsTableKey]; }
			set { this[SamePaddingsAsTableKey] = value; }
		}

		/// <summary>
		/// The cell borders under the name the built-in table styles use (WelriTec/Documents/Style*.cs).
		/// </summary>
		internal Borders method_81()
		{
			return Borders;
		}

		internal Borders GetBorders()
		{
			return Borders;
		}

		private short m_cellx;

		/// <summary>
		/// The right edge of the cell from the row's start in twips (RTF \cellx): the RTF readers set it per cell and
		/// derive the cell widths from the edges, the RTF writer writes it back.
		/// </summary>
		internal short Cellx
		{
			get { return m_cellx; }
			set { m_cellx = value; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case VerticalAlignmentKey:
					return VerticalAlignment.Top;
				case BackColorKey:
				case ForeColorKey:
					return Color.Empty;
				case TextureStyleKey:
					return TextureStyle.TextureNone;
				case VerticalMergeKey:
				case HorizontalMergeKey:
					return CellMerge.None;
				case TextDirectionKey:
					return TextDirection.TopToBottom;
				case CellWidthKey:
					return 0f;
				case WidthUnitKey:
					return FtsWidth.None;
				case GridSpanKey:
					return (short)1;
				case TextWrapKey:
				case SamePaddingsAsTableKey:
					return true;
				case FitTextKey:
					return false;
			}
			return base.GetDefValue(key);
		}

		internal override void CopyPropertiesTo(FormatBase destination)
		{
			base.CopyPropertiesTo(destination);
			CellFormat target = destination as CellFormat;
			if (target != null)
			{
				if (m_borders != null)
				{
					m_borders.CopyPropertiesTo(target.Borders);
				}
				if (m_paddings != null)
				{
					m_paddings.CopyPropertiesTo(target.Paddings);
				}
				target.m_cellx = m_cellx;
			}
		}
	}
}
