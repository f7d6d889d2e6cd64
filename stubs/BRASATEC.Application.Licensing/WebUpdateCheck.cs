// Stand-in for the vendor's update web service, which the simulator asks at startup whether a newer
// version exists: no service is reachable here, so it reports no update information. Comparing
// version numbers is real.
using System;

namespace BRASATEC.Application
{
	public static class WebUpdateCheck
	{
		public class VersionInfo
		{
			public string Version { get; set; }
		}

		public class UpdateInfo
		{
			public VersionInfo Latest { get; set; }
		}

		/// <summary>The latest release of the product: unknown (null), as the update service cannot be reached.</summary>
		public static UpdateInfo CheckForUpdate(string productCode, string currentVersion)
		{
			return null;
		}

		/// <summary>Below zero when <paramref name="a"/> is the older version, zero when equal, above zero when newer.</summary>
		public static int CompareVersions(string a, string b)
		{
			return new Version(a).CompareTo(new Version(b));
		}
	}
}
