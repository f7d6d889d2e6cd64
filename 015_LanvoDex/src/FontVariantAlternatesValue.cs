/*
 * Holds a font-variant-alternates keyword and, for the six functional forms, the feature name
 * given with it. The keyword comes from the registered converter, and the name is read from a
 * second tokenization of the source text. BuildText writes it back as the keyword followed by the
 * name in parentheses, using the same six-way test as the constructor, so both lists must name the
 * same members.
 */
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

class FontVariantAlternatesValue : CssExpression
	{
        private FontVariantAlternates alternates;

        private string featureName;

        /// <summary>
        /// Parameterless form behind CreateDefault: Normal with no feature name, so featureName
        /// stays null.
        /// </summary>
        internal FontVariantAlternatesValue()
            : base(Token.CreateEmpty())
        {
            this.alternates = FontVariantAlternates.Normal;
        }

        internal FontVariantAlternatesValue(Token source)
            : base(source)
        {
            alternates = CssConverterRegistry.GetConverter<FontVariantAlternates>().Parse(source);

            if (FontVariantAlternates.Stylistic == alternates
                || FontVariantAlternates.Styleset == alternates
                || FontVariantAlternates.CharacterVariant == alternates
                || FontVariantAlternates.Swash == alternates
                || FontVariantAlternates.Ornaments == alternates
                || FontVariantAlternates.Annotation == alternates)
            {
                // The stream is built from the source text with Ident as the accepted kind and is
                // advanced twice before the feature name is read from it.
                TokenStream reader = CssValues.CreateAnyOf(source.Value, new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.Ident });
                reader.MoveNext();
                reader.MoveNext();
                featureName = reader.__n4e07408562bedb8b60ce05c1().Value();
            }
        }

        protected override string BuildText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CssConverterRegistry.GetConverter<FontVariantAlternates>().Format(Alternates()));
            if (FontVariantAlternates.Stylistic == alternates
                || FontVariantAlternates.Styleset == alternates
                || FontVariantAlternates.CharacterVariant == alternates
                || FontVariantAlternates.Swash == alternates
                || FontVariantAlternates.Ornaments == alternates
                || FontVariantAlternates.Annotation == alternates)
            {
                // For example, Swash with featureName fancy gives the converter's text for Swash
                // followed by (fancy).
                sb.AppendFormat("({0})", featureName);
            }

            return sb.ToString();
        }

        internal static FontVariantAlternatesValue CreateDefault()
        {
            return new FontVariantAlternatesValue();
        }

        public FontVariantAlternates Alternates()
        {
            return alternates;
        }

        public string FeatureName()
        {
            return featureName;
        }
	}
