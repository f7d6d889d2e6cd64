using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Base of the drawing objects in a paragraph (shapes, groups, pictures in shapes): kind, bounds in points,
	/// rotation, wrapping and anchoring, and the coordinate space the children of a group use.
	/// </summary>
	public abstract partial class ShapeBase : ParagraphBase
	{
		private ShapeType m_shapeType;
		private double m_left;
		private double m_top;
		private double m_width;
		private double m_height;
		private double m_rotation;
		private int m_id;
		private string m_name = string.Empty;
		private string m_alternativeText = string.Empty;
		private string m_hRef;
		private int m_zOrder;
		private bool m_behindText;
		private TextWrappingStyle m_textWrappingStyle = TextWrappingStyle.Inline;
		private TextWrappingType m_textWrappingType;
		private HorizontalOrigin m_horizontalOrigin = HorizontalOrigin.Column;
		private VerticalOrigin m_verticalOrigin = VerticalOrigin.Paragraph;
		private FlipKind m_flipOrientation;
		private int m_coordOriginX;
		private int m_coordOriginY;
		private int m_coordSizeWidth = 1000;
		private int m_coordSizeHeight = 1000;
		private ShapeAttributes m_shapePr;
		private DocPicture m_imageData;

		protected ShapeBase(Document doc)
			: base(doc)
		{
		}

		protected ShapeBase(Document doc, ShapeType shapeType)
			: base(doc)
		{
			m_shapeType = shapeType;
		}

		public ShapeType ShapeType
		{
			get { return m_shapeType; }
			set { m_shapeType = value; }
		}

		public double Left
		{
			get { return m_left; }
			set { m_left = value; }
		}

		public double Top
		{
			get { return m_top; }
			set { m_top = value; }
		}

		public double Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public double Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>
		/// Rotation in degrees, clockwise.
		/// </summary>
		public double Rotation
		{
			get { return m_rotation; }
			set { m_rotation = value; }
		}

		public SizeF SizeInPoints
		{
			get { return new SizeF((float)m_width, (float)m_height); }
		}

		public int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value ?? string.Empty; }
		}

		public string AlternativeText
		{
			get { return m_alternativeText; }
			set { m_alternativeText = value ?? string.Empty; }
		}

		/// <summary>
		/// The hyperlink of the shape, or null.
		/// </summary>
		public string HRef
		{
			get { return m_hRef; }
			set { m_hRef = value; }
		}

		/// <summary>
		/// Drawing order among the floating shapes.
		/// </summary>
		public int ZOrder
		{
			get { return m_zOrder; }
			set { m_zOrder = value; }
		}

		public bool BehindText
		{
			get { return m_behindText; }
			set { m_behindText = value; }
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

		internal FlipKind FlipOrientation
		{
			get { return m_flipOrientation; }
			set { m_flipOrientation = value; }
		}

		public int CoordOriginX
		{
			get { return m_coordOriginX; }
			set { m_coordOriginX = value; }
		}

		public int CoordOriginY
		{
			get { return m_coordOriginY; }
			set { m_coordOriginY = value; }
		}

		public int CoordSizeWidth
		{
			get { return m_coordSizeWidth; }
			set { m_coordSizeWidth = value; }
		}

		public int CoordSizeHeight
		{
			get { return m_coordSizeHeight; }
			set { m_coordSizeHeight = value; }
		}

		/// <summary>
		/// True when the shape stands in the line of text.
		/// </summary>
		public bool IsInline
		{
			get { return m_textWrappingStyle == TextWrappingStyle.Inline; }
		}

		public bool IsImage
		{
			get { return m_shapeType == ShapeType.Image; }
		}

		public bool IsGroup
		{
			get { return m_shapeType == ShapeType.Group; }
		}

		public bool IsOle
		{
			get { return m_shapeType == ShapeType.OleObject || m_shapeType == ShapeType.OleControl; }
		}

		public bool IsTextbox
		{
			get { return m_shapeType == ShapeType.TextBox; }
		}

		/// <summary>
		/// True when the shape is not inside a group.
		/// </summary>
		public bool IsTopLevel
		{
			get { return !(Owner is ShapeBase); }
		}

		/// <summary>
		/// The shape's drawing properties by key (fill, line, picture, text box, position keys).
		/// </summary>
		internal ShapeAttributes ShapePr
		{
			get
			{
				if (m_shapePr == null)
				{
					m_shapePr = new ShapeAttributes();
				}
				return m_shapePr;
			}
		}

		internal void SetShapeAttr(int key, object value)
		{
			ShapePr.SetAttr(key, value);
		}

		internal void SetShapeAttribute(int key, object value) { SetShapeAttr(key, value); }

		internal void SetShapeProperty(int key, object value) { SetShapeAttr(key, value); }

		internal void SetAttr(int key, object value) { SetShapeAttr(key, value); }

		internal void SetAttribute(int key, object value) { SetShapeAttr(key, value); }

		internal void __n5feceb66ffc86f38d952786c(int key, object value) { SetShapeAttr(key, value); }

		internal void SetPropertyValue(int key, object value) { SetShapeAttr(key, value); }

		internal void imethod_3(int key, object value) { SetShapeAttr(key, value); }

		internal void eph(int key, object value) { SetShapeAttr(key, value); }

		internal void eph(ShapeType shapeType) { SetShapeType(shapeType); }

		internal void eph(TextWrappingStyle style) { TextWrappingStyle = style; }

		/// <summary>
		/// The value of a drawing property: set on the shape, else the default of the key.
		/// </summary>
		internal object GetShapeAttr(int key)
		{
			return ShapePr.GetAttr(key);
		}

		internal object GetShapeAttribute(int key) { return GetShapeAttr(key); }

		internal object GetShapeProperty(int key) { return GetShapeAttr(key); }

		internal object __nd4735e3a265e16eee03f5971(int key) { return GetShapeAttr(key); }

		internal object imethod_2(int key) { return GetShapeAttr(key); }

		/// <summary>
		/// True when the drawing property is set on the shape itself.
		/// </summary>
		internal bool HasShapeAttr(int key)
		{
			return ShapePr.HasKey(key);
		}

		internal bool imethod_5(int key) { return HasShapeAttr(key); }

		/// <summary>
		/// The picture of the shape (an image shape, a picture fill).
		/// </summary>
		internal DocPicture ImageData
		{
			get
			{
				if (m_imageData == null)
				{
					m_imageData = new DocPicture(Document);
				}
				return m_imageData;
			}
		}

		internal void SetShapeType(ShapeType shapeType)
		{
			m_shapeType = shapeType;
		}

		/// <summary>
		/// The size in points (as SizeInPoints), the name the layout and the writers use.
		/// </summary>
		internal SizeF Size
		{
			get { return SizeInPoints; }
		}

		/// <summary>
		/// True while the shape is the picture of a picture bullet (the readers mark it, the writers skip it).
		/// </summary>
		internal bool IsPictureBullet { get; set; }

		/// <summary>
		/// The paragraph item the shape is drawn in (XmlParagraphItem, PictureParagraph), or null.
		/// </summary>
		internal WelriTec.DocumentObject ParentContainer { get; set; }

		/// <summary>
		/// The z-order number the writer hands out while it saves the shapes.
		/// </summary>
		internal int TempZIndex { get; set; }

		/// <summary>
		/// The hyperlink field whose result holds the shape (in the same paragraph), or null.
		/// </summary>
		internal WelriTec.Fields.Field OwnerHyperlinkField
		{
			get
			{
				Paragraph paragraph = OwnerParagraph;
				if (paragraph == null)
				{
					return null;
				}
				int index = paragraph.ChildObjects.IndexOf(this);
				for (int i = index - 1; i >= 0; i--)
				{
					WelriTec.Fields.Field hyperlink = paragraph.ChildObjects[i] as WelriTec.Fields.Field;
					if (hyperlink != null && hyperlink.Type == FieldType.FieldHyperlink)
					{
						if (hyperlink.End == null || hyperlink.End.OwnerParagraph != paragraph || paragraph.ChildObjects.IndexOf(hyperlink.End) > index)
						{
							return hyperlink;
						}
						return null;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The percent width, height and positions (MS-ODRAW pctHoriz, pctVert, pctHorizPos, pctVertPos: keys 1984-1987) as
		/// set on the shape itself, else null.
		/// </summary>
		internal object GetWidthPercent()
		{
			return GetDirectShapeAttr(1984);
		}

		internal object GetHeightPercent()
		{
			return GetDirectShapeAttr(1985);
		}

		internal object GetLeftPercent()
		{
			return GetDirectShapeAttr(1986);
		}

		internal object GetTopPercent()
		{
			return GetDirectShapeAttr(1987);
		}

		/// <summary>
		/// What the percent width and height are taken of (sizerelh, sizerelv: keys 1988, 1989).
		/// </summary>
		internal RelativeWidth GetRelativeWidth()
		{
			return (RelativeWidth)GetShapeAttr(1988);
		}

		internal RelativeHeight GetRelativeHeight()
		{
			return (RelativeHeight)GetShapeAttr(1989);
		}

		internal bool IsHorizontalRule
		{
			get { return (bool)GetShapeAttr(948); }
		}

		internal RectangleF GetBounds()
		{
			return new RectangleF((float)Left, (float)Top, (float)Width, (float)Height);
		}

		/// <summary>
		/// The text box view of the shape's text properties (insets, wrap mode, anchor, text flow).
		/// </summary>
		internal TextBoxProperties TextBoxProperties
		{
			get { return new TextBoxProperties(this); }
		}

		/// <summary>
		/// The horizontal rule view of the shape's properties (percent width, alignment).
		/// </summary>
		internal ShapeAttributes2 HorizontalRuleFormat
		{
			get { return new ShapeAttributes2(this); }
		}

		private object GetDirectShapeAttr(int key)
		{
			return HasShapeAttr(key) ? GetShapeAttr(key) : null;
		}
	}
}
