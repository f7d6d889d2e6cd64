// Written from its callers: the docx paragraph writer DocxPackageWriter.WriteSpacing (WriteShading; twins DocumentExporter.57,
// DocumentXmlWriter.79) writes the shading element only when a shading is in force, the one the shading getters read.
namespace WelriTec.Formatting
{
	public partial class ParagraphFormat
	{
		internal bool HasShading()
		{
			return InheritedShading != null;
		}
	}
}
