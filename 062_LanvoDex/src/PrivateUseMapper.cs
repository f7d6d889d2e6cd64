/*
 * Maps characters between the Latin-1 range U+0020–U+00FF and the private-use block U+F020–U+F0FF
 * by adding or subtracting 0xF000. It also offers two string checks built on fixed decrypted
 * values: a delimiter test and a keyword substitution.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class PrivateUseMapper
{
    /// <summary>
    /// True if any of the four decrypted substrings occurs anywhere in text; a null text throws.
    /// </summary>
    public static bool ContainsDelimiter(String text)
    {
        return 0 <= text.IndexOf(PdfNamedAction.DecryptString("", 4))
            || 0 <= text.IndexOf(PdfNamedAction.DecryptString("", 4))
            || 0 <= text.IndexOf(PdfNamedAction.DecryptString("", 4))
            || 0 <= text.IndexOf(PdfNamedAction.DecryptString("", 4));
    }

    /// <summary>
    /// Compares text against five decrypted keywords in order and returns the replacement for the
    /// first match; any other input comes back unchanged.
    /// </summary>
    public static String NormalizeKeyword(String text)
    {
        if (text == PdfNamedAction.DecryptString("", 12))
        {
            return PdfNamedAction.DecryptString("", 12);
        }
        
        if (text == PdfNamedAction.DecryptString("", 12))
        {
            return PdfNamedAction.DecryptString("", 12);
        }
        
        if (text == PdfNamedAction.DecryptString("", 12))
        {
			return PdfNamedAction.DecryptString("", 12);
        }

        if (text == PdfNamedAction.DecryptString("", 12))
        {
            return PdfNamedAction.DecryptString("", 12);
        }

        if (text == PdfNamedAction.DecryptString("", 12))
        {
            return PdfNamedAction.DecryptString("", 12);
        }


        return text;
    }
    
    public static char FromPrivateUse(char ch)
    {
        if (IsPrivateUseSymbol(ch))
        {
	        return (char)(ch - '\uF000');
        }

        return ch;
    }

    /// <summary>
    /// Applies FromPrivateUse to each character, so the result always has the same length as text.
    /// </summary>
    public static String DecodeSymbols(String text)
    {
        StringBuilder buffer = new StringBuilder();

        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];

            buffer.Append(FromPrivateUse(ch));
        }

        return buffer.ToString();
    }
    
    public static bool IsPrivateUseSymbol(char ch)
    {
        return ch >= '\uF020' && ch <= '\uF0FF';
    }

	public static bool IsLatin1Printable(char ch)
	{
		return ch >= '\u0020' && ch <= '\u00FF';
	}

	public static char ToPrivateUse(char ch)
	{
		if (IsLatin1Printable(ch))
		{
			return (char)(ch + '\uF000');
		}

		return ch;
	}



}
