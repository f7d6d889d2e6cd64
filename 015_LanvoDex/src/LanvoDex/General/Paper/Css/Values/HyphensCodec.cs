using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

namespace LanvoDex.General.Paper.Css.Values
{
    /// <summary>
    /// Represents a parser for the hyphens style value.
    /// </summary>
    internal class HyphensCodec : ParserBase<Hyphens>
    {
        #region ParserBase<Hyphens> Members

        /// <summary>
        /// Convert the Hyphens to a corresponding string value.
        /// </summary>
        /// <param name="value">The hyphens to convert.</param>
        /// <returns>The string value of the specified hyphens.</returns>
        /// <exception cref="ArgumentException">
        ///         <para>value is not a valid Hyphens value</para>
        /// </exception>
        public override string Format(Hyphens value)
        {
            switch (value)
            {
                case Hyphens.None:
                    return CssConstants.None;
                case Hyphens.Manual:
                    return CssConstants.Manual;
                case Hyphens.Auto:
                    return CssConstants.Auto;
                default:
                    throw new ArgumentException(CssConstants.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS 'hyphens' value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <param name="result">
        /// When this method returns, contains a Hyphens value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para>value is not valid</para>
        /// </exception>
        public override bool TryParseText(string value, out Hyphens result)
        {
            switch (value.ToLower())
            {
                case CssConstants.None:
                    result = Hyphens.None;
                    return true;
                case CssConstants.Manual:
                    result = Hyphens.Manual;
                    return true;
                case CssConstants.Auto:
                    result = Hyphens.Auto;
                    return true;
                default:
                    throw new ArgumentException(CssConstants.InvalidValue);
            }
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS 'hyphens' value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="tokens">A reader to retrieve CSS tokens.</param>
        /// <param name="result">
        /// When this method returns, contains a Hyphens value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        public override bool TryParseToken(TokenReader tokens, out Hyphens result)
        {
            TokenType policy = tokens.CurrentToken();
            switch (policy)
            {
                case TokenType.KeywordNone:
                    result = Hyphens.None;
                    return true;
                case TokenType.KeywordManual:
                    result = Hyphens.Manual;
                    return true;
                case TokenType.KeywordAuto:
                    result = Hyphens.Auto;
                    return true;
                default:
                    result = Hyphens.None;
                    return false;
            }
        }
        #endregion
    }
}
