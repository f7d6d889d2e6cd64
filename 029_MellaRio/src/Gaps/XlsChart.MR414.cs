// Written from its callers for MR414: the messages XlsChart.4 throws when a chart part is asked of a chart type that has
// none (ResourceManager.GetString(name)). No resource file of the library is held, so each message stands in as its own
// resource name (as Gaps/Resources.MR109.cs does).
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart
    {
        private static class ResourceManager
        {
            internal static string GetString(string name)
            {
                return name;
            }
        }
    }
}
