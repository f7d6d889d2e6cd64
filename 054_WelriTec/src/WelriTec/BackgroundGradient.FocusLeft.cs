// Written from its callers (the background writers WordMlWriter and DocxPackageWriter.WriteHeaderFooter/.WriteGradientStyle):
// the focus of a gradient shaded from a corner or from the centre, as fractions of the width and height (0 or 1:
// the corner the shading starts from; VML fill focusposition).
namespace WelriTec
{
	public partial class BackgroundGradient
	{
		private double m_focusLeft;

		private double m_focusTop;

		public double FocusLeft
		{
			get { return m_focusLeft; }
			set { m_focusLeft = value; }
		}

		public double FocusTop
		{
			get { return m_focusTop; }
			set { m_focusTop = value; }
		}
	}
}
