/*
 * Splits a string into tokens divided by whitespace and a single separator character, and can
 * optionally accept tokens wrapped in a quote character. Construction stores the text, the quote
 * and separator characters, and skips leading whitespace. Each ScanToken call then reads one token
 * from the current position, records it in TokenStart and TokenLength for GetToken, and consumes
 * the whitespace and at most one separator that follow. ReadField and ReadToken wrap the scan and
 * throw when no token remains, and ExpectEnd checks afterwards that the whole text was consumed.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;

internal class StringTokenizer
{
    private static readonly IFormatProvider defaultProvider;

    private bool separatorFound;

    private char separator;

    private int position;

    internal int TokenStart;

    internal int TokenLength;

    private char quoteChar;

    private string text;

    private int length;

    /// <summary>
    /// Returns 'X' instead of throwing once the position has reached the end of the text.
    /// </summary>
    internal char PeekChar()
    {
        if (position >= length)
        {
            return 'X';
        }
        char num = text[position];
        return num;
    }

    public StringTokenizer(string A_0)
        : this(A_0, defaultProvider)
    {
    }

    public StringTokenizer(string A_0, IFormatProvider A_1)
    {
        // The list separator depends on the provider's decimal separator, so numbers and
        // separators do not clash, and the quote character defaults to an apostrophe.
        char value = GetListSeparator(A_1);
        Initialize(A_0, '\'', value);
    }

    public StringTokenizer(string A_0, char A_1, char A_2)
    {
        Initialize(A_0, A_1, A_2);
    }

    internal string GetToken()
    {
        if (TokenStart < 0)
        {
            return null;
        }
        return text.Substring(TokenStart, TokenLength);
    }

    /// <summary>
    /// Example: invariant culture uses '.' as its decimal separator, so the result is ','. A
    /// culture whose decimal separator is ',' gets ';' instead.
    /// </summary>
    internal static char GetListSeparator(IFormatProvider A_0)
    {
        char result = ',';
        NumberFormatInfo instance = NumberFormatInfo.GetInstance(A_0);
        if (instance.NumberDecimalSeparator.Length > 0 && result == instance.NumberDecimalSeparator[0])
        {
            result = ';';
        }
        return result;
    }

    private void Initialize(string A_0, char A_1, char A_2)
    {
        text = A_0;
        // A null text gives length 0, so every scan returns false at once and ExpectEnd passes.
        if (A_0 == null)
        {
            length = 0;
        }
        else
        {
            length = A_0.Length;
        }
        // TokenStart -1 marks that no token is current, and GetToken reports that as null.
        TokenStart = -1;
        quoteChar = A_1;
        separator = A_2;
        while (position < length && char.IsWhiteSpace(text, position))
        {
            position++;
        }
    }

    internal void ExpectEnd()
    {
        if (position != length)
        {
            throw new InvalidOperationException(PdfNamedAction.b("迏搑鸓潕灗", 12));
        }
    }

    internal bool TryReadField()
    {
        return TryReadNext(false);
    }

    internal bool TryReadNext(bool A_0)
    {
        return ScanToken(A_0, separator);
    }

    internal bool ScanToken(bool A_0, char A_1)
    {
        int num = 12;
        TokenStart = -1;
        separatorFound = false;
        if (position >= length)
        {
            return false;
        }

        char c = text[position];
        int quoteDepth = 0;
        // A quote opens a quoted token only when the caller allows quoting and the quote is the
        // token's first character. The opening quote is skipped, so it is not part of the token.
        if (A_0 && c == quoteChar)
        {
            quoteDepth++;
            position++;
        }

        int start = position;
        int count = 0;
        while (position < length)
        {
            c = text[position];
            // Inside quotes, whitespace and the separator stay in the token. The closing quote is
            // consumed but not counted, so 'a b' yields a b.
            if (quoteDepth > 0)
            {
                if (c == quoteChar)
                {
                    quoteDepth--;
                    if (quoteDepth == 0)
                    {
                        position++;
                        break;
                    }
                }
            }
            else if (char.IsWhiteSpace(c) || c == A_1)
            {
                if (c == A_1)
                {
                    separatorFound = true;
                }
                break;
            }

            position++;
            count++;
        }

        // Reaching the end while the quote is still open means no closing quote was found, and the
        // scan throws.
        if (quoteDepth > 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮散畳獬稠册" +
                    "湉⽬硢业⤰", num));
        }

        SkipSeparator(A_1);
        TokenStart = start;
        TokenLength = count;
        // Empty tokens are rejected after the separator has already been skipped. Two adjacent
        // quotes, or text that starts with the separator such as ",a", give a count of 0 and
        // throw.
        if (TokenLength < 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("迏搑鸓潕灗", num));
        }

        return true;
    }

    public string ReadField()
    {
        int num = 11;
        if (!TryReadNext(false))
        {
            throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮畳瑢楲映⁥桴" +
                    "浲潹瀾⁮硥敳楰湳潣牦浡楴獮䨠湶湡搠湯⤮⌊", num));
        }

        return GetToken();
    }

    public string ReadToken(bool A_0)
    {
        int num = 13;
        if (!TryReadNext(A_0))
        {
            throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮散畳獬楮⁧畳瑢楲映乲楥湳潣牦慈捥鵝瀟洡" +
                    "祣潹业⤰⌊", num));
        }

        return GetToken();
    }

    /// <summary>
    /// The next character must be whitespace or the separator, so a quoted token followed directly
    /// by text, as in 'a'b, throws. For "a , b" it consumes " , " and stops at b. A second
    /// separator, as in a,,b, throws, and so does a separator followed only by whitespace to the
    /// end, as in "a, ".
    /// </summary>
    private void SkipSeparator(char A_0)
    {
        int num = 3;
        if (position >= length)
        {
            return;
        }

        char c = text[position];
        if (c != A_0 && !char.IsWhiteSpace(c))
        {
            throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮散畳獬稠汥⁥畳瑢楲映⁥桴" +
                    "浲潹瀾⁮畳瑢楲映汥敤业⤸⌊", num));
        }

        int num2 = 0;
        while (position < length)
        {
            c = text[position];
            if (c == A_0)
            {
                separatorFound = true;
                num2++;
                position++;
                if (num2 > 1)
                {
                    throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮散畳獬稠汥⁥畳瑢楲映⁥桴" +
                            "浲潹瀾⁮畳瑢楲映汥敤业⤸⌊", num));
                }
            }
            else if (char.IsWhiteSpace(c))
            {
                position++;
            }
            else
            {
                break;
            }
        }

        if (num2 > 0 && position >= length)
        {
            throw new InvalidOperationException(PdfNamedAction.b("乑亓媕湗灙搛鵝瀟洡祣⁧眥散⁬瑥砥⁺牢桥浲潹瀾⁮散畳獬稠汥⁥畳瑢楲映⁥桴" +
                    "浲潹瀾⁮畳瑢楲映汥敤业⤸⌊", num));
        }
    }

    /// <summary>
    /// Returns whether the last scan consumed a separator after its token. The flag is reset to
    /// false at the start of every scan.
    /// </summary>
    internal bool IsQuoted
    {
        get
        {
            return separatorFound;
        }
    }

    static StringTokenizer()
    {
        defaultProvider = CultureInfo.InvariantCulture;
    }
}
