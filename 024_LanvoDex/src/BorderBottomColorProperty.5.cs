/// <summary>
/// Represents the CSS border-bottom-color property as a color-valued property, built from parsed
/// tokens, from a System.Drawing.Color, or from CssColorData; each non-private constructor tags it
/// with PropertyType.BorderBottomColor.
/// </summary>
internal class BorderBottomColorProperty : CssPropertyBase<ColorValue>
    {
        internal BorderBottomColorProperty(TokenReader reader, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, reader, tokens)
        {
        }

        internal BorderBottomColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, new ColorValue(TokenReader.wlz(), color))
        {
        }

        internal BorderBottomColorProperty(CssColorData colorData) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, new ColorValue(TokenReader.wlz(), colorData))
        {
        }

        private BorderBottomColorProperty()
        {
        }

        /// <summary>
        /// Returns a blank instance through the private parameterless constructor, so the base type
        /// receives this exact subclass rather than a generic one.
        /// </summary>
        protected override CssPropertyBase<ColorValue> CreateInstance()
        {
            return new BorderBottomColorProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static BorderBottomColorProperty CreateDefault()
        {
            // The default value wraps a default-constructed CssColorData.
            return new BorderBottomColorProperty(new CssColorData());
        }
    }
