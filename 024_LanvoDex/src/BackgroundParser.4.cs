/// <summary>
/// Splits the terms of a Background declaration into up to four components. Terms are sorted by
/// token type into color, line, style and skip groups, and each group that is not empty becomes one
/// component built over all of its terms. The base class drives the parse through the overridden
/// method and gets the full set of four components from DefaultTerms. The parameterless override
/// returns a fresh empty parser made by the private constructor. A token outside the four groups,
/// or an empty list, raises CssParseException.
/// </summary>
internal class BackgroundParser : ComponentPropertyBase
{
  internal BackgroundParser(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, term, values)
  {
  }

  private BackgroundParser()
  {
  }

  /// <summary>
  /// Components are added in a fixed order (color, line, style, skip), whatever order the terms
  /// arrive in. For "solid #f00 underline" the result gains a TextDecorationColorValue over [#f00],
  /// then a TextDecorationLineTerm over [underline], then a BorderStyleTerm over [solid]. No
  /// ObjectFitTerm is added because its group stayed empty.
  /// </summary>
  protected override AnimationItemList __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<CssTerm> values, AnimationItemList components)
  {
    // An empty declaration is rejected with the value from ini() because there is no term to
    // report.
    if (values.Count == 0)
      throw new CssParseException(ini());
    System.Collections.Generic.IList<CssTerm> colorTerms = new System.Collections.Generic.List<CssTerm>();
    System.Collections.Generic.IList<CssTerm> lineTerms = new System.Collections.Generic.List<CssTerm>();
    System.Collections.Generic.IList<CssTerm> styleTerms = new System.Collections.Generic.List<CssTerm>();
    System.Collections.Generic.IList<CssTerm> skipTerms = new System.Collections.Generic.List<CssTerm>();
    for (int index = 0; index < values.Count; index++)
    {
      CssTerm term = values[index];
      switch (term.wiq())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
        // Ident shares the color group, so any identifier token that is not one of the keyword
        // types listed below is taken as a color.
        case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
        case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
          colorTerms.Add(term);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
          lineTerms.Add(term);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
          styleTerms.Add(term);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
          skipTerms.Add(term);
          break;
        default:
          throw new CssParseException(term);
      }
    }
    // Repeated terms of one group, such as two colors, stay together in a single component rather
    // than producing two.
    if (colorTerms.Count != 0)
      components.Add(new TextDecorationColorValue(ini(), colorTerms));
    if (lineTerms.Count != 0)
      components.Add(new TextDecorationLineTerm(ini(), lineTerms));
    if (styleTerms.Count != 0)
      components.Add(new BorderStyleTerm(ini(), styleTerms));
    if (skipTerms.Count != 0)
      components.Add(new ObjectFitTerm(ini(), skipTerms));
    return components;
  }

  protected override AnimationItemList DefaultTerms()
  {
    AnimationItemList list = new AnimationItemList();
    list.Add(TextDecorationColorValue.CreateDefault());
    list.Add(TextDecorationLineTerm.aiyf());
    list.Add(BorderStyleTerm.ahhd());
    list.Add(ObjectFitTerm.aiye());
    return list;
  }

  protected override CssValue<AnimationItemBase> __n5feceb66ffc86f38d952786c()
  {
    return new BackgroundParser();
  }
}
