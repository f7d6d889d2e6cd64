/*
 * Converts the Marks enum, with members None, Cross and Crop, to and from text, in the same shape
 * as the list-style converter. Serialize picks a PdfNamedAction.b string per member, the text
 * TryParse lowercases and compares against PdfNamedAction.b strings, and the TokenReader TryParse
 * matches keyword token types. No state is shared between the methods.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

    internal class MarksConverter:CssValueConverter<Marks>
        {
         public override string Serialize(Marks value)
            {
                switch( value)
                {
                   case Marks.None :return PdfNamedAction.b("Z1K_qFo", 136100383 );
                   case Marks.Cross :return PdfNamedAction.b("O-VOLEPhuiHfTdU", 136100383 );
                   case Marks.Crop :return PdfNamedAction.b("ZL7XYCozBA", 163596743 );
                   // Any value outside the three members, such as a cast integer, ends here with
                   // ArgumentException.
                   default : throw new ArgumentException(PdfNamedAction.b("I9zD8WiSzlcDS4kWTnTLZVxDaCbvURWukFTKlBc4hUJ2pVYmbnuek7lW0Zc3SABZDm_9Q3DY9t_gRdDCHop5QUzLEonSxdSEI3DP1g", 200593048 ) );
                 }
               

            }
         public override bool TryParse(string text, out Marks result)
            {
  
                // Checks run Crop, then Cross, then None, the reverse of the switch above, and the
                // first equal string wins. A null text throws NullReferenceException at this first
                // ToLower call.
                if( text.ToLower() == PdfNamedAction.b("GUS-XBOtEK0WTLio_cXyTG7hYhi2kSXFn1ZDCkJEIWm5OlYoP2yhT4BMDehbK0652qZg_PBIzBKOl_bD4rxHSOw", 136693062 ) )
                {
                result = Marks.Crop;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("8mQ-oyDGMmjOOgvsZ2IRPDNXeKSD7FK2_0p6ppyjUGTGGQeok4vrd4lbypTA9RYKsgupHOy_gqFDcKQLqhfg5TRc8jR3zwtZ6yrGAMAWDaA", 230934522 ) )
                {
                result = Marks.Cross;

                     return true;
                    }
                 
                if( text.ToLower() == PdfNamedAction.b("-c-5lvQ5vx7rFBbOv7L_vGxy5XxAhAl1aMfQgB9xB3Oa8LR0XmVKjWIWccjLYVJxaLiLLzkPNAQ_2kADE_Yn4vA", 122781543 ) )
                {
                result = Marks.None;

                     return true;
                    }
                 
                     // As in the list-style converter, no match throws ArgumentException instead
                     // of returning false.
                     throw new ArgumentException(PdfNamedAction.b("O_4y15yfZroLTMPjJH5he9kU3EI0BAwgXMq-9Xn_w8hTw6wMWPceTpwmOrG5AVlIZQwpP4cl2xAkvHRX5yI2slzLYMchUcpW5SqgkMFKuAE", 249428125 ) );
            }
         public override bool TryParse(TokenReader reader, out Marks result)
            {
  
                // Only the reader's current token type is consulted, and each of the three token
                // types maps to exactly one member.
                if( reader.GetTokenType() == TokenType.KeywordNone )
                {
                result = Marks.None;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordCross )
                {
                result = Marks.Cross;

                     return true;
                    }
                 
                if( reader.GetTokenType() == TokenType.KeywordCrop )
                {
                result = Marks.Crop;

                     return true;
                    }
                 
                // Crop only satisfies the out-parameter rule; the false return is what signals
                // that no keyword matched.
                result = Marks.Crop;
                     return false;
            }
    }
