using System.Drawing;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A two-colour gradient: its colours, direction and variant.
	/// </summary>
	public partial class BackgroundGradient
	{
		private Color m_color1 = Color.White;

		private Color m_color2 = Color.Black;

		private GradientShadingStyle m_shadingStyle = GradientShadingStyle.Horizontal;

		private GradientShadingVariant m_shadingVariant = GradientShadingVariant.ShadingUp;

		public BackgroundGradient()
		{
		}

		public Color Color1
		{
			get { return m_color1; }
			set { m_color1 = value; }
		}

		public Color Color2
		{
			get { return m_color2; }
			set { m_color2 = value; }
		}

		public GradientShadingStyle ShadingStyle
		{
			get { return m_shadingStyle; }
			set { m_shadingStyle = value; }
		}

		public GradientShadingVariant ShadingVariant
		{
			get { return m_shadingVariant; }
			set { m_shadingVariant = value; }
		}

		internal BackgroundGradient Clone()
		{
			return (BackgroundGradient)MemberwiseClone();
		}
	}
}
