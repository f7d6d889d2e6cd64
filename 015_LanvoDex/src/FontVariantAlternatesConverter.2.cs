    /// <summary>
    /// Converts FontVariantAlternates values to and from text. Format maps each of the eight
    /// members to a string from PdfNamedAction.b. Text parsing lowercases its input and looks it up
    /// in a shared dictionary kept in FontAlternateLookup.toi, which is built on first use. Token
    /// parsing switches on the token type read from the reader. The two parse paths fail
    /// differently: the string overload throws ArgumentException on an unknown word, while the
    /// token overload returns false with result set to Normal.
    /// </summary>
    class FontVariantAlternatesConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.FontVariantAlternates>
  { 
    /// <summary>
    /// Each named member returns from its own case; a value outside the eight, such as an integer
    /// cast to the enum, falls out of the switch and reaches the throw below.
    /// </summary>
    public override string Format ( LanvoDex.General.Paper.Css.Model.FontVariantAlternates value )
    {
      switch ( value )
      {
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Normal:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Stylistic:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.HistoricalForms:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Styleset:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.CharacterVariant:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Swash:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Ornaments:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
        case LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Annotation:
          return LanvoDex.Actions.PdfNamedAction.b ( "" , 6 );
      }
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 6 ) );
    }
    /// <summary>
    /// Matching uses the lowered text, so mixed-case input is compared in its lowercase form; a
    /// null text fails at ToLower with a NullReferenceException before any lookup.
    /// </summary>
    public override bool Parse ( string text , out LanvoDex.General.Paper.Css.Model.FontVariantAlternates result )
    {
      string key;
      if ( ( key = text.ToLower () ) != null )
      {
        // The table is built once and stored in the static field, so later calls from any
        // converter instance reuse it instead of rebuilding it.
        if ( FontAlternateLookup.toi == null )
        {
          // Capacity 8 matches the eight entries added, and each key's index must line up with the
          // switch cases below.
          System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int> ( 8 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 0 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 1 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 2 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 3 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 4 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 5 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 6 );
          lookup.Add ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) , 7 );
          FontAlternateLookup.toi = lookup;
        }
        int index;
        if ( FontAlternateLookup.toi.TryGetValue ( key , out index ) )
        {
          // Index order ties keys to members: the key added with 0 yields Normal, 2 yields
          // HistoricalForms and 7 yields Annotation, so adding or reordering entries means editing
          // both lists together.
          switch ( index )
          {
            case 0:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Normal;
              return true;
            case 1:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Stylistic;
              return true;
            case 2:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.HistoricalForms;
              return true;
            case 3:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Styleset;
              return true;
            case 4:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.CharacterVariant;
              return true;
            case 5:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Swash;
              return true;
            case 6:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Ornaments;
              return true;
            case 7:
              result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Annotation;
              return true;
          }
        }
      }
      // Reached when the text is not a key, so this overload never returns false; callers that
      // want a soft failure must catch the exception or use the token overload.
      throw new System.ArgumentException ( LanvoDex.Actions.PdfNamedAction.b ( "" , 8 ) );
    }
    /// <summary>
    /// One keyword token type per member is recognised, taken from reader.ᜅ(); any other token is
    /// not an error here.
    /// </summary>
    public override bool Parse ( TokenReader reader , out LanvoDex.General.Paper.Css.Model.FontVariantAlternates result )
    {
      switch ( reader.ᜅ () )
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Normal;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStylistic:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Stylistic;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHistoricalForms:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.HistoricalForms;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStyleset:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Styleset;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCharacterVariant:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.CharacterVariant;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSwash:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Swash;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOrnaments:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Ornaments;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAnnotation:
          result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Annotation;
          return true;
      }
      // C# requires the out parameter to be set, so Normal is a placeholder; callers must check
      // the false return rather than trust result.
      result = LanvoDex.General.Paper.Css.Model.FontVariantAlternates.Normal;
      return false;
    }
  }
