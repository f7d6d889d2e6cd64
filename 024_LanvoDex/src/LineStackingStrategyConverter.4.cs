/*
 * Converts LineStackingStrategy values to and from text through three overloads of one method. The
 * enum-to-string overload and the string overload share the same four Constants values, so a
 * member added to one switch needs a matching case in the other. The token overload matches
 * keyword TokenType values instead.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


    internal class LineStackingStrategyConverter : ValueParser2<LineStackingStrategy>
    {
        /// <summary>
        /// Returns a string that represents the current value.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string __n5feceb66ffc86f38d952786c(LineStackingStrategy A_0)
        {
            // Any value outside the four named members, such as an integer cast to the enum,
            // throws ArgumentException with Constants.ypw.
            switch (A_0)
            {
                case LineStackingStrategy.InlineLineHeight:
                    return Constants.addb;
                case LineStackingStrategy.BlockLineHeight:
                    return Constants.xye;
                case LineStackingStrategy.GridHeight:
                    return Constants.aecc;
                case LineStackingStrategy.MaxHeight:
                    return Constants.ypv;
                default:
                    throw new System.ArgumentException(Constants.ypw);
            }
        }

        /// <summary>
        /// Tranforms the token to the specified type.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(ComponentValue2 A_0, out LineStackingStrategy A_1)
        {
            switch (A_0.yla())
            {
                case TokenType.KeywordInlineLineHeight:
                    A_1 = LineStackingStrategy.InlineLineHeight; return true;
                case TokenType.KeywordBlockLineHeight:
                    A_1 = LineStackingStrategy.BlockLineHeight; return true;
                case TokenType.KeywordGridHeight:
                    A_1 = LineStackingStrategy.GridHeight; return true;
                case TokenType.KeywordMaxHeight:
                    A_1 = LineStackingStrategy.MaxHeight; return true;
                default:
                    // An unrecognized token reports false and leaves InlineLineHeight in A_1 only
                    // because an out parameter must be assigned, so A_1 means nothing when the
                    // result is false.
                    A_1 = LineStackingStrategy.InlineLineHeight; return false;
            }
        }

        /// <summary>
        /// Transforms the given string value to the specified type.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(string A_0, out LineStackingStrategy A_1)
        {
            var value = default(string);
            // Input is lowercased with the current culture before matching, so mixed-case text
            // reaches the same case; a null A_0 throws NullReferenceException.
            switch ((value = A_0.ToLower()))
            {
                case Constants.addb:
                    A_1 = LineStackingStrategy.InlineLineHeight; return true;
                case Constants.xye:
                    A_1 = LineStackingStrategy.BlockLineHeight; return true;
                case Constants.aecc:
                    A_1 = LineStackingStrategy.GridHeight; return true;
                case Constants.ypv:
                    A_1 = LineStackingStrategy.MaxHeight; return true;
                default:
                    // Unlike the token overload, unmatched text throws instead of returning false,
                    // so any call that returns yields true.
                    throw new System.ArgumentException(Constants.ypw);
            }
        }

    }
