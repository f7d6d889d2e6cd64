// Resource access the PDF writer calls as Resources.GetString(name); no folder holds it.
// It reads the library's resources through ResManager.
namespace Spire.DataExport.ResourceMgr
{
	internal static class Resources
	{
		public static string GetString(string name)
		{
			return ResManager.GetResourceManager().GetString(name);
		}
	}
}
