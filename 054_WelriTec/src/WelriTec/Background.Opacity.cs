// Written from its callers (the RTF writer RtfExporter.TextBoxes (fillOpacity), the docx writer
// DocxPackageWriter.WriteItems and the page painters DocumentPainter.15 / _.cs): the opacity of the background fill.
namespace WelriTec
{
	public partial class Background
	{
		private float m_opacity = 1f;

		/// <summary>
		/// The opacity of the fill, from 0 (transparent) to 1 (opaque, the default).
		/// </summary>
		internal float Opacity
		{
			get { return m_opacity; }
			set { m_opacity = value; }
		}
	}
}
