using System.Drawing;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A picture watermark: the image, its scale in percent (or scaled to the page), and whether it is washed out.
	/// </summary>
	public class PictureWatermark : WatermarkBase
	{
		private Image m_picture;

		private float m_scaling = 100f;

		private bool m_scalingAuto = true;

		private bool m_isWashout = true;

		public PictureWatermark()
			: this(null)
		{
		}

		public PictureWatermark(Document doc)
			: base(doc, WatermarkType.PictureWatermark)
		{
		}

		private WelriTec.Fields.DocPicture m_wordPicture;

		public Image Picture
		{
			get { return m_picture; }
			set
			{
				m_picture = value;
				if (m_wordPicture != null && value != null)
				{
					m_wordPicture.LoadImage(value);
				}
			}
		}

		/// <summary>
		/// The picture object the watermark is written and laid out as (size, scale, position); made from Picture
		/// when first asked for.
		/// </summary>
		internal WelriTec.Fields.DocPicture WordPicture
		{
			get
			{
				if (m_wordPicture == null)
				{
					m_wordPicture = new WelriTec.Fields.DocPicture(Document);
					if (m_picture != null)
					{
						m_wordPicture.LoadImage(m_picture);
					}
				}
				return m_wordPicture;
			}
			set { m_wordPicture = value; }
		}

		/// <summary>
		/// Size of the picture in percent; setting it turns the automatic scaling off.
		/// </summary>
		public float Scaling
		{
			get { return m_scaling; }
			set
			{
				m_scaling = value;
				m_scalingAuto = false;
			}
		}

		/// <summary>
		/// True when the picture is scaled to fit the page.
		/// </summary>
		public bool ScalingAuto
		{
			get { return m_scalingAuto; }
			set { m_scalingAuto = value; }
		}

		public bool IsWashout
		{
			get { return m_isWashout; }
			set { m_isWashout = value; }
		}

		private int m_originalPib = -1;

		/// <summary>
		/// The picture's blip index in the drawing group of the .doc it was read from; -1 when none (writers then add the picture).
		/// </summary>
		internal int OriginalPib
		{
			get { return m_originalPib; }
			set { m_originalPib = value; }
		}
	}
}
