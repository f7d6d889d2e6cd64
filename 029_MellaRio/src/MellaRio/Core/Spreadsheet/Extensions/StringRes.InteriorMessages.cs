// Written from its callers: the names XlsInterior throws with (the format it is made over missing, a gradient
// fill asked of a 97-2003 workbook). As in the other StringRes partial, each stands in as its own resource name.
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
