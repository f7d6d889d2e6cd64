// Written from its callers: the messages XlsChart.SerializeLegend throws when a chart part is asked of a chart type that has
// none (ResourceManager.GetString(name)). No resource file of the library is held, so each message stands in as its own
// resource name (as Resources does among the written files).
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
