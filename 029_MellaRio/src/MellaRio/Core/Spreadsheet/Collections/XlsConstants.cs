// Written from its caller: the prefix XlsPicturesCollection names a new picture with (prefix and the
// number of pictures), as the chart and series lists name theirs ("Chart", "Serie"). The text is not held anywhere
// in the library; "Picture" is the name a new picture shape takes (low confidence).
namespace MellaRio.Core.Spreadsheet.Collections
{
    internal static class XlsConstants
    {
        internal const string DEFALUT_PICTURE_PREFIX = "Picture";
    }
}
