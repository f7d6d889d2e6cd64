    /// <summary>
    /// Converts OverflowStyle values to and from text. Format returns a PdfNamedAction.b string for
    /// each member. String parsing compares the lowered text against four strings in turn, and
    /// token parsing switches on reader.ᜅ(). Unknown text throws ArgumentException, while an
    /// unknown token returns false with result set to Scrollbar.
    /// </summary>
    class OverflowStyleConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.OverflowStyle>
  { 
    /// <summary>
    /// Only the four named members reach a return; any other enum value throws.
    /// </summary>
    public override string Format ( LanvoDex.General.Paper.Css.Model.OverflowStyle value )
    {
      switch ( value )
      {
        case LanvoDex.General.Paper.Css.Model.OverflowStyle.Scrollbar:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 15 );
        case LanvoDex.General.Paper.Css.Model.OverflowStyle.Panner:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 15 );
        case LanvoDex.General.Paper.Css.Model.OverflowStyle.Move:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 15 );
        case LanvoDex.General.Paper.Css.Model.OverflowStyle.Marquee:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 15 );
      }
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 15 ) );
    }
    public override bool Parse ( string text , out LanvoDex.General.Paper.Css.Model.OverflowStyle result )
    {
      string lower;
      if ( ( lower = text.ToLower () ) != null )
      {
        // Checks run in order and the first equal string wins, so Scrollbar is tested before
        // Panner, Move and Marquee.
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 2 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Scrollbar;
          return true;
        }
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 2 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Panner;
          return true;
        }
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 2 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Move;
          return true;
        }
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 2 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Marquee;
          return true;
        }
      }
      // Reached when no comparison matched; this overload reports failure only by throwing, never
      // by returning false.
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 2 ) );
    }
    /// <summary>
    /// The case order here differs from Format, which does not matter in a switch, since each token
    /// type matches at most one case.
    /// </summary>
    public override bool Parse ( TokenReader reader , out LanvoDex.General.Paper.Css.Model.OverflowStyle result )
    {
      switch ( reader.ᜅ () )
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMove:
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Move;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScrollbar:
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Scrollbar;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPanner:
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Panner;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMarquee:
          result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Marquee;
          return true;
      }
      // Scrollbar only fills the out parameter; the false return is the signal.
      result = LanvoDex.General.Paper.Css.Model.OverflowStyle.Scrollbar;
      return false;
    }
  }
