/*
 * Holds a text value that is a quoted string, the keyword normal or the keyword none, set either
 * from a token or through the three factories. Each constructor path and factory sets only one of
 * these states. BuildText tests isNone, then isNormal, and otherwise falls back to the text.
 */
using System;
using System.Linq;
using System.Text;

class TextValue : CssExpression
	{
		private bool isNone;

		private string text;

		private bool isNormal;

		private TextValue()
			: base(Token.CreateEmpty())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextValue"/> class with the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		internal TextValue(Token source)
			: base(source)
		{
			LanvoDex.General.Paper.Css.Parser.TokenType s = source.Kind;
            if (s == LanvoDex.General.Paper.Css.Parser.TokenType.String)
            {
                // Trim removes every leading and trailing quote of either kind, so 'abc' and "abc"
                // both give abc, while a quote inside the text stays.
                text = source.Value.Trim('\'', '"');
            }
            else if ((s == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal))
            {
                isNormal = true;
            }
            else if ((s == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone))
            {
                isNone = true;
            }
            else
            {
                // Any other token kind, such as an identifier, is rejected with the token itself.
                throw new UnexpectedTokenException(source);
            }
        }

        protected override string BuildText()
        {
            StringBuilder sb = new StringBuilder();
            if (isNone)
            {
                sb.Append("none");
            }
            else if (isNormal)
            {
                sb.Append("Normal");
            }
            else
            {
                sb.AppendFormat("{0}", text);
            }

            return sb.ToString();
        }

        internal static TextValue CreateNone()
        {
            TextValue fFSet = new TextValue();
            fFSet.isNone = true;
            return fFSet;
        }

        internal static TextValue CreateNormal()
        {
            TextValue fFSet = new TextValue();
            fFSet.isNormal = true;
            return fFSet;
        }

        /// <summary>
        /// Unlike the bare private constructor, this sets text to a non-null empty string, so Text
        /// does not return null here and BuildText appends it unchanged.
        /// </summary>
        internal static TextValue CreateEmpty()
        {
            TextValue fFSet = new TextValue();
            fFSet.isNone = false;
            fFSet.text = "";
            return fFSet;
        }

        public bool IsNone()
        {
            return isNone;
        }

        /// <summary>
        /// Null for the keyword states, since only the String branch and CreateEmpty set text.
        /// </summary>
        public string Text()
        {
            return text;
        }

        public bool IsNormal()
        {
            return isNormal;
        }

	}
