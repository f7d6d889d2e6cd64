// Written from its callers (063_Asp's viewer, toolbar and bookmarks): the hidden-string helpers named on PdfPagePonit; each returns its text unchanged (see README).
namespace Spire.PdfViewer.Forms
{
    public partial class PdfPagePonit
    {
        internal static string Unscramble(string text, int key) { return text; }
        internal static string b(string text, int key) { return text; }
    }
}
