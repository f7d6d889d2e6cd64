/*
 * Holds the CSS TextJustify property as a struct value, built from the property's tokens or from a
 * TextJustify value; CreateInstance gives the base class an empty instance through the private
 * constructor.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextJustifyProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextJustify> {
    internal TextJustifyProperty(Token token, System.Collections.Generic.IList<Token> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, token, tokens) {
    }

    internal TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, value) {
    }

    private TextJustifyProperty() {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextJustify>> CreateInstance() {
        return new TextJustifyProperty();
    }

    /// <summary>
    /// Each read returns a new instance set to TextJustify.Auto.
    /// </summary>
    public static TextJustifyProperty CreateDefault {
        get {
            return new TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify.Auto);
        }
    }
}
