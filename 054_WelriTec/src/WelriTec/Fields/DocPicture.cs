using System.Drawing;
using System.IO;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// A picture in a paragraph: the image, its size in points (and as a percentage of the image), its
	/// position when it floats, wrapping and cropping.
	/// </summary>
	public partial class DocPicture : ParagraphBase
	{
		private Image m_image;
		private byte[] m_imageBytes;
		private float m_width;
		private float m_height;
		private float m_horizontalPosition;
		private float m_verticalPosition;
		private HorizontalOrigin m_horizontalOrigin = HorizontalOrigin.Column;
		private VerticalOrigin m_verticalOrigin = VerticalOrigin.Paragraph;
		private ShapeHorizontalAlignment m_horizontalAlignment;
		private ShapeVerticalAlignment m_verticalAlignment;
		private TextWrappingStyle m_textWrappingStyle = TextWrappingStyle.Inline;
		private TextWrappingType m_textWrappingType;
		private bool m_layoutInCell = true;
		private bool m_isUnderText;
		private long m_orderIndex;
		private float m_cropFromLeft;
		private float m_cropFromTop;
		private float m_cropFromRight;
		private float m_cropFromBottom;
		private Borders m_borders;
		private ImageData m_imageRecord;

		public DocPicture(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Picture; }
		}

		/// <summary>
		/// The lines drawn around the picture; made on first use.
		/// </summary>
		public Borders Borders
		{
			get
			{
				if (m_borders == null)
				{
					m_borders = new Borders();
				}
				return m_borders;
			}
		}

		/// <summary>
		/// A copy with its own borders.
		/// </summary>
		protected override object CloneImpl()
		{
			DocPicture clone = (DocPicture)base.CloneImpl();
			if (m_borders != null)
			{
				clone.m_borders = new Borders();
				m_borders.CopyPropertiesTo(clone.m_borders);
			}
			return clone;
		}

		/// <summary>
		/// The picture; setting it sizes the picture to the image (at 96 dpi when the image has no resolution). A picture
		/// the readers gave by its image store entry (SetImageRecord) has only the bytes: the image is made from them on
		/// first use (none when they are no image).
		/// </summary>
		public Image Image
		{
			get
			{
				if (m_image == null && m_imageBytes != null)
				{
					m_image = global::ImageData.TryDecodeImage(m_imageBytes);
				}
				return m_image;
			}
			set { LoadImage(value); }
		}

		/// <summary>
		/// The encoded image as loaded (PNG when the image was given as a bitmap).
		/// </summary>
		public byte[] ImageBytes
		{
			get { return m_imageBytes; }
		}

		public void LoadImage(Image image)
		{
			m_image = image;
			m_imageBytes = null;
			m_imageRecord = null;
			if (image == null)
			{
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				m_imageBytes = stream.ToArray();
			}
			float dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
			float dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96f;
			m_width = image.Width * 72f / dpiX;
			m_height = image.Height * 72f / dpiY;
		}

		/// <summary>
		/// The picture's entry for the document's image store (the .doc, docx, RTF and HTML writers key images by it):
		/// made over the picture bytes on first use, in the document's store (Document.Images, one entry per content),
		/// whose index the docx readers note to give the same part's next picture (DocxReader.ReadVariables LoadPicture); setting
		/// it takes the entry's bytes as the picture bytes.
		/// </summary>
		internal ImageData ImageRecord
		{
			get
			{
				if (m_imageRecord == null && m_imageBytes != null)
				{
					m_imageRecord = Document != null ? Document.Images.LoadImage(m_imageBytes) : new ImageData(Document, m_imageBytes);
				}
				return m_imageRecord;
			}
			set
			{
				m_imageRecord = value;
				m_image = null;
				m_imageBytes = value != null ? value.LoadBytes() : null;
			}
		}

		// Docx/WordML readers: a picture met again takes the stored entry (same as setting ImageRecord).
		internal void SetImageRecord(ImageData value)
		{
			ImageRecord = value;
		}

		public void LoadImage(byte[] imageBytes)
		{
			// The image keeps reading its stream (as ImageData.TryDecodeImage): left open.
			LoadImage(Image.FromStream(new MemoryStream(imageBytes)));
			m_imageBytes = imageBytes;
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

		/// <summary>
		/// Width as a percentage of the image's own width.
		/// </summary>
		public float WidthScale
		{
			get { return m_image != null && m_image.Width > 0 ? m_width * 100f / (m_image.Width * 72f / ImageDpiX) : 100f; }
			set
			{
				if (m_image != null)
				{
					m_width = m_image.Width * 72f / ImageDpiX * value / 100f;
				}
			}
		}

		/// <summary>
		/// Height as a percentage of the image's own height.
		/// </summary>
		public float HeightScale
		{
			get { return m_image != null && m_image.Height > 0 ? m_height * 100f / (m_image.Height * 72f / ImageDpiY) : 100f; }
			set
			{
				if (m_image != null)
				{
					m_height = m_image.Height * 72f / ImageDpiY * value / 100f;
				}
			}
		}

		private float ImageDpiX
		{
			get { return m_image.HorizontalResolution > 0 ? m_image.HorizontalResolution : 96f; }
		}

		private float ImageDpiY
		{
			get { return m_image.VerticalResolution > 0 ? m_image.VerticalResolution : 96f; }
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

		public bool LayoutInCell
		{
			get { return m_layoutInCell; }
			set { m_layoutInCell = value; }
		}

		public bool IsUnderText
		{
			get { return m_isUnderText; }
			set { m_isUnderText = value; }
		}

		/// <summary>
		/// Drawing order among the floating objects.
		/// </summary>
		public long OrderIndex
		{
			get { return m_orderIndex; }
			set { m_orderIndex = value; }
		}

		/// <summary>
		/// Part of the image cut off at the left, as a fraction of the image width (negative: space added).
		/// </summary>
		public float CropFromLeft
		{
			get { return m_cropFromLeft; }
			set { m_cropFromLeft = value; }
		}

		public float CropFromTop
		{
			get { return m_cropFromTop; }
			set { m_cropFromTop = value; }
		}

		public float CropFromRight
		{
			get { return m_cropFromRight; }
			set { m_cropFromRight = value; }
		}

		public float CropFromBottom
		{
			get { return m_cropFromBottom; }
			set { m_cropFromBottom = value; }
		}

		/// <summary>
		/// Rotation in degrees, clockwise.
		/// </summary>
		public float Rotation { get; set; }

		public string AlternativeText { get; set; }

		/// <summary>
		/// Picture adjustments as read from the file (brightness, contrast, the colour made transparent, opacity).
		/// </summary>
		public float Brightness { get; set; }

		public float Contrast { get; set; }

		public Color ChromaKey { get; set; }

		internal Color Chromakey
		{
			get { return ChromaKey; }
			set { ChromaKey = value; }
		}

		/// <summary>
		/// Colour mode of the picture (automatic, grayscale, black and white, washout).
		/// </summary>
		public PictureColor Color { get; set; }

		public string Title { get; set; }

		public bool LockAspectRatio { get; set; }

		/// <summary>
		/// True when the picture stands in a header or footer.
		/// </summary>
		internal bool IsHeaderPicture { get; set; }

		/// <summary>
		/// Size of the image in points at its resolution (empty when there is no image), as the renderer sizes the picture by it
		/// (GetPictureSize, with the scales above) and the writers take it to EMUs (12700 a point).
		/// </summary>
		internal SizeF Size
		{
			get { return Image != null ? new SizeF(Image.Width * 72f / ImageDpiX, Image.Height * 72f / ImageDpiY) : SizeF.Empty; }
		}

		// Opacity in percent (alphaModFix as read; the renderer fades a picture below 100): opaque when the file gives none.
		internal float AlphaModFix { get; set; } = 100f;

		/// <summary>
		/// Extra room around the picture for its effects (shadow, glow), in points.
		/// </summary>
		internal float EffectExtentLeft { get; set; }

		internal float EffectExtentTop { get; set; }

		internal float EffectExtentRight { get; set; }

		internal float EffectExtentBottom { get; set; }

		/// <summary>
		/// Distance between a floating picture and the text wrapped around it, in points.
		/// </summary>
		public float WrapDistanceLeft { get; set; }

		public float WrapDistanceTop { get; set; }

		public float WrapDistanceRight { get; set; }

		public float WrapDistanceBottom { get; set; }

		public bool AllowOverlap { get; set; } = true;

		/// <summary>
		/// Size relative to the page or margin, in percent (0 when not set).
		/// </summary>
		internal float WidthPercent { get; set; }

		internal float HeightPercent { get; set; }

		/// <summary>
		/// True when the picture was read from a shape (VML or drawing) rather than a plain picture.
		/// </summary>
		internal bool IsShape { get; set; }

		internal bool IsMetaFile
		{
			get { return Image is System.Drawing.Imaging.Metafile; }
		}

		public bool HasImage
		{
			get { return m_imageBytes != null || m_image != null; }
		}

		/// <summary>
		/// The wrapping style the layout uses.
		/// </summary>
		internal TextWrappingStyle TextWrappingStyleEx
		{
			get { return TextWrappingStyle; }
		}

		/// <summary>
		/// Bounds of the table cell the picture is laid out in, set by the layout.
		/// </summary>
		internal RectangleF InTableCellBounds { get; set; }

		/// <summary>
		/// The shape the picture was read from, or null.
		/// </summary>
		internal WelriTec.Fields.Shape.ShapeBase ShapeInfo { get; set; }

		/// <summary>
		/// True when the wrap polygon's points were edited by hand (the wrapPolygon "edited" attribute).
		/// </summary>
		internal bool IsEditWrapPolygonPoint { get; set; }

		/// <summary>
		/// Vertices of the wrap polygon (tight/through wrapping), or null.
		/// </summary>
		internal AttributePair[] WrapPolygon { get; set; }

		/// <summary>
		/// What WidthPercent and HeightPercent are relative to.
		/// </summary>
		internal HorizontalOrigin RelationWidth { get; set; }

		internal VerticalOrigin RelationHeight { get; set; }

		/// <summary>
		/// Set by the layout once the picture was laid out again after a first pass moved it.
		/// </summary>
		internal bool HasRelayout { get; set; }

		/// <summary>
		/// The OLE object this picture shows, or null.
		/// </summary>
		internal DocOleObject EmbedOleObject { get; set; }

		/// <summary>
		/// Picture colour flags (MS-ODRAW pictureGray, pictureBiLevel).
		/// </summary>
		internal bool GrayScale { get; set; }

		internal bool BiLevel { get; set; }

		/// <summary>
		/// True when a border around the picture draws a line.
		/// </summary>
		internal bool HasBorder
		{
			get { return m_borders != null && !m_borders.NoBorder; }
		}

		/// <summary>
		/// The section the picture belongs to, through its owners (as Paragraph.GetOwnerSection); null when it is in none.
		/// </summary>
		internal Section GetOwnerSection()
		{
			OwnerHolder owner = OwnerBase;
			while (owner != null && !(owner is Section))
			{
				owner = owner.OwnerBase;
			}
			return (Section)owner;
		}

		/// <summary>
		/// True when a side of the image is cropped (or padded).
		/// </summary>
		internal bool IsCrop
		{
			get { return m_cropFromLeft != 0f || m_cropFromTop != 0f || m_cropFromRight != 0f || m_cropFromBottom != 0f; }
		}

		/// <summary>
		/// True when no side is padded, so the kept part lies inside the image.
		/// </summary>
		internal bool IsPositivelyCrop
		{
			get { return m_cropFromLeft >= 0f && m_cropFromTop >= 0f && m_cropFromRight >= 0f && m_cropFromBottom >= 0f; }
		}

		/// <summary>
		/// The part of the image that is kept, in the image's pixels (empty without an image).
		/// </summary>
		internal RectangleF CropRectangle
		{
			get
			{
				if (m_image == null)
				{
					return RectangleF.Empty;
				}
				float width = m_image.Width;
				float height = m_image.Height;
				return new RectangleF(width * m_cropFromLeft, height * m_cropFromTop,
					width * (1f - m_cropFromLeft - m_cropFromRight), height * (1f - m_cropFromTop - m_cropFromBottom));
			}
		}

		/// <summary>
		/// The hyperlink field whose result holds the picture (in the same paragraph), or null.
		/// </summary>
		internal Field OwnerHyperlinkField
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
					Field hyperlink = paragraph.ChildObjects[i] as Field;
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
	}
}
