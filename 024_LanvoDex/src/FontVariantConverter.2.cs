/*
 * Maps the FontVariant enumeration, with its Normal and SmallCaps members, to text, from a
 * CssTokenReader token, and from text, using the same CssValueConverter overrides as the other
 * converters. The token overload returns false on a miss, while the two string-facing overloads
 * throw ArgumentException.
 */
using System;

internal class FontVariantConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.FontVariant>
{
        /// <summary>
        /// A FontVariant value other than Normal or SmallCaps, such as an undefined cast integer,
        /// matches neither case and throws.
        /// </summary>
        public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.FontVariant value)
        {
            switch (value)
            {
                case LanvoDex.General.Paper.Css.Model.FontVariant.Normal:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 1);
                case LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 1);
            }
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 1));
        }

        public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.FontVariant result)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType token = reader.zcw();
            // The token is tested first against KeywordNormal and then against KeywordSmallCaps;
            // any other token type leaves the method with false.
            if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
            {
                result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
                return true;
            }
            if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps)
            {
                result = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
                return true;
            }
            // Normal is set only because the out parameter must be assigned; the false return is
            // what signals failure.
            result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
            return false;
        }

        public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.FontVariant result)
        {
            // Lowercasing first makes the two comparisons below ignore case; a null argument
            // throws NullReferenceException on this call.
            string keyword = value.ToLower();
            if (keyword != null)
            {
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 4))
                {
                    result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 4))
                {
                    result = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
                    return true;
                }
            }
            // Text that matches neither keyword throws, so this overload never returns false.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr10234.cs", 4));
        }
}
