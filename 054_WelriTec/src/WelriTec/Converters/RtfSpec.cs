// RTF font charset to code page (\fcharset) over CodePageTables, and the ANSI (Windows-1252) encoding the RTF readers fall back to.
namespace WelriTec.Converters
{
    internal static class RtfSpec
    {
        // The readers' SetCodePage keeps the current encoding for 0 (no code page known for the charset).
        public static int GetCodePage(int charset)
        {
            return CodePageTables.MapCodePageOrDefault(charset, 0);
        }

        public static System.Text.Encoding AnsiEncoding
        {
            get
            {
                return System.Text.Encoding.GetEncoding(CodePageTables.WindowsLatin1CodePage);
            }
        }
    }
}
