using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

namespace LanvoDex.General.Paper.Css.Values
{
    /// <summary>
    /// Represents a parser for the page-break value.
    /// </summary>
    internal class PagePolicyParser : ParserBase<PagePolicy>
    {
        #region ParserBase<PagePolicy> Members

        /// <summary>
        /// Convert the PagePolicy to a corresponding string value.
        /// </summary>
        /// <param name="value">The policy to convert.</param>
        /// <returns>The string value of the specified policy.</returns>
        /// <exception cref="ArgumentException">
        ///         <para>value is not a valid PagePolicy value</para>
        /// </exception>
        public override string Format(PagePolicy value)
        {
            switch (value)
            {
                case PagePolicy.Start:
                    return CssConstants.Start;
                case PagePolicy.First:
                    return CssConstants.First;
                case PagePolicy.Last:
                    return CssConstants.Last;
                default:
                    throw new ArgumentException(CssConstants.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS ‘page-break-*’ value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="tokens">A reader to retrieve CSS tokens.</param>
        /// <param name="result">
        /// When this method returns, contains a PagePolicy value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        public override bool TryParseToken(TokenReader tokens, out PagePolicy result)
        {
            TokenType policy = tokens.CurrentToken();
            switch (policy)
            {
                case TokenType.KeywordStart:
                    result = PagePolicy.Start;
                    return true;
                case TokenType.KeywordFirst:
                    result = PagePolicy.First;
                    return true;
                case TokenType.KeywordLast:
                    result = PagePolicy.Last;
                    return true;
                default:
                    result = PagePolicy.Start;
                    return false;
            }
        }

        /// <summary>
        /// Attempts to parse the specified value as a CSS ‘page-break-*’ value and returns a value
        /// indicating whether the conversion succeeded.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <param name="result">
        /// When this method returns, contains a PagePolicy value that is
        /// equivalent to the value contained in value, if the conversion succeeded.
        /// </param>
        /// <returns>
        /// <c>true</c>, if value was converted successfully; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para>value is not valid</para>
        /// </exception>
        public override bool TryParseText(string value, out PagePolicy result)
        {
            switch (value.ToLower())
            {
                case CssConstants.Start:
                    result = PagePolicy.Start;
                    return true;
                case CssConstants.First:
                   result = PagePolicy.First;
                   return true;
                case CssConstants.Last:
                    result = PagePolicy.Last;
                    return true;
                default:
                    throw new ArgumentException(CssConstants.InvalidValue);
            }
        }
        #endregion
    }
}
