// Written from its callers: the messages XlsRange.MoveTo throws (the range's Find with a find type it does not
// search). No resource file of the library is held, so each message stands in as its own resource name (as Resources).
namespace MellaRio.Core.Spreadsheet.Extensions
{
    internal static partial class StringRes
    {
        internal static string FindNotImplemented
        {
            get { return "FindNotImplemented"; }
        }
    }
}
