/*
 * Maps the BoxSizing enumeration to text, parses text back into it, and maps a CssTokenReader
 * token onto it, using the same three CssValueConverter overrides as the other converters. No
 * state is kept between calls. The string-facing overloads throw ArgumentException on anything
 * they do not recognise, while the token overload reports a miss by returning false.
 */
using System;

internal class BoxSizingConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.BoxSizing>
{
        /// <summary>
        /// Handles ContentBox, PaddingBox and BorderBox; any other value, for instance an undefined
        /// integer cast to BoxSizing, falls through to the ArgumentException.
        /// </summary>
        public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.BoxSizing value)
        {
            switch (value)
            {
                case LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 18);
                case LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 18);
                case LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 18);
            }
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 18));
        }

        public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.BoxSizing result)
        {
            // Input is lowercased with current-culture rules before the ordered equality checks,
            // so matching ignores case; a null input fails here with NullReferenceException.
            string keyword = value.ToLower();
            if (keyword != null)
            {
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 11))
                {
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 11))
                {
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 11))
                {
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
                    return true;
                }
            }
            // Unmatched text throws rather than returning false, so whenever this method returns
            // normally its result is true.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr11240.cs", 11));
        }

        public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.BoxSizing result)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType token = reader.zcw();
            // The token cases come in a different order from the string checks, which has no
            // effect because each token type maps to exactly one member.
            switch (token)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBorderBox:
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaddingBox:
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContentBox:
                    result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
                    return true;
            }
            // ContentBox is assigned only to satisfy the out-parameter rule; a false return means
            // the token was none of the three box-sizing keyword types.
            result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
            return false;
        }
}
