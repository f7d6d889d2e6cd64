using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The format of a text box: size and position in points, wrapping, outline, fill and inner margins.
	/// </summary>
	public partial class TextBoxFormat : OwnerHolder
	{
		private float m_width = 100f;
		private float m_height = 50f;
		private float m_horizontalPosition;
		private float m_verticalPosition;
		private HorizontalOrigin m_horizontalOrigin = HorizontalOrigin.Column;
		private VerticalOrigin m_verticalOrigin = VerticalOrigin.Paragraph;
		private ShapeHorizontalAlignment m_horizontalAlignment;
		private ShapeVerticalAlignment m_verticalAlignment;
		private TextWrappingStyle m_textWrappingStyle;
		private TextWrappingType m_textWrappingType;
		private Color m_lineColor = Color.Black;
		private float m_lineWidth = 0.75f;
		private TextBoxLineStyle m_lineStyle;
		private LineDashing m_lineDashing = LineDashing.Solid;
		private bool m_noLine;
		private Color m_fillColor = Color.White;
		private float m_rotation;
		private bool m_isBelowText;
		private int m_textBoxShapeID;
		private long m_orderIndex;
		private bool m_isFitShapeToText;
		private ShapeVerticalAlignment m_textAnchor;
		private MarginsF m_internalMargin = new MarginsF(7.2f, 3.6f, 7.2f, 3.6f);
		private Background m_fillEfects;

		public TextBoxFormat(Document doc)
			: base(doc)
		{
		}

		public float Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public float Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public float HorizontalPosition
		{
			get { return m_horizontalPosition; }
			set { m_horizontalPosition = value; }
		}

		public float VerticalPosition
		{
			get { return m_verticalPosition; }
			set { m_verticalPosition = value; }
		}

		public HorizontalOrigin HorizontalOrigin
		{
			get { return m_horizontalOrigin; }
			set { m_horizontalOrigin = value; }
		}

		public VerticalOrigin VerticalOrigin
		{
			get { return m_verticalOrigin; }
			set { m_verticalOrigin = value; }
		}

		public ShapeHorizontalAlignment HorizontalAlignment
		{
			get { return m_horizontalAlignment; }
			set { m_horizontalAlignment = value; }
		}

		public ShapeVerticalAlignment VerticalAlignment
		{
			get { return m_verticalAlignment; }
			set { m_verticalAlignment = value; }
		}

		public TextWrappingStyle TextWrappingStyle
		{
			get { return m_textWrappingStyle; }
			set { m_textWrappingStyle = value; }
		}

		public TextWrappingType TextWrappingType
		{
			get { return m_textWrappingType; }
			set { m_textWrappingType = value; }
		}

		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		public float LineWidth
		{
			get { return m_lineWidth; }
			set { m_lineWidth = value; }
		}

		public TextBoxLineStyle LineStyle
		{
			get { return m_lineStyle; }
			set { m_lineStyle = value; }
		}

		public LineDashing LineDashing
		{
			get { return m_lineDashing; }
			set { m_lineDashing = value; }
		}

		/// <summary>
		/// True when the box has no outline.
		/// </summary>
		public bool NoLine
		{
			get { return m_noLine; }
			set { m_noLine = value; }
		}

		public Color FillColor
		{
			get { return m_fillColor; }
			set { m_fillColor = value; }
		}

		public float Rotation
		{
			get { return m_rotation; }
			set { m_rotation = value; }
		}

		public bool IsBelowText
		{
			get { return m_isBelowText; }
			set { m_isBelowText = value; }
		}

		public int TextBoxShapeID
		{
			get { return m_textBoxShapeID; }
			set { m_textBoxShapeID = value; }
		}

		/// <summary>
		/// Drawing order among the floating objects.
		/// </summary>
		public long OrderIndex
		{
			get { return m_orderIndex; }
			set { m_orderIndex = value; }
		}

		public bool IsFitShapeToText
		{
			get { return m_isFitShapeToText; }
			set { m_isFitShapeToText = value; }
		}

		/// <summary>
		/// Where the text stands vertically inside the box.
		/// </summary>
		public ShapeVerticalAlignment TextAnchor
		{
			get { return m_textAnchor; }
			set { m_textAnchor = value; }
		}

		/// <summary>
		/// Space between the outline and the text.
		/// </summary>
		public MarginsF InternalMargin
		{
			get { return m_internalMargin; }
		}

		/// <summary>
		/// The fill of the text box (colour, gradient, picture or texture).
		/// </summary>
		internal Background FillEfects
		{
			get
			{
				if (m_fillEfects == null)
				{
					m_fillEfects = new Background();
				}
				return m_fillEfects;
			}
		}

		/// <summary>
		/// Direction of the text in the box.
		/// </summary>
		internal TextDirection LayoutFlowAlt { get; set; }

		/// <summary>
		/// Id of the text box in its story chain.
		/// </summary>
		internal float TextBoxIdentificator { get; set; }

		/// <summary>
		/// The box is laid out inside the table cell it is anchored in.
		/// </summary>
		internal bool IsAllowInCell { get; set; } = true;

		/// <summary>
		/// The text box is the text of a shape (of a group shape).
		/// </summary>
		internal bool IsInShape { get; set; }

		internal bool IsInGroupShape { get; set; }

		/// <summary>
		/// Size relative to the page or margin, in percent (0 when not set).
		/// </summary>
		internal float WidthPercent { get; set; }

		internal float HeightPercent { get; set; }

		/// <summary>
		/// The text turns with the box.
		/// </summary>
		internal bool TextboxRotateText { get; set; }

		/// <summary>
		/// Where the layout placed the box, in points.
		/// </summary>
		internal PointF StartPoint { get; set; }

		internal TextBoxFormat Clone(Document doc)
		{
			TextBoxFormat clone = (TextBoxFormat)MemberwiseClone();
			clone.SetOwner(doc, null);
			clone.m_internalMargin = new MarginsF(m_internalMargin.Left, m_internalMargin.Top, m_internalMargin.Right, m_internalMargin.Bottom);
			clone.Adjustment = new System.Collections.Generic.List<int>(Adjustment);
			clone.DocxStyleProps = new System.Collections.Generic.List<string>(DocxStyleProps);
			return clone;
		}

		/// <summary>
		/// True when the wrap polygon's points were edited by hand (the wrapPolygon "edited" attribute).
		/// </summary>
		internal bool IsEditWrapPolygonPoint { get; set; }

		/// <summary>
		/// Vertices of the wrap polygon (tight/through wrapping), or null.
		/// </summary>
		internal AttributePair[] WrapPolygon { get; set; }

		/// <summary>
		/// Distance between the text box and the text wrapped around it, in points.
		/// </summary>
		public float WrapDistanceLeft { get; set; }

		public float WrapDistanceTop { get; set; }

		public float WrapDistanceRight { get; set; }

		public float WrapDistanceBottom { get; set; }

		public bool AllowOverlap { get; set; } = true;

		/// <summary>
		/// How text wraps inside the box (MS-ODRAW wrapText, property 133).
		/// </summary>
		internal WelriTec.WrapMode TextBoxWrapMode { get; set; }

		/// <summary>
		/// What WidthPercent and HeightPercent are relative to.
		/// </summary>
		internal HorizontalOrigin RelationWidth { get; set; }

		internal VerticalOrigin RelationHeight { get; set; }

		/// <summary>
		/// Position relative to the page or margin, in percent (0 when not set).
		/// </summary>
		internal float LeftPercent { get; set; }

		internal float TopPercent { get; set; }

		/// <summary>
		/// The shape type of the box (202, msosptTextBox, unless read otherwise).
		/// </summary>
		internal int ShapeTypeId { get; set; } = 202;

		internal bool IsHeaderTextBox { get; set; }

		internal float Opacity { get; set; }

		internal bool TextUpRight { get; set; }

		/// <summary>
		/// The shape's adjust values, in order.
		/// </summary>
		internal System.Collections.Generic.List<int> Adjustment { get; set; } = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Style entries ("name:value") read from the source and written back as they were.
		/// </summary>
		internal System.Collections.Generic.List<string> DocxStyleProps { get; private set; } = new System.Collections.Generic.List<string>();

		internal bool HasDocxProps
		{
			get { return DocxStyleProps.Count > 0; }
		}

		/// <summary>
		/// The text box this format belongs to.
		/// </summary>
		internal WelriTec.Fields.TextBox ParentTextBox
		{
			get { return OwnerBase as WelriTec.Fields.TextBox; }
		}
	}
}
