// Written from its callers (the readers DocumentTraverser and DocxReader.ReadField and the writers
// WordMlWriter and DocxPackageWriter.WriteGradientStyle): where custom XML displaces the permission start, as BookmarkStart and
// PermissionEnd keep it.
namespace WelriTec
{
	public partial class PermissionStart
	{
		/// <summary>
		/// How the mark is displaced by custom XML.
		/// </summary>
		internal DisplacedByCustomXml DisplacedByCustomXml
		{
			get;
			set;
		}
	}
}
