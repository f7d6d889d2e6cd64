/*
 * Lays out spans into lines and splits any word that is wider than a whole line. TryConsumeBreak
 * advances span by span and adds each width to the running line width. SplitSpan cuts an overlong
 * word at the token that overflows, and Split cuts that token by measuring ever longer prefixes.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextLineLayouter : TextFlowLayout
{
    public TextLineLayouter(IResultProvider provider)
      : base(provider)
    {
    }

    protected override void SkipTrailingSpace()
    {
      // Trailing space is skipped only while the line still fits within the maximum width.
      if (this.currentWidth > this.maxWidth)
        return;
      base.SkipTrailingSpace();
    }

    protected override bool TryConsumeBreak()
    {
      LayoutSpan span = (LayoutSpan) this.spans[this.position];
      if (span.SpanType == BasicLayoutSpanType.BreakLine)
      {
        this.currentWidth += span.GetWidth();
        ++this.position;
        return true;
      }
      if (span.GetWidth() > this.maxWidth)
        this.SplitSpan(this.maxWidth);
      LayoutSpan current = (LayoutSpan) this.spans[this.position];
      this.currentWidth += current.GetWidth();
      ++this.position;
      return false;
    }

    private void SplitSpan(double availableWidth)
    {
      LayoutSpan span = (LayoutSpan) this.spans[this.position];
      // Only word spans whose content is wider than the whole line are split; any other span is
      // left unchanged.
      if (span.SpanType != BasicLayoutSpanType.Word)
        return;
      WordSpanTypeProvider word = (WordSpanTypeProvider) span;
      if (word.GetContentWidth() <= this.maxWidth)
        return;
      WordSpanTypeProvider[] parts = new WordSpanTypeProvider[2]
      {
        new WordSpanTypeProvider(),
        new WordSpanTypeProvider()
      };
      double usedWidth = 0.0;
      bool isSplit = false;
      IEnumerator enumerator = word.GetTokens().GetEnumerator();
      try
      {
        // Tokens fill the first part while they fit; with a limit of 50 and token widths of 30 and
        // 40, the first token goes in whole and the second is split with 20 left; everything after
        // the split goes to the second part.
        while (enumerator.MoveNext())
        {
          TextToken current = (TextToken) enumerator.Current;
          if (isSplit)
          {
            parts[1].Add((ILayoutElement) current);
          }
          else if (usedWidth + current.GetWidth() <= availableWidth)
          {
            parts[0].Add((ILayoutElement) current);
            usedWidth += current.GetWidth();
          }
          else
          {
            TextToken[] pieces = TextLineLayouter.Split(current, availableWidth - usedWidth);
            parts[0].Add((ILayoutElement) pieces[0]);
            if (pieces[1] != null)
              parts[1].Add((ILayoutElement) pieces[1]);
            isSplit = true;
          }
        }
      }
      finally
      {
        if (enumerator is IDisposable)
          (enumerator as IDisposable).Dispose();
      }
      // If nothing spilled over, the span list is unchanged; otherwise the head replaces the span
      // and the tail is inserted after it, so the next step handles it.
      if (parts[1].GetTokens().Count == 0)
        return;
      this.spans[this.position] = (object) parts[0];
      this.spans.Insert(this.position + 1, (object) parts[1]);
    }

    private static TextToken[] Split(TextToken token, double availableWidth)
    {
      // Space tokens are never cut: the whole token becomes the head and the tail is null.
      if (token.GetTokenType() == TextTokenType.Space)
        return new TextToken[2] { token, (TextToken) null };
      StringBuilder head = new StringBuilder();
      StringBuilder tail = new StringBuilder();
      bool overflow = false;
      IEnumerator enumerator = new CharSequence(token.ToString()).GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          int current = (int) enumerator.Current;
          if (!overflow)
          {
            TextToken candidate = TextLineLayouter.Create(token, head.ToString() + CharCodec.FromCodePoint(current));
            if ((double) candidate.GetWidth() <= availableWidth)
            {
              head.Append(CharCodec.FromCodePoint(current));
              continue;
            }
            // The first character that does not fit still goes into an empty head, so the head is
            // never left empty while characters remain; "abc" at 8 per character with 20 available
            // gives "ab" and "c".
            if (head.Length == 0)
              head.Append(CharCodec.FromCodePoint(current));
            else
              tail.Append(CharCodec.FromCodePoint(current));
            overflow = true;
            continue;
          }
          tail.Append(CharCodec.FromCodePoint(current));
        }
      }
      finally
      {
        if (enumerator is IDisposable)
          (enumerator as IDisposable).Dispose();
      }
      return new TextToken[2]
      {
        TextLineLayouter.Create(token, head.ToString()),
        tail.Length == 0 ? (TextToken) null : TextLineLayouter.Create(token, tail.ToString())
      };
    }

    private static TextToken Create(TextToken token, string text) => (TextToken) new TextToken2(token.GetStyle(), text, token.GetTokenType());

    /// <summary>
    /// Returns true when adding the width would exceed the maximum by more than a 0.02 tolerance.
    /// </summary>
    protected override bool FitsWidth(double width) => this.currentWidth + width > this.maxWidth + 0.02;
}
