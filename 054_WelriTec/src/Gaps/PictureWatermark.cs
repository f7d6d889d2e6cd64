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

		public Image Picture
		{
			get { return m_picture; }
			set { m_picture = value; }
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
	}
}
