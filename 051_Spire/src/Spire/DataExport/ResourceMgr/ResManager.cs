// Resource access of the export library, written from its callers
// (ResManager.GetResourceManager().GetString(name)). The library's message resources are held by
// no folder, so a message that is not found reads as its resource name.
using System.Globalization;
using System.Resources;

namespace Spire.DataExport.ResourceMgr
{
	internal sealed class ResManager
	{
		private static ResourceManager manager;

		public static ResourceManager GetResourceManager()
		{
			if (manager == null)
			{
				manager = new NameResourceManager();
			}
			return manager;
		}

		private sealed class NameResourceManager : ResourceManager
		{
			public NameResourceManager() : base(typeof(ResManager))
			{
			}

			public override string GetString(string name, CultureInfo culture)
			{
				try
				{
					return base.GetString(name, culture) ?? name;
				}
				catch (MissingManifestResourceException)
				{
					return name;
				}
			}
		}
	}
}
