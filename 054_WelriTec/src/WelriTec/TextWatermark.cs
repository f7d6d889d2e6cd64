using System.Drawing;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A text watermark: the text, its font and colour, diagonal or horizontal, and whether it is see-through.
	/// </summary>
	public class TextWatermark : WatermarkBase
	{
		private string m_text = string.Empty;

		private string m_fontName = "Times New Roman";

		private float m_fontSize = 36f;

		private Color m_color = Color.Silver;

		private bool m_semitransparent = true;

		private WatermarkLayout m_layout = WatermarkLayout.Diagonal;

		private int m_shapeWidthInPixels = -1;

		private int m_shapeHeightInPixels = -1;

		public TextWatermark()
			: this((Document)null)
		{
		}

		public TextWatermark(Document doc)
			: base(doc, WatermarkType.TextWatermark)
		{
		}

		public TextWatermark(string text)
			: this((Document)null)
		{
			Text = text;
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public string FontName
		{
			get { return m_fontName; }
			set { m_fontName = value; }
		}

		/// <summary>
		/// Font size in points.
		/// </summary>
		public float FontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public bool Semitransparent
		{
			get { return m_semitransparent; }
			set { m_semitransparent = value; }
		}

		public WatermarkLayout Layout
		{
			get { return m_layout; }
			set { m_layout = value; }
		}

		/// <summary>
		/// Width of the watermark shape as read from the file; -1 when not given (writers then size it from the text).
		/// </summary>
		internal int ShapeWidthInPixels
		{
			get { return m_shapeWidthInPixels; }
			set { m_shapeWidthInPixels = value; }
		}

		/// <summary>
		/// Height of the watermark shape as read from the file; -1 when not given.
		/// </summary>
		internal int ShapeHeightInPixels
		{
			get { return m_shapeHeightInPixels; }
			set { m_shapeHeightInPixels = value; }
		}

		/// <summary>
		/// Size of the watermark text in its font, in points: the size the writers and the layout give the watermark shape
		/// when the file gave none (ShapeWidthInPixels / ShapeHeightInPixels -1), and the size a stored width is checked against.
		/// </summary>
		internal SizeF ShapeSize
		{
			get
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				using (Font font = new Font(m_fontName, m_fontSize))
				{
					graphics.PageUnit = GraphicsUnit.Point;
					return graphics.MeasureString(m_text, font);
				}
			}
		}
	}
}
