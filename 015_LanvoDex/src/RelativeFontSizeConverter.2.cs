    /// <summary>
    /// Converts RelativeFontSize between its two members and text. Format and token parsing cover
    /// Larger and Smaller. The string overload lowercases its input and compares it against two
    /// strings, Smaller first, and throws ArgumentException when neither matches.
    /// </summary>
    class RelativeFontSizeConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.RelativeFontSize>
  { 
    /// <summary>
    /// Any value other than Larger or Smaller falls through to the throw.
    /// </summary>
    public override string Format ( LanvoDex.General.Paper.Css.Model.RelativeFontSize value )
    {
      switch ( value )
      {
        case LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 19 );
        case LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 19 );
      }
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 19 ) );
    }
    public override bool Parse ( TokenReader reader , out LanvoDex.General.Paper.Css.Model.RelativeFontSize result )
    {
      switch ( reader.ᜅ () )
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLarger:
          result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmaller:
          result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller;
          return true;
      }
      // For an unrecognised token, result is set to Larger only because out parameters must be
      // assigned, and false tells the caller that nothing matched.
      result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
      return false;
    }
    public override bool Parse ( string text , out LanvoDex.General.Paper.Css.Model.RelativeFontSize result )
    {
      string lower;
      if ( ( lower = text.ToLower () ) != null )
      {
        // First match wins, so the Smaller string is tested before the Larger one; a null text
        // throws at ToLower before either test.
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 7 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Smaller;
          return true;
        }
        if ( lower == LanvoDex.Actions.PdfNamedAction.b ( "" , 7 ) )
        {
          result = LanvoDex.General.Paper.Css.Model.RelativeFontSize.Larger;
          return true;
        }
      }
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 7 ) );
    }
  }
