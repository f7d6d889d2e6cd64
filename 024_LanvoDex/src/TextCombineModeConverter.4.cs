/*
 * Converts TextCombineMode values to text, from text and from keyword tokens through three
 * overloads of one method. The first two share the four Constants values yss, yst, ysu and tbv, so
 * a member added to one switch needs the matching case in the other. The token overload maps
 * keyword TokenType values instead.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


    internal class TextCombineModeConverter : ValueParser2<TextCombineMode>
    {
        /// <summary>
        /// Returns a string that represents the current value.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string __n5feceb66ffc86f38d952786c(TextCombineMode A_0)
        {
            // Values outside the four members, such as an integer cast to the enum, throw
            // ArgumentException carrying Constants.ysv.
            switch (A_0)
            {
                case TextCombineMode.NoCompress:
                    return Constants.yss;
                case TextCombineMode.Compress:
                    return Constants.yst;
                case TextCombineMode.UseGlyphs:
                    return Constants.ysu;
                case TextCombineMode.Auto:
                    return Constants.tbv;
                default:
                    throw new System.ArgumentException(Constants.ysv);
            }
        }

        /// <summary>
        /// Transforms the given string into the appropriate type.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(string A_0, out TextCombineMode A_1)
        {
            var value = default(string);
            // Lowercases with the current culture first, so mixed-case input matches; a null A_0
            // throws NullReferenceException before any case is tried.
            switch ((value = A_0.ToLower()))
            {
                case Constants.yss:
                    A_1 = TextCombineMode.NoCompress;
                    return true;
                case Constants.yst:
                    A_1 = TextCombineMode.Compress;
                    return true;
                case Constants.ysu:
                    A_1 = TextCombineMode.UseGlyphs;
                    return true;
                case Constants.tbv:
                    A_1 = TextCombineMode.Auto;
                    return true;
                default:
                    // Unmatched text throws rather than returning false, so any call that
                    // completes yields true.
                    throw new System.ArgumentException(Constants.ysv);
            }
        }

        /// <summary>
        /// Tranforms the token to the specified type.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(ComponentValue2 A_0, out TextCombineMode A_1)
        {
            switch (A_0.yla())
            {
                case TokenType.KeywordNoCompress:
                    A_1 = TextCombineMode.NoCompress;
                    return true;
                case TokenType.KeywordCompress:
                    A_1 = TextCombineMode.Compress;
                    return true;
                case TokenType.KeywordUseGlyphs:
                    A_1 = TextCombineMode.UseGlyphs;
                    return true;
                case TokenType.KeywordAuto:
                    A_1 = TextCombineMode.Auto;
                    return true;
                default:
                    // Auto is only a filler for the required out parameter, and it is also the
                    // real result for KeywordAuto, so only the false return tells the two apart.
                    A_1 = TextCombineMode.Auto;
                    return false;
            }
        }
    }
