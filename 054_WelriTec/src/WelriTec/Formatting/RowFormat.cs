using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The format of a table row, and of a whole table (Table.TableFormat): borders, paddings, alignment,
	/// indent and cell spacing in points.
	/// </summary>
	public partial class RowFormat : WordAttrCollection
	{
		internal const int BordersKey = 1;
		internal const int PaddingsKey = 3;
		internal const int CellSpacingKey = 52;
		// Left indent (4340, points), autofit (4240), right-to-left (4380), alignment (4010) and breaking across
		// pages (4360, the inverse of the binary format's cannot-split) take the keys the binary table reader and
		// writer (TableReader.2, TableRowWriter.3) set and read them under.
		internal const int LeftIndentKey = 4340;
		internal const int IsAutoResizedKey = 4240;
		internal const int BidiKey = 4380;
		internal const int HorizontalAlignmentKey = 4010;
		internal const int IsBreakAcrossPagesKey = 4360;
		internal const int BackColorKey = 108;
		// The row shading's texture beside its back color (the RTF and docx row readers copy it under HasValue(110)).
		internal const int TextureStyleKey = 110;

		internal const int PositioningKey = 120;
		// Keys as the row-property readers and writers use them (RowSprmWriter, RowFormatInfo).
		internal const int WrapTextAroundKey = 119;
		internal const int HeightTypeKey = 4110;
		internal const int HeightKey = 4120;
		internal const int LayoutTypeKey = 4240;
		internal const int GridBeforeWidthKey = 4250;
		internal const int GridAfterWidthKey = 4260;
		internal const int CellSpacingExKey = 4290;
		internal const int GridBeforeKey = 5104;
		internal const int GridAfterKey = 5105;
		// The table look (w:tblLook / TableStyleOptions, 4140) and the table's preferred width (4230, the PreferredWidth the
		// binary table reader and most writers read and construct there).
		internal const int TableOptionKey = 4140;
		internal const int PreferredWidthKey = 4230;

		// A table style's band sizes (w:tblStyleColBandSize, w:tblStyleRowBandSize), the keys the 054 table style writers
		// read them under (DocxPackageWriter.47.3/.46.2, DocumentExporter.50: 4500 row, 4510 column).
		internal const int ColumnBandSizeKey = 4510;

		internal const int RowBandSizeKey = 4500;

		// The istd of the table's style (sprmTIstd), the key the binary readers and writers read as an int.
		internal const int StyleIndexKey = 4005;

		private Borders m_borders;

		private Paddings m_paddings;

		private TablePositioning m_positioning;

		public RowFormat()
		{
		}

		public RowFormat(Document doc)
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

		/// <summary>
		/// Where a floating table stands.
		/// </summary>
		public TablePositioning Positioning
		{
			get
			{
				if (m_positioning == null)
				{
					m_positioning = new TablePositioning(this, PositioningKey);
				}
				return m_positioning;
			}
		}

		public float CellSpacing
		{
			get { return (float)this[CellSpacingKey]; }
			set { this[CellSpacingKey] = value; }
		}

		public float LeftIndent
		{
			get { return (float)this[LeftIndentKey]; }
			set { this[LeftIndentKey] = value; }
		}

		/// <summary>
		/// Autofit: the binary and docx readers and writers keep it under 4240 as the table's LayoutType.
		/// </summary>
		public bool IsAutoResized
		{
			get { return LayoutType == LayoutType.AutoFit; }
			set { LayoutType = value ? LayoutType.AutoFit : LayoutType.Fixed; }
		}

		public bool Bidi
		{
			get { return (bool)this[BidiKey]; }
			set { this[BidiKey] = value; }
		}

		public RowAlignment HorizontalAlignment
		{
			get { return (RowAlignment)this[HorizontalAlignmentKey]; }
			set { this[HorizontalAlignmentKey] = value; }
		}

		public bool IsBreakAcrossPages
		{
			get { return (bool)this[IsBreakAcrossPagesKey]; }
			set { this[IsBreakAcrossPagesKey] = value; }
		}

		public Color BackColor
		{
			get { return (Color)this[BackColorKey]; }
			set { this[BackColorKey] = value; }
		}

		public TextureStyle TextureStyle
		{
			get { return (TextureStyle)this[TextureStyleKey]; }
			set { this[TextureStyleKey] = value; }
		}

		// The method forms the table style readers and the built-in table styles use on a style's table format.
		/// <summary>
		/// True when the table floats and text wraps around it.
		/// </summary>
		public bool WrapTextAround
		{
			get { return (bool)this[WrapTextAroundKey]; }
			set { this[WrapTextAroundKey] = value; }
		}

		public TableRowHeightType HeightType
		{
			get { return (TableRowHeightType)this[HeightTypeKey]; }
			set { this[HeightTypeKey] = value; }
		}

		/// <summary>
		/// Height of the row in points.
		/// </summary>
		public float Height
		{
			get { return (float)this[HeightKey]; }
			set { this[HeightKey] = value; }
		}

		public LayoutType LayoutType
		{
			get { return (LayoutType)this[LayoutTypeKey]; }
			set { this[LayoutTypeKey] = value; }
		}

		/// <summary>
		/// Cell spacing in points as the binary reader stores it.
		/// </summary>
		public float CellSpacingEx
		{
			get { return (float)this[CellSpacingExKey]; }
			set { this[CellSpacingExKey] = value; }
		}

		/// <summary>
		/// Number of grid columns skipped before (after) the first (last) cell of the row.
		/// </summary>
		public int GridBefore
		{
			get { return (int)this[GridBeforeKey]; }
			set { this[GridBeforeKey] = value; }
		}

		public int GridAfter
		{
			get { return (int)this[GridAfterKey]; }
			set { this[GridAfterKey] = value; }
		}

		/// <summary>
		/// Width of the skipped grid columns before (after) the row.
		/// </summary>
		internal PreferredWidth GridBeforeWidth
		{
			get { return GetWidth(GridBeforeWidthKey); }
			set { this[GridBeforeWidthKey] = value; }
		}

		internal PreferredWidth GridAfterWidth
		{
			get { return GetWidth(GridAfterWidthKey); }
			set { this[GridAfterWidthKey] = value; }
		}

		/// <summary>
		/// The table's preferred width; the readers and writers also call it TablePreferredWidthInfo.
		/// </summary>
		internal PreferredWidth PreferredWidth
		{
			get { return GetWidth(PreferredWidthKey); }
		}

		internal PreferredWidth TablePreferredWidthInfo
		{
			get { return GetWidth(PreferredWidthKey); }
			set { this[PreferredWidthKey] = value; }
		}

		/// <summary>
		/// Which conditional parts of the table style apply (first row, banded rows, ...).
		/// </summary>
		internal WelriTec.Documents.Convertors.TableStyleOptions TableOption
		{
			get { return (WelriTec.Documents.Convertors.TableStyleOptions)this[TableOptionKey]; }
			set { this[TableOptionKey] = value; }
		}

		// The row repeats as a header row on each page (w:tblHeader; [MS-DOC] sprmTTableHeader): the key the readers set.
		internal const int IsHeaderKey = 4040;

		internal bool IsHeader
		{
			get { return HasValue(IsHeaderKey) && (bool)this[IsHeaderKey]; }
			set { this[IsHeaderKey] = value; }
		}

		/// <summary>
		/// The table floats (has a position, w:tblpPr): WrapTextAround under the name 055's RowProperties gives key 119.
		/// </summary>
		internal bool IsFloating
		{
			get { return WrapTextAround; }
			set { WrapTextAround = value; }
		}

		/// <summary>
		/// Whether the row gave a cell spacing of its own (w:tblCellSpacing), as the readers mark it.
		/// </summary>
		internal bool HasCellSpacing { get; set; }

		/// <summary>
		/// The row is marked as inserted (deleted) by a tracked change, with who made it and when.
		/// </summary>
		internal bool IsInsertRevision { get; set; }

		internal bool IsDeleteRevision { get; set; }

		internal EditRevision InsertRevision { get; set; }

		internal EditRevision DeleteRevision { get; set; }

		/// <summary>
		/// The index of the table's style in the binary style sheet (istd, sprmTIstd); 4095 (istdNil) when none is set.
		/// </summary>
		internal int Istd
		{
			get
			{
				object value = GetDirectValue(StyleIndexKey);
				return value != null ? System.Convert.ToInt32(value) : 4095;
			}
			set { this[StyleIndexKey] = value; }
		}

		// The HTML div of the row (w:divId; [MS-DOC] sprmTIpgp): the key 055's RowFormatConverter maps to sprm 25701 and the
		// docx writer asks HasValue(123) for.
		internal const int DivIdKey = 123;

		internal int DivId
		{
			get { return System.Convert.ToInt32(this[DivIdKey]); }
			set { this[DivIdKey] = value; }
		}

		/// <summary>
		/// The row's indent from the left margin in points: the left indent under the name the readers and writers use.
		/// </summary>
		internal float RowIndent
		{
			get { return LeftIndent; }
			set { LeftIndent = value; }
		}

		private PreferredWidth GetWidth(int key)
		{
			PreferredWidth width = GetDirectValue(key) as PreferredWidth;
			if (width == null)
			{
				width = (PreferredWidth)GetDefComposite(key, new PreferredWidth(this, key));
			}
			return width;
		}

		internal Borders GetBorders() { return Borders; }

		internal Paddings GetPaddings() { return Paddings; }

		internal void SetCellSpacing(float value) { CellSpacing = value; }

		internal void SetLeftIndent(float value) { LeftIndent = value; }

		internal void SetAlignment(RowAlignment value) { HorizontalAlignment = value; }

		internal void SetCantSplit(bool value) { IsBreakAcrossPages = !value; }

		/// <summary>
		/// How many rows (columns) one band of a table style's odd/even banding spans.
		/// </summary>
		internal void SetRowBandSize(long value) { this[RowBandSizeKey] = value; }

		internal void SetColumnBandSize(long value) { this[ColumnBandSizeKey] = value; }

		/// <summary>
		/// The row this format belongs to, or null for a table's format.
		/// </summary>
		internal TableRow OwnerRow
		{
			get { return OwnerBase as TableRow; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case CellSpacingKey:
				case LeftIndentKey:
					return 0f;
				case BidiKey:
					return false;
				case IsBreakAcrossPagesKey:
					return true;
				case WrapTextAroundKey:
					return false;
				case HeightTypeKey:
					return TableRowHeightType.AtLeast;
				case HeightKey:
				case CellSpacingExKey:
					return 0f;
				case LayoutTypeKey:
					return LayoutType.AutoFit;
				case GridBeforeKey:
				case GridAfterKey:
					return 0;
				case HorizontalAlignmentKey:
					return RowAlignment.Left;
				case BackColorKey:
					return Color.Empty;
				case TextureStyleKey:
					return TextureStyle.TextureNone;
				case TableOptionKey:
					return WelriTec.Documents.Convertors.TableStyleOptions.Default;
			}
			return base.GetDefValue(key);
		}

		/// <summary>
		/// True when nothing is set on the format, its borders, paddings or position.
		/// </summary>
		internal override bool IsDefault
		{
			get
			{
				return Count == 0 && (m_borders == null || m_borders.IsDefault) && (m_paddings == null || m_paddings.IsDefault)
					&& (m_positioning == null || m_positioning.Count == 0);
			}
		}

		internal override void CopyPropertiesTo(FormatBase destination)
		{
			base.CopyPropertiesTo(destination);
			RowFormat target = destination as RowFormat;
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
				if (m_positioning != null)
				{
					m_positioning.CopyPropertiesTo(target.Positioning);
				}
			}
		}

		/// <summary>
		/// Position of a floating table: distances from the text around it and its position relative to the
		/// margin, page, column or paragraph, in points.
		/// </summary>
		public class TablePositioning : WordAttrCollection
		{
			internal const int HorizPositionKey = 61;
			internal const int VertPositionKey = 62;
			internal const int HorizRelationToKey = 3;
			internal const int VertRelationToKey = 4;
			internal const int HorizPositionAbsKey = 5;
			internal const int VertPositionAbsKey = 6;
			// The position, the distances from the text and the overlap take the keys the binary table reader and writer use
			// (TableReader.2: TFrameLeft 61, TFrameTop 62 (the keys the docx writers test), TDyaFromText 65, TDyaFromTextBottom 66,
			// TDxaFromText 67, TDxaFromTextRight 68, TFNoAllowOverlap 69 as "overlap allowed").
			internal const int DistanceFromTopKey = 65;
			internal const int DistanceFromBottomKey = 66;
			internal const int DistanceFromLeftKey = 67;
			internal const int DistanceFromRightKey = 68;
			internal const int TableOverlapKey = 69;

			internal TablePositioning(FormatBase parent, int key)
				: base(parent, key)
			{
			}

			public float HorizPosition
			{
				get { return (float)this[HorizPositionKey]; }
				set { this[HorizPositionKey] = value; }
			}

			public float VertPosition
			{
				get { return (float)this[VertPositionKey]; }
				set { this[VertPositionKey] = value; }
			}

			/// <summary>
			/// The position in points as the readers and writers of the other renderings name it.
			/// </summary>
			public float HorizPositionEx
			{
				get { return HorizPosition; }
				set { HorizPosition = value; }
			}

			public float VertPositionEx
			{
				get { return VertPosition; }
				set { VertPosition = value; }
			}

			public HorizontalRelation HorizRelationTo
			{
				get { return (HorizontalRelation)this[HorizRelationToKey]; }
				set { this[HorizRelationToKey] = value; }
			}

			public VerticalRelation VertRelationTo
			{
				get { return (VerticalRelation)this[VertRelationToKey]; }
				set { this[VertRelationToKey] = value; }
			}

			public HorizontalPosition HorizPositionAbs
			{
				get { return (HorizontalPosition)this[HorizPositionAbsKey]; }
				set { this[HorizPositionAbsKey] = value; }
			}

			public VerticalPosition VertPositionAbs
			{
				get { return (VerticalPosition)this[VertPositionAbsKey]; }
				set { this[VertPositionAbsKey] = value; }
			}

			public float DistanceFromTop
			{
				get { return (float)this[DistanceFromTopKey]; }
				set { this[DistanceFromTopKey] = value; }
			}

			public float DistanceFromBottom
			{
				get { return (float)this[DistanceFromBottomKey]; }
				set { this[DistanceFromBottomKey] = value; }
			}

			public float DistanceFromLeft
			{
				get { return (float)this[DistanceFromLeftKey]; }
				set { this[DistanceFromLeftKey] = value; }
			}

			public float DistanceFromRight
			{
				get { return (float)this[DistanceFromRightKey]; }
				set { this[DistanceFromRightKey] = value; }
			}

			/// <summary>
			/// True when the table may overlap other floating tables.
			/// </summary>
			public bool TableOverlap
			{
				get { return (bool)this[TableOverlapKey]; }
				set { this[TableOverlapKey] = value; }
			}

			protected override object GetDefValue(int key)
			{
				switch (key)
				{
					case HorizRelationToKey:
						return HorizontalRelation.Column;
					case VertRelationToKey:
						return VerticalRelation.Margin;
					case HorizPositionAbsKey:
						return HorizontalPosition.None;
					case VertPositionAbsKey:
						return VerticalPosition.None;
					case TableOverlapKey:
						return true;
					case HorizPositionKey:
					case VertPositionKey:
					case DistanceFromTopKey:
					case DistanceFromBottomKey:
					case DistanceFromLeftKey:
					case DistanceFromRightKey:
						return 0f;
				}
				return base.GetDefValue(key);
			}
		}
	}
}
