/*
 * Moves characters between U+0020–U+00FF and U+F020–U+F0FF by adding or subtracting 0xF000.
 * Characters outside the checked range are returned unchanged.
 */
using LanvoDex.Actions;
using System;
using System.Text;

internal class PrivateUseMapper
{
    public static bool ContainsAnyMarker(string A_0)
    {
        return 0 <= A_0.IndexOf(PdfNamedAction.b("award.dll\0", 2));
    }

    public static string ResolveNamedAlias(string A_0)
    {
        string result;
        if (!(A_0 == PdfNamedAction.b("award.dll\0", 14)))
        {
            result = A_0;
        }
        else
        {
            result = PdfNamedAction.b("award.dll\0", 14);
        }
        return result;
    }

    public static char FromPrivateUse(char A_0)
    {
        // U+F041 minus 0xF000 gives U+0041 'A'; U+F01F is outside the range and comes back as is.
        return (!PrivateUseMapper.IsPrivateUseSymbol(A_0)) ? A_0 : ((char)(A_0 - '\uf000'));
    }

    public static string FromPrivateUseText(string A_0)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int i = 0;
        while (i < A_0.Length)
        {
            char c = A_0[i];
            // Each character is mapped on its own, and an empty string gives an empty result.
            stringBuilder.Append(PrivateUseMapper.FromPrivateUse(c));
            i++;
        }
        return stringBuilder.ToString();
    }

    public static bool IsPrivateUseSymbol(char A_0)
    {
        return A_0 >= '\uf020' && A_0 <= '\uf0ff';
    }

    public static bool IsLatin1Printable(char A_0)
    {
        return A_0 >= ' ' && A_0 <= 'ÿ';
    }

    public static char ToPrivateUse(char A_0)
    {
        // This is the inverse of FromPrivateUse for 0x20–0xFF, so a round trip returns the
        // original character.
        return (!PrivateUseMapper.IsLatin1Printable(A_0)) ? A_0 : ((char)(A_0 + '\uf000'));
    }
}
