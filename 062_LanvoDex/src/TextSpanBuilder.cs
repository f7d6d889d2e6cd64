/*
 * Turns a paragraph's elements into a flat list of layout spans for line breaking. Each line-break
 * element becomes a LineBreakSpan. Each text run is split into tokens that are grouped into word
 * or symbol spans, and other element types are left out. Consecutive tokens join the last span
 * when their kind matches, even across runs.
 */
#region Using Directives

using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
#endregion


internal class TextSpanBuilder
{
  #region Fields (1) 

    /// <summary>
    /// Filled by Build and shared by the helper methods. A new list is created on each Build call.
    /// </summary>
    private System.Collections.ArrayList spans;

  #endregion Fields 

  #region Methods (1) 

    public System.Collections.ArrayList Build(TextParagraph paragraph)
    {
      spans = new System.Collections.ArrayList();
      TextElement[] spanArray = paragraph.Elements();
      for (int i = 0; i < spanArray.Length; i++)
      {
        TextElement span = spanArray[i];
        if (span is TextRun)
        {
          AddRun((TextRun)span);
        }
        else if (span is LineBreakElement)
        {
          AddLineBreak();
        }
      }

      return spans;
    }

    private void AddLineBreak()
    {
      spans.Add(new LineBreakSpan());
    }

    private void AddRun(TextRun run)
    {
      // Starting from the last span already in the list lets tokens from a new run continue a span
      // from the previous run.
      LayoutSpan current = null;
      if (spans.Count > 0)
        current = (LayoutSpan)spans[spans.Count - 1];
      System.Collections.ArrayList tokens = TextTokenizer.Tokenize(run);
      foreach (TextToken token in tokens)
      {
        if (NeedsNewSpan(token, current))
        {
          current = CreateSpan(token);
        }
        else
        {
          ((TextSpan)current).Append(token);
        }
      }
    }

    /// <summary>
    /// A new span is needed when there is none yet, after a line break, or when a token's kind
    /// differs from a word or space span. Any other case appends the token to the current span.
    /// </summary>
    private bool NeedsNewSpan(TextToken token, LayoutSpan span)
    {
      if (span == null)
      {
        return true;
      }
      else if (span.SpanType() == BasicLayoutSpanType.BreakLine)
      {
        return true;
      }
      else if (span.SpanType() == BasicLayoutSpanType.Word && token.TokenType() != TextTokenType.Word)
      {
        return true;
      }
      else if (span.SpanType() == BasicLayoutSpanType.Space && token.TokenType() != TextTokenType.Space)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Words become WordSpan, while special symbols and spaces both become SymbolSpan. Any other
    /// token type throws, and each new span is added to the list right away.
    /// </summary>
    private TextSpan CreateSpan(TextToken token)
    {
      TextSpan span = null;
      switch (token.TokenType())
      {
        case TextTokenType.Word:
          span = new WordSpan();
          break;
        case TextTokenType.SpecialSymbols:
          span = new SymbolSpan(); 
          break;
        case TextTokenType.Space:
          span = new SymbolSpan();
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      spans.Add(span);
      return span;
    }

  public TextSpanBuilder() 
  {
  }
  #endregion Methods 
}
