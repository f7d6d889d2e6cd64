/*
 * Translates between the AlignItems enumeration and text in three ways. An enum value becomes a
 * string, a string is parsed into an enum value, and a token taken from a CssTokenReader is mapped
 * to an enum value. The three overrides share the method name defined on CssValueConverter and
 * differ only by parameter list. No state is kept, so the methods can be called in any order. On
 * failure the two string-facing overloads throw ArgumentException, while the token overload
 * returns false.
 */
using System;

internal class AlignItemsConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.AlignItems>
{
        /// <summary>
        /// Each of the five members handled here has its own case: FlexStart, FlexEnd, Center,
        /// Baseline and Stretch. A value none of them matches, such as an undefined integer cast to
        /// AlignItems, reaches the throw below.
        /// </summary>
        public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.AlignItems value)
        {
            switch (value)
            {
                case LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10);
                case LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10);
                case LanvoDex.General.Paper.Css.Model.AlignItems.Center:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10);
                case LanvoDex.General.Paper.Css.Model.AlignItems.Baseline:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10);
                case LanvoDex.General.Paper.Css.Model.AlignItems.Stretch:
                    return LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10);
            }
            // Reached only for a value no case matches, so adding a member to AlignItems without a
            // case here makes formatting that member throw ArgumentException.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 10));
        }

        public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.AlignItems result)
        {
            // Lowercasing with the current culture's rules makes the match ignore case; a null
            // value throws NullReferenceException on this call before any comparison runs.
            string keyword = value.ToLower();
            if (keyword != null)
            {
                // The comparisons run in order and the first equal keyword wins, setting result to
                // the matching member and returning true.
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9))
                {
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9))
                {
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9))
                {
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9))
                {
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
                    return true;
                }
                if (keyword == LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9))
                {
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
                    return true;
                }
            }
            // Text that matches none of the five keywords throws ArgumentException instead of
            // returning false, so callers must catch the exception rather than test the return
            // value.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("EMail.Spire.EC_258_CMail/Font/spr6958.cs", 9));
        }

        public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.AlignItems result)
        {
            // The token type comes from a single zcw call on the reader, and the switch below then
            // works on that value alone.
            LanvoDex.General.Paper.Css.Parser.TokenType token = reader.zcw();
            switch (token)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
                    return true;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
                    result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
                    return true;
            }
            // An out parameter must be assigned on every path, so result is set to FlexStart even
            // here. Only the false return tells the caller that the token matched none of the five
            // keyword token types.
            result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
            return false;
        }
}
