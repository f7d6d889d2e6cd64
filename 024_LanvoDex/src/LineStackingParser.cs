/// <summary>
/// Maps each LineStacking term to a single-term component, in the order the terms appear.
/// Line-height keywords become LineHeightTerm, ruby keywords become RubyAlignTerm and shift
/// keywords become BaselineShiftTerm. DefaultTerms supplies one of each of the three, and the
/// parameterless override returns an empty instance for the base class.
/// </summary>
internal class LineStackingParser : ComponentPropertyBase
{
  internal LineStackingParser(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, term, values)
  {
  }

  private LineStackingParser()
  {
  }

  protected override AnimationItemList __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<CssTerm> values, AnimationItemList components)
  {
    // Only an empty list throws here; a list that is not empty never raises an exception in this
    // method.
    if (values.Count == 0)
      throw new CssParseException(this.ini());
    foreach (CssTerm term in values)
    {
      // A token outside the three groups matches no case and adds nothing, so a list holding only
      // such tokens returns components unchanged. Repeated keywords of one group each add their
      // own component.
      switch (term.wiq())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
          components.Add(new LineHeightTerm(this.ini(), new CssTerm[1] { term }));
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
          components.Add(new RubyAlignTerm(this.ini(), new CssTerm[1] { term }));
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
          components.Add(new BaselineShiftTerm(this.ini(), new CssTerm[1] { term }));
          break;
      }
    }
    return components;
  }

  protected override AnimationItemList DefaultTerms()
  {
    AnimationItemList list = new AnimationItemList();
    list.Add(LineHeightTerm.wjv());
    list.Add(RubyAlignTerm.ahhh());
    list.Add(BaselineShiftTerm.aiyo());
    return list;
  }

  protected override CssValue<AnimationItemBase> __n5feceb66ffc86f38d952786c()
  {
    return new LineStackingParser();
  }
}
