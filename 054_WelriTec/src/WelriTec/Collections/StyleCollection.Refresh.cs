// Written from its callers (the docx writer's styles part, WordZipReader.Pkg WriteStyles; the out
// renderings DocumentExporter.48 (Refresh), DocxPackageWriter.46 and DocumentFieldWriter.46 call it after giving repeated
// style names a numbered suffix): brings the collection up to date with its styles' names. This collection keeps no
// name index (FindByName and FindByStyleId read the list each time), so the renamed styles are found under their new
// names already and there is nothing further to rebuild.
namespace WelriTec.Collections
{
	public partial class StyleCollection
	{
		internal void Refresh()
		{
		}
	}
}
