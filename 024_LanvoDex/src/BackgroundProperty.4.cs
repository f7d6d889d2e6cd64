/*
 * Expands a shorthand declaration into up to four text decoration declarations: colour, line, line
 * style and emphasis. ParseValues sorts each term into one of four buckets by token type and emits
 * one declaration per non-empty bucket. GetDefaultValues supplies all four defaults when no value
 * is given, and CreateEmpty gives the base class a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : AnimationParserBase
{
  internal BackgroundProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.Background, expression, exprList)
  {
  }

  private BackgroundProperty()
  {
  }

  protected override DeclarationList ParseValues(IList<CssTerm> exprList, DeclarationList result)
  {
    // An empty term list is rejected outright, so at least one term must be present to produce any
    // declaration.
    if (exprList.Count == 0)
      throw new CssParseException(this.izz());
    IList<CssTerm> colorTerms = new List<CssTerm>();
    IList<CssTerm> lineTerms = new List<CssTerm>();
    IList<CssTerm> styleTerms = new List<CssTerm>();
    IList<CssTerm> emphasisTerms = new List<CssTerm>();
    // Terms keep their source order inside each bucket, and nothing checks for duplicates, so
    // "underline underline" puts both terms into the line bucket.
    for (int index = 0; index < exprList.Count; ++index)
    {
      CssTerm term = exprList[index];
      switch (term.ykk())
      {
        // Any identifier lands in the colour bucket, so a word not matched by a keyword token
        // below is passed on as a colour.
        case TokenType.Ident:
        case TokenType.Hexcolor:
        case TokenType.Color:
          colorTerms.Add(term);
          break;
        case TokenType.KeywordNone:
        case TokenType.KeywordUnderline:
        case TokenType.KeywordOverline:
        case TokenType.KeywordLineThrough:
        case TokenType.KeywordBlink:
          lineTerms.Add(term);
          break;
        case TokenType.KeywordDotted:
        case TokenType.KeywordDashed:
        case TokenType.KeywordSolid:
        case TokenType.KeywordDouble:
        case TokenType.KeywordWavy:
          styleTerms.Add(term);
          break;
        case TokenType.KeywordObjects:
        case TokenType.KeywordSpaces:
        case TokenType.KeywordInk:
        case TokenType.KeywordEdges:
          emphasisTerms.Add(term);
          break;
        // One unknown term aborts the whole shorthand, and the exception carries that term.
        default:
          throw new CssParseException(term);
      }
    }
    // Output order is fixed at colour, line, style, emphasis. For example, "wavy red underline"
    // yields a colour entry (red), then line (underline), then style (wavy), and no emphasis
    // entry.
    if (colorTerms.Count != 0)
      result.Add(new TextDecorationColorProperty(this.izz(), colorTerms));
    if (lineTerms.Count != 0)
      result.Add(new TextDecorationLineEntry(this.izz(), lineTerms));
    if (styleTerms.Count != 0)
      result.Add(new LineStyleEntry(this.izz(), styleTerms));
    if (emphasisTerms.Count != 0)
      result.Add(new TextEmphasisEntry(this.izz(), emphasisTerms));
    return result;
  }

  /// <summary>
  /// Returns the same four kinds in the same order as ParseValues, each built by its own default
  /// factory, with colour as black.
  /// </summary>
  protected override DeclarationList GetDefaultValues()
  {
    DeclarationList result = new DeclarationList();
    result.Add(TextDecorationColorProperty.CreateBlack());
    result.Add(TextDecorationLineEntry.amsb());
    result.Add(LineStyleEntry.akuz());
    result.Add(TextEmphasisEntry.amsa());
    return result;
  }

  protected override PropertyBase<IPropertyValue> CreateEmpty() => new BackgroundProperty();
}
