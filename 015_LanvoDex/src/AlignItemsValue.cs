/*
 * Holds a parsed align-items value that is either the auto keyword or an AlignItems member
 * obtained through the registered converter, and turns it back into text through the same
 * converter.
 */
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

class AlignItemsValue : CssExpression
	{
        private readonly AlignItems alignItems;

        private readonly bool isAuto;

        internal AlignItemsValue(Token source)
            : base(source)
        {
            // Only a KeywordAuto token sets the flag. Every other token goes to the converter's
            // Parse, so alignItems keeps its default whenever isAuto is true.
            if (source.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            {
                isAuto = true;
            }
            else
            {
                alignItems = CssConverterRegistry.GetConverter<AlignItems>().Parse(source);
            }
        }

        /// <summary>
        /// Parameterless form behind CreateAuto, built on an empty token.
        /// </summary>
        internal AlignItemsValue()
            : base(Token.CreateEmpty())
        {
            isAuto = true;
        }

        public AlignItems AlignItems()
        {
            return alignItems;
        }

        public bool IsAuto()
        {
            return this.isAuto;
        }

        protected override string BuildText()
        {
            StringBuilder sb = new StringBuilder();
            if (this.IsAuto())
            {
                sb.Append("Auto");
            }
            else
            {
                sb.Append(CssConverterRegistry.GetConverter<AlignItems>().Format(this.AlignItems()));
            }

            return sb.ToString();
        }

        public static AlignItemsValue CreateAuto()
        {
            return new AlignItemsValue();
        }
	}
