/*
 * Maps each ListStyleType member to a string and back, serving as the CssValueConverter for that
 * enum. Serialize picks one string per member, each produced by PdfNamedAction.b from a fixed
 * string and integer pair. The text overload of TryParse lowercases its input and compares it
 * against another PdfNamedAction.b string per member. The TokenReader overload ignores text
 * entirely and matches on the reader's current token type. The three methods share no state, so
 * they can be called in any order.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

    /// <summary>
    /// Has no fields, so a single instance can serve every list-style conversion and holds nothing
    /// between calls.
    /// </summary>
    internal class ListStyleTypeConverter:CssValueConverter<ListStyleType>
        {
         /// <summary>
         /// Gets its result from one switch on the enum value: each case passes its own string and
         /// integer to PdfNamedAction.b and returns that result unchanged. Changing the output for
         /// one member therefore means changing only that case's two arguments.
         /// </summary>
         public override string Serialize(ListStyleType value)
            {
                switch( value)
                {
                   case ListStyleType.Disc :return PdfNamedAction.b("MnPKK2_4Key-trvRrKxx", 266729107 );
                   case ListStyleType.Circle :return PdfNamedAction.b("y02nHdQr2WrKci7O2cxGrSIf", 266729107 );
                   case ListStyleType.Square :return PdfNamedAction.b("ieH9VCvvUwLgJWyHG_f", 196074098 );
                   case ListStyleType.Decimal :return PdfNamedAction.b("EHvOrltaE6sa9YBFi3aB", 99130481 );
                   case ListStyleType.DecimalLeadingZero :return PdfNamedAction.b("kgAMJxgi4Ri4ya1X1BUwINxsrckQPQsU", 235501048 );
                   case ListStyleType.LowerRoman :return PdfNamedAction.b("mN49Y8NjOT8dqWOmAErIRBPct-4t", 91671495 );
                   case ListStyleType.UpperRoman :return PdfNamedAction.b("Fs0o8g8E3voIujwzyXween2MNLsA", 77963449 );
                   case ListStyleType.LowerGreek :return PdfNamedAction.b("CovfRpRLWok2mFiNvyXmDMWp", 102598208 );
                   case ListStyleType.LowerLatin :return PdfNamedAction.b("bY5R8Wz8-gesCnxrUObqmCKQ", 122397514 );
                   case ListStyleType.UpperLatin :return PdfNamedAction.b("InlDdir_TI1NQUFyfwR6", 105020135 );
                   case ListStyleType.Armenian :return PdfNamedAction.b("EGCB4rj5p1tuDxnVxvl3cg", 239852324 );
                   case ListStyleType.Georgian :return PdfNamedAction.b("sj8hd1jiaopL8JI4YJFn8kM", 36887247 );
                   case ListStyleType.LowerAlpha :return PdfNamedAction.b("TjSpwmXyk9XYfPCT8HXr", 16663211 );
                   case ListStyleType.UpperAlpha :return PdfNamedAction.b("S0njdB7gVhlSI9TNNYdB", 57102169 );
                   case ListStyleType.None :return PdfNamedAction.b("FEJ-VKO-Q1JxtUuUIUg", 287800857 );
                   // Reached for any value that names no member listed above, such as an integer
                   // cast to ListStyleType. The exception message is also built through
                   // PdfNamedAction.b.
                   default : throw new ArgumentException(PdfNamedAction.b("lT3SMftWJu5bFq57aIiytOIZRjXm8wiZWWdzPXnNsWhQfzbHoA6c2RYo0YaoNudkcOs", 138159378 ) );
                 }
               

            }
         /// <summary>
         /// Tests the input against the fifteen members one at a time, and the first equal string
         /// sets result and returns true. The input is lowercased again before every comparison, so
         /// up to fifteen lowercase copies are made for input that matches late or not at all.
         /// </summary>
         public override bool TryParse(string text, out ListStyleType result)
            {
  
                // Because the input is lowercased, letters in text that differ only in case, such
                // as "X" and "x", compare the same. A null text throws NullReferenceException
                // here, before any comparison runs.
                if( text.ToLower() == PdfNamedAction.b("UqdS_VBCFwMMh3YLDy9", 117522498 ) )
                {
                result = ListStyleType.Disc;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("oJbRFoWbkuADZ85RZShY", 242217429 ) )
                {
                result = ListStyleType.Circle;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("bm5b0-yklGxvfvG97oSK", 147150919 ) )
                {
                result = ListStyleType.Square;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("rGcTqyvsI88p2bL-Uwre", 148275598 ) )
                {
                result = ListStyleType.Decimal;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("IXqVyENMAbMVDEIht4BJ4fQsJ9XkzZ3UCApIVFOt0TUhkqDkKM55gQ", 37059372 ) )
                {
                result = ListStyleType.DecimalLeadingZero;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("hsXP10_jMB3a7vkrbrDnIkDWaWYpw", 119162528 ) )
                {
                result = ListStyleType.LowerRoman;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("jX7MFJmrcU3QFKRpAUctsWmB3QWKew", 259100208 ) )
                {
                result = ListStyleType.UpperRoman;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("7incpptvdn9Tdsw2cuH82d7nqg", 124580095 ) )
                {
                result = ListStyleType.LowerGreek;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("pfEuvFrA5TXI8nwMyb0-4Ag01aCq0O9mVl_ustB2XPq5FA6lY6udk_2N0n8", 228892937 ) )
                {
                result = ListStyleType.LowerLatin;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("3MyIAPw9BLt-X9pirK4sG02p430i7", 179103647 ) )
                {
                result = ListStyleType.UpperLatin;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("-b2H1Yxe-qrutWcwqo4I3-WV2ITA", 181711311 ) )
                {
                result = ListStyleType.Armenian;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("HKAe9pFpyuu95QLLDCoaBu8O1EA", 96192212 ) )
                {
                result = ListStyleType.Georgian;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("54DW6VIROw_5Gp_mgMgjrKf", 130456831 ) )
                {
                result = ListStyleType.LowerAlpha;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("cf4hg8CghBPWKk7wY8dlrL_ENLjz1_kt", 205283522 ) )
                {
                result = ListStyleType.UpperAlpha;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("Yb-eMY9J9fdZnxWfa54", 46847678 ) )
                {
                result = ListStyleType.None;

                     return true;
                    }
                 
                     // When nothing matches, the method never returns false: it throws
                     // ArgumentException, so callers must catch the exception rather than test the
                     // return value. result is left unassigned on this path, which C# permits
                     // because the method exits by throwing.
                     throw new ArgumentException(PdfNamedAction.b("t0D-CqRk4TaQdcldh-4_7wH-lvTqodOZ9dIAZRTB6ZoKV5T4aq000vhdH1w7FSSPEX-WxyliM1r6WPiSc81N_E8c-DrbIjHf0xiFhHfSNJg", 176520299 ) );
            }
         /// <summary>
         /// Decides from the reader's current token type alone, calling GetTokenType once per
         /// check. The first of fifteen keyword token types that matches sets the corresponding
         /// member and returns true.
         /// </summary>
         public override bool TryParse(TokenReader reader, out ListStyleType result)
            {
  
                // Each checked TokenType value maps to exactly one member, so reordering these
                // checks does not change the outcome, only how many GetTokenType calls run.
                if( reader.GetTokenType() == TokenType.KeywordDisc )
                {
                result = ListStyleType.Disc;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordCircle )
                {
                result = ListStyleType.Circle;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordSquare )
                {
                result = ListStyleType.Square;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordDecimal )
                {
                result = ListStyleType.Decimal;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordDecimalLeadingZero )
                {
                result = ListStyleType.DecimalLeadingZero;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordLowerRoman )
                {
                result = ListStyleType.LowerRoman;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordUpperRoman )
                {
                result = ListStyleType.UpperRoman;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordLowerGreek )
                {
                result = ListStyleType.LowerGreek;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordLowerLatin )
                {
                result = ListStyleType.LowerLatin;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordUpperLatin )
                {
                result = ListStyleType.UpperLatin;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordArmenian )
                {
                result = ListStyleType.Armenian;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordGeorgian )
                {
                result = ListStyleType.Georgian;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordLowerAlpha )
                {
                result = ListStyleType.LowerAlpha;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordUpperAlpha )
                {
                result = ListStyleType.UpperAlpha;

                     return true;
                    }
                 
                // KeywordNone maps to ListStyleType.None here, and MarksConverter maps the same
                // token type to Marks.None.
                if( reader.GetTokenType() == TokenType.KeywordNone )
                {
                result = ListStyleType.None;

                     return true;
                    }
                 
                // C# requires an out parameter to be assigned on every return, so result gets Disc
                // only as a placeholder. Callers should go by the false return, not by this value.
                result = ListStyleType.Disc;
                     return false;
            }
    }
