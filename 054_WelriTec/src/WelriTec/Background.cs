using System.Drawing;
using System.IO;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// The background of the pages: none, a colour, a gradient, a picture or a texture.
	/// </summary>
	public partial class Background
	{
		private BackgroundType m_type;

		private Color m_color = Color.White;

		private BackgroundGradient m_gradient;

		private byte[] m_imageBytes;

		private Image m_picture;

		private ImageData m_imageRecord;

		public Background()
			: this(BackgroundType.NoBackground)
		{
		}

		public Background(BackgroundType type)
		{
			m_type = type;
		}

		public BackgroundType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		/// <summary>
		/// The fill type of the background shape the document was read with (MSOFILLTYPE).
		/// </summary>
		internal BackgroundFillType FillType { get; set; }

		public Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public BackgroundGradient Gradient
		{
			get
			{
				if (m_gradient == null)
				{
					m_gradient = new BackgroundGradient();
				}
				return m_gradient;
			}
		}

		/// <summary>
		/// The picture of a picture or texture background.
		/// </summary>
		public Image Picture
		{
			get { return m_picture; }
			set
			{
				m_picture = value;
				m_imageBytes = null;
				m_imageRecord = null;
				if (value != null)
				{
					using (MemoryStream stream = new MemoryStream())
					{
						value.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
						m_imageBytes = stream.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// The encoded picture.
		/// </summary>
		public byte[] ImageBytes
		{
			get { return m_imageBytes; }
			set
			{
				m_imageBytes = value;
				m_picture = null;
				m_imageRecord = null;
				if (value != null)
				{
					m_picture = Image.FromStream(new MemoryStream(value));
				}
			}
		}

		/// <summary>
		/// The picture's entry for the document's image store (the writers key the background image by it): made over
		/// the picture bytes on first use; setting it takes the entry's bytes as the picture.
		/// </summary>
		internal ImageData ImageRecord
		{
			get
			{
				if (m_imageRecord == null && m_imageBytes != null)
				{
					m_imageRecord = new ImageData(m_imageBytes);
				}
				return m_imageRecord;
			}
			set
			{
				ImageBytes = value != null ? value.LoadBytes() : null;
				m_imageRecord = value;
			}
		}
	}
}
