/*
 * Splits text into runs of code points of one class: CR and LF are SpecialSymbols, space and tab
 * are Space, and everything else is Word. Initialize must run first; each NextToken call then
 * builds one run, after which Text and Type describe it. For example, "ab  c" gives "ab" Word, "
 * " Space, then "c" Word, and "\r\n" comes out as one token.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextTokenizer : TextTokenBase
{
    private EnumeratorWrapper codePoints;
    private bool hasMore;
    private string tokenText;
    private TextTokenType currentType;
    public bool NextToken()
    {
        // Before Initialize, or after the last token, this returns false and Text and Type keep
        // their old values.
        if (!hasMore)
        {
            return false;
        }
        bool first = true;
        StringBuilder value = new StringBuilder();
        do
        {
            int i = (int)codePoints.Current();
            TextTokenType tokenType = GetTokenType(i);
            // The code point that ends a run is not consumed, because the enumerator is not
            // advanced, so the next call starts its run with that same code point.
            if (!first && tokenType != currentType)
            {
                tokenText = value.ToString();
                return true;
            }

            // This is set only after the check, so when a run ends, Type() still gives the class
            // of the run just returned.
            currentType = tokenType;
            first = false;

            value.Append(BitUtil.absu(i));
        }
        while (codePoints.MoveNext());
        tokenText = value.ToString();
        // Running out of input ends the final token and makes later calls return false.
        hasMore = false;
        return true;
    }
    public string Text()
    {
        return tokenText;
    }
    public TextTokenType Type()
    {
        return currentType;
    }
    public void Initialize(string text)
    {
        // A null text is treated as empty, so hasMore becomes false and the first NextToken
        // returns false.
        if (text == null)
        {
            text = string.Empty;
        }
        codePoints = new EnumeratorWrapper(new CodePointEnumerable(text));
        hasMore = codePoints.MoveNext();
    }
    public override string __n4e07408562bedb8b60ce05c1()
    {
        return Text();
    }
    private static bool IsLineBreak(int codePoint)
    {
        return ((codePoint == 10) || (codePoint == 13));
    }
    private static bool IsSpace(int codePoint)
    {
        return ((codePoint == 32) || (codePoint == 9));
    }
    private static TextTokenType GetTokenType(int codePoint)
    {
        if (IsLineBreak(codePoint))
        {
            return TextTokenType.SpecialSymbols;
        }
        if (IsSpace(codePoint))
        {
            return TextTokenType.Space;
        }
        return TextTokenType.Word;
    }
}
