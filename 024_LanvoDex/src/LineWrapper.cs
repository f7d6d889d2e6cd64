using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
internal partial class LineWrapper : LineLayoutBase
{
    public LineWrapper(IBoundsProvider provider) : base(provider)
    {
    }

    /// <summary>
    /// Resets the line unless the current height already exceeds the available height.
    /// </summary>
    protected override void ResetLine()
    {
        // Once the content has already overflowed the available height, the line state is kept
        // rather than cleared, so the overflow stays visible to the caller.
        if (m_currentHeight > fitHeight)
        {
            return;
        }

        base.ResetLine();
    }

    /// <summary>
    /// Moves to the next span and adds its height to the current height.
    /// A span higher than the available height is wrapped first.
    /// </summary>
    /// <returns><c>true</c> if the span was a line break; otherwise, <c>false</c>.</returns>
    protected override bool GetNext()
    {
        LayoutSpan span = (LayoutSpan)spans[currentIndex];
        if (span.GetSpanType() == BasicLayoutSpanType.BreakLine)
        {
            m_currentHeight += span.GetHeight();
            this.currentIndex++;
            return true;
        }

        // A span taller than the whole available height could never fit, so it is wrapped to that
        // height first.
        if (span.GetHeight() > fitHeight)
        {
            WrapText(fitHeight);
        }

        // The span is read again at the same index because wrapping may have replaced the span
        // stored there.
        LayoutSpan next = (LayoutSpan)spans[currentIndex];
        m_currentHeight += next.GetHeight();
        this.currentIndex++;
        return false;
    }

    /// <summary>
    /// Splits a text token into the part that fits into the given width and the rest.
    /// </summary>
    /// <returns>The fitting part and the remaining part, which is <c>null</c> when nothing remains.</returns>
    /// <param name="tObj">Token to split.</param>
    /// <param name="max">Maximum width.</param>
    private static TextToken2[] EnumTextSpans(TextToken2 tObj, double max)
    {
        // Spaces are never split; the whole space token is returned as the fitting part, with
        // nothing remaining.
        if (tObj.GetTokenType() == TextTokenType.Space)
        {
            return new TextToken2[2] { tObj, null };
        }
        StringBuilder sb = new StringBuilder();
        StringBuilder sbExtra = new StringBuilder();
        bool isMatch = false;
        IEnumerator enumerator = new StringCharEnumerable(tObj.ToString()).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int cc = (int)enumerator.Current;
                // After the first character that does not fit, every later character goes to the
                // remainder without being measured.
                if (isMatch)
                {
                    sbExtra.Append(CharConverter.FromUtf32(cc));
                    continue;
                }

                TextToken2 sp = CreateTextSpan(tObj, string.Concat((object)sb, (object)CharConverter.FromUtf32(cc)));
                double spWidth = sp.GetWidth();
                // Each candidate prefix is measured as a whole, so kerning and shaping of the
                // joined text count towards the width.
                if (spWidth <= max)
                {
                    sb.Append(CharConverter.FromUtf32(cc));
                }
                else if (sb.Length != 0)
                {
                    sbExtra.Append(CharConverter.FromUtf32(cc));
                    isMatch = true;
                }
                else
                {
                    // A first character wider than the limit is still kept in the fitting part, so
                    // every call consumes at least one character and wrapping cannot loop forever.
                    sb.Append(CharConverter.FromUtf32(cc));
                    isMatch = true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        TextToken2[] ret = new TextToken2[2];
        ret[0] = CreateTextSpan(tObj, sb.ToString());
        TextToken2 extra = null;
        if (sbExtra.Length != 0)
        {
            extra = CreateTextSpan(tObj, sbExtra.ToString());
        }
        ret[1] = extra;
        return ret;
    }

    private static TextToken2 CreateTextSpan(TextToken2 tObj, string pText)
    {
        return new TextRun(tObj.GetContainer(), pText, tObj.GetTokenType());
    }

    /// <summary>
    /// Determines whether adding the specified height exceeds the available height.
    /// </summary>
    /// <returns><c>true</c> if the specified height no longer fits; otherwise, <c>false</c>.</returns>
    /// <param name="height">Height.</param>
    protected override bool IsFitTo(double height)
    {
        // The 0.02 tolerance stops rounding noise from forcing a break. For example, 100 + 10
        // against a limit of 110 still fits, because 110 is not greater than 110.02.
        return m_currentHeight + height > fitHeight + 0.02;
    }
}
