/*
 * Fills eight static name strings once, when the class is first used, by decoding each stored
 * literal with PdfNamedAction.b. Every literal uses the same key, and other code reads the decoded
 * fields.
 */
using LanvoDex.Actions;

internal class NamedActionNames
{
    internal static string ActionName1;
    internal static string ActionName2;
    internal static string ActionName3;
    internal static string ActionName4;
    internal static string ActionName5;
    internal static string ActionName6;
    internal static string ActionName7;
    internal static string ActionName8;

    static NamedActionNames()
    {
        // All eight literals share this key, so changing it changes every decoded name.
        int num = 4;
        ActionName1 = PdfNamedAction.b("\x0015\0-?\x0006v\x006=0", num);
        ActionName2 = PdfNamedAction.b("\x0017\x0012\x00099+\x0007s", num);
        ActionName3 = PdfNamedAction.b("\x0011%\x001a60?u", num);
        ActionName4 = PdfNamedAction.b(@"7""%.4+=1t", num);
        ActionName5 = PdfNamedAction.b("&\x00187\x001d.\x000b?8", num);
        ActionName6 = PdfNamedAction.b(@"D,""\b$+5,s", num);
        ActionName7 = PdfNamedAction.b("1,\x000200u?:", num);
        ActionName8 = PdfNamedAction.b("!5/1\x0005v %", num);
    }
}
