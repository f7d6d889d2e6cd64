/*
 * Fits layout spans to a line no wider than maxWidth on top of a base line builder.
 * TryConsumeSpace adds each span's length to the running CurrentWidth, advances CurrentIndex and
 * returns true only for a line break, while Advance stops advancing once the width has already
 * passed the limit. IsOverflow tests a token against the limit, and SplitToken cuts a token, code
 * point by code point, into a part that fits and a remainder.
 */
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

partial class LineBreakLayout : LineLayoutBuilder
{
    protected override void Advance()
    {
        if (CurrentWidth > maxWidth)
        {
            return;
        }
        base.Advance();
    }

    protected override bool TryConsumeSpace()
    {
        // A break-line span is still counted into the width and consumed; the true result is how
        // the caller learns the line ended here.
        ILayoutSpan span = (ILayoutSpan)sourceItems[CurrentIndex];
        if (span.SpanType == BasicLayoutSpanType.BreakLine)
        {
            CurrentWidth += span.Length;
            CurrentIndex++;
            return true;
        }
        // A span wider than the whole line is cut at maxWidth first, and the item at CurrentIndex
        // is read again afterwards so the width is taken from what BreakAt left there.
        if (span.Length > maxWidth)
        {
            BreakAt(maxWidth);
        }
        ILayoutSpan current = (ILayoutSpan)sourceItems[CurrentIndex];
        CurrentWidth += current.Length;
        CurrentIndex++;
        return false;
    }

    /// <summary>
    /// 拆分 TextToken
    /// </summary>
    private static TextTokenBase[] SplitToken(TextTokenBase token, double maximumWidth)
    {
        // Space tokens are never split: they come back as the first entry with a null second
        // entry.
        TextTokenBase[] retTokens = new TextTokenBase[2];
        retTokens[0] = token;
        if (token.get_TokenType() == TextTokenType.Space)
        {
            return retTokens;
        }
        TextTokenBase[] splitTokens = new TextTokenBase[2];
        System.Text.StringBuilder strFront = new System.Text.StringBuilder();

        System.Text.StringBuilder strRest = new System.Text.StringBuilder();
        // Once any prefix is too wide, isOver stays true and every later code point goes to the
        // remainder without being measured.
        bool isOver = false;
        //按单字拆分
        foreach (int ch in new TextCodeEnumerator(token.ToString()))
        {
            if (isOver)
            {
                strRest.Append(CodePoints.FromCodePoint(ch));
            }
            else
            {
                // Each candidate prefix is measured by building a real token from it and reading
                // its Offset as the width.
                TextTokenBase t = CreateToken(token, string.Concat(strFront, CodePoints.FromCodePoint(ch)));
                var v = t.Offset;
                if (v <= maximumWidth)
                {
                    strFront.Append(CodePoints.FromCodePoint(ch));
                }
                else
                {
                    // A first code point that alone exceeds the limit is still kept in front, so
                    // the front part is never empty; e.g. a glyph 12 wide with a limit of 10 ends
                    // up in front, and the rest go to the remainder.
                    if (strFront.Length == 0)
                    {
                        strFront.Append(CodePoints.FromCodePoint(ch));
                    }
                    else
                    {
                        strRest.Append(CodePoints.FromCodePoint(ch));
                    }
                    isOver = true;
                }
            }
        }
        splitTokens[0] = CreateToken(token, strFront.ToString());
        // The second entry is null when the whole token fitted.
        splitTokens[1] = (strRest.Length > 0) ? CreateToken(token, strRest.ToString()) : null;
        return splitTokens;
    }
    private static TextTokenBase CreateToken(TextTokenBase prototype, string text)
    {
        return new TextRunToken(prototype.get_Owner(), text, prototype.get_TokenType());
    }

    protected override bool IsOverflow(double tokenWidth)
    {
        // The 0.02 tolerance absorbs rounding: with CurrentWidth 90, a token 10.01 wide and
        // maxWidth 100, 100.01 is not above 100.02, so the token fits.
        return (CurrentWidth + tokenWidth > maxWidth + .02);
    }
}
