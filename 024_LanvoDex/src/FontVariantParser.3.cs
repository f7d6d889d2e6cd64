/// <summary>
/// Turns a FontVariant declaration into per-feature components for alternates, caps, East Asian
/// forms, ligatures, numeric forms and position. A leading normal or none keyword expands into all
/// six components at once. Otherwise ParseKeyword maps each term to the one component for its
/// group. DefaultTerms supplies the six default components in the same order the keyword expansions
/// use, and the parameterless override returns an empty instance for the base class to fill.
/// </summary>
internal class FontVariantParser : ComponentPropertyBase
{
  internal FontVariantParser(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariant, term, values)
  {
  }

  private FontVariantParser()
  {
  }

  /// <summary>
  /// Only the first term decides between the two shorthand paths and the keyword path. Normal or
  /// none is therefore honoured only in first position; later in the list, ParseKeyword has no case
  /// for them and throws.
  /// </summary>
  protected override AnimationItemList __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<CssTerm> values, AnimationItemList components)
  {
    // This key is passed with an empty string to PdfNamedAction.b. The result becomes the first
    // constructor argument of every substituted KeywordNormal term built in the none branch.
    int stringKey = 18;
    System.Collections.Generic.IEnumerator<CssTerm> enumerator = values.GetEnumerator();
    // MoveNext returns false on an empty list, so an empty declaration throws here before Current
    // is read.
    if (!enumerator.MoveNext())
      throw new CssParseException(this.ini());
    // All six components share the same normal term instance. The method returns at once, so the
    // enumerator is never advanced past the first term.
    if (enumerator.Current.wiq() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
    {
      components.Add(new AlternateTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      components.Add(new CapsTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      components.Add(new EastAsianTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      components.Add(new LigatureTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      components.Add(new NumericTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      components.Add(new PositionTerm(this.ini(), new CssTerm[1] { enumerator.Current }));
      return components;
    }
    if (enumerator.Current.wiq() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
    {
      // For none, five components receive a newly built term with token type KeywordNormal. Its
      // third argument is copied from the original term's wir(), so each of these components holds
      // normal instead of none.
      components.Add(new AlternateTerm(this.ini(), new CssTerm[1]
      {
        new CssTerm(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wir())
      }));
      components.Add(new CapsTerm(this.ini(), new CssTerm[1]
      {
        new CssTerm(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wir())
      }));
      components.Add(new EastAsianTerm(this.ini(), new CssTerm[1]
      {
        new CssTerm(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wir())
      }));
      // Ligatures are the one group that keeps the none term itself instead of a substituted
      // normal term.
      components.Add(new LigatureTerm(this.ini(), new CssTerm[1]
      {
        enumerator.Current
      }));
      components.Add(new NumericTerm(this.ini(), new CssTerm[1]
      {
        new CssTerm(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wir())
      }));
      components.Add(new PositionTerm(this.ini(), new CssTerm[1]
      {
        new CssTerm(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wir())
      }));
      return components;
    }
    // A do-while is needed because Current already sits on the first term; a plain while on
    // MoveNext would skip it. Each term adds its own component, so "small-caps unicase" yields two
    // CapsTerm entries.
    do
    {
      components.Add(this.ParseKeyword(enumerator.Current));
    }
    while (enumerator.MoveNext());
    return components;
  }

  /// <summary>
  /// Maps one keyword to a single-term component by its group. For example, oldstyle-nums returns a
  /// NumericTerm over [oldstyle-nums], and sub returns a PositionTerm over [sub]. Any other token
  /// type, including normal and none, throws CssParseException naming the term.
  /// </summary>
  private Component ParseKeyword(CssTerm term)
  {
    switch (term.wiq())
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllSmallCaps:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPetiteCaps:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllPetiteCaps:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTitlingCaps:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnicase:
        return new CapsTerm(this.ini(), new CssTerm[1] { term });
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper:
        return new PositionTerm(this.ini(), new CssTerm[1] { term });
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRuby:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis78:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis83:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis90:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis04:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSimplified:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTraditional:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProportionalWidth:
        return new EastAsianTerm(this.ini(), new CssTerm[1] { term });
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStylistic:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHistoricalForms:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStyleset:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCharacterVariant:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSwash:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOrnaments:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAnnotation:
        return new AlternateTerm(this.ini(), new CssTerm[1] { term });
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCommonLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCommonLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDiscretionaryLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoDiscretionaryLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHistoricalLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoHistoricalLigatures:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContextual:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoContextual:
        return new LigatureTerm(this.ini(), new CssTerm[1] { term });
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLiningNums:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOldstyleNums:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProportionalNums:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTabularNums:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDiagonalFractions:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStackedFractions:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOrdinal:
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlashedZero:
        return new NumericTerm(this.ini(), new CssTerm[1] { term });
      default:
        throw new CssParseException(term);
    }
  }

  /// <summary>
  /// The order matches the normal and none expansions: alternate, caps, East Asian, ligature,
  /// numeric, position.
  /// </summary>
  protected override AnimationItemList DefaultTerms()
  {
    AnimationItemList list = new AnimationItemList();
    list.Add(AlternateTerm.aiyr());
    list.Add(CapsTerm.wjy());
    list.Add(EastAsianTerm.abva());
    list.Add(LigatureTerm.yfn());
    list.Add(NumericTerm.wjx());
    list.Add(PositionTerm.kze());
    return list;
  }

  protected override CssValue<AnimationItemBase> __n5feceb66ffc86f38d952786c()
  {
    return new FontVariantParser();
  }
}
