using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Css.Values
{
    /// <summary>
    /// Represents a parser for the drop-initial-after-adjust value.
    /// </summary>
    internal class DropInitialAfterAdjustCodec : ParserBase<DropInitialAfterAdjust>
    {
        private static Dictionary<string, int> s_Dictionary;

        #region ParserBase<DropInitialAfterAdjust> Members

        /// <summary>
        /// Convert the DropInitialAfterAdjust to a corresponding string value.
        /// </summary>
        /// <param name="value">The DropInitialAfterAdjust value to convert.</param>
        /// <returns>The string value of the specified DropInitialAfterAdjust.</returns>
        /// <exception cref="ArgumentException">
        ///         <para>value is not a valid DropInitialAfterAdjust value</para>
        /// </exception>
        public override string Format(DropInitialAfterAdjust value)
        {
            switch (value)
            {
                case DropInitialAfterAdjust.Central:
                    return CssConstants.Central;
                case DropInitialAfterAdjust.Middle:
                    return CssConstants.Middle;
                case DropInitialAfterAdjust.AfterEdge:
                    return CssConstants.AfterEdge;
                case DropInitialAfterAdjust.TextAfterEdge:
                    return CssConstants.TextAfterEdge;
                case DropInitialAfterAdjust.Ideographic:
                    return CssConstants.Ideographic;
                case DropInitialAfterAdjust.Alphabetic:
                    return CssConstants.Alphabetic;
                case DropInitialAfterAdjust.Hanging:
                    return CssConstants.Hanging;
                case DropInitialAfterAdjust.Mathematical:
                    return CssConstants.Mathematical;
                default:
                    throw new ArgumentException(CssConstants.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS 'drop-initial-after-adjust' value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <param name="result">
        /// When this method returns, contains a DropInitialAfterAdjust value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para>value is not valid</para>
        /// </exception>
        public override bool TryParseText(string value, out DropInitialAfterAdjust result)
        {
            if (s_Dictionary == null)
            {
                s_Dictionary = new Dictionary<string, int>(8)
                {
                    { CssConstants.Central, 0 },
                    { CssConstants.Middle, 1 },
                    { CssConstants.AfterEdge, 2 },
                    { CssConstants.TextAfterEdge, 3 },
                    { CssConstants.Ideographic, 4 },
                    { CssConstants.Alphabetic, 5 },
                    { CssConstants.Hanging, 6 },
                    { CssConstants.Mathematical, 7 },
                };
            }
            int index;
            if (s_Dictionary.TryGetValue(value.ToLower(), out index))
            {
                switch (index)
                {
                    case 0:
                        result = DropInitialAfterAdjust.Central;
                        return true;
                    case 1:
                        result = DropInitialAfterAdjust.Middle;
                        return true;
                    case 2:
                        result = DropInitialAfterAdjust.AfterEdge;
                        return true;
                    case 3:
                        result = DropInitialAfterAdjust.TextAfterEdge;
                        return true;
                    case 4:
                        result = DropInitialAfterAdjust.Ideographic;
                        return true;
                    case 5:
                        result = DropInitialAfterAdjust.Alphabetic;
                        return true;
                    case 6:
                        result = DropInitialAfterAdjust.Hanging;
                        return true;
                    case 7:
                        result = DropInitialAfterAdjust.Mathematical;
                        return true;
                }
            }
            throw new ArgumentException(CssConstants.InvalidValue);
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS 'drop-initial-after-adjust' value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="tokens">A reader to retrieve CSS tokens.</param>
        /// <param name="result">
        /// When this method returns, contains a DropInitialAfterAdjust value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        public override bool TryParseToken(TokenReader tokens, out DropInitialAfterAdjust result)
        {
            TokenType adjust = tokens.CurrentToken();
            switch (adjust)
            {
                case TokenType.KeywordCentral:
                    result = DropInitialAfterAdjust.Central;
                    return true;
                case TokenType.KeywordMiddle:
                    result = DropInitialAfterAdjust.Middle;
                    return true;
                case TokenType.KeywordAfterEdge:
                    result = DropInitialAfterAdjust.AfterEdge;
                    return true;
                case TokenType.KeywordTextAfterEdge:
                    result = DropInitialAfterAdjust.TextAfterEdge;
                    return true;
                case TokenType.KeywordIdeographic:
                    result = DropInitialAfterAdjust.Ideographic;
                    return true;
                case TokenType.KeywordAlphabetic:
                    result =  DropInitialAfterAdjust.Alphabetic;
                    return true;
                case TokenType.KeywordHanging:
                    result =  DropInitialAfterAdjust.Hanging;
                    return true;
                case TokenType.KeywordMathematical:
                    result =  DropInitialAfterAdjust.Mathematical;
                    return true;
                default:
                    result = DropInitialAfterAdjust.Central;
                    return false;
            }
        }
        #endregion
    }
}
