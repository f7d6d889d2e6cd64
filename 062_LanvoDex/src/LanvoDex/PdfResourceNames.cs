// The resource-dictionary key names 062 PdfPageBase.ReplaceImage (ReplaceImage, image lookup) reads a page's resources by:
// the names of the keys themselves, as the constant names say (held by no folder).
namespace LanvoDex
{
    internal static class PdfResourceNames
    {
        internal const string XObject = "XObject";
    }
}
