// Written from its callers for MR425: the names XlsInterior throws with (the format it is made over missing, a gradient
// fill asked of a 97-2003 workbook). As in StringRes.MR117, each stands in as its own resource name.
namespace MellaRio.Core.Spreadsheet.Extensions
{
    internal static partial class StringRes
    {
        internal static string annotation
        {
            get { return "annotation"; }
        }

        internal static string value
        {
            get { return "value"; }
        }
    }
}
