/*
 * Declares the text-decoration-line property as a list property over TextDecoration values, built
 * either from CSS tokens or from a single TextDecoration. CreateEmpty gives a blank instance
 * through the private constructor, and CreateNone holds TextDecoration.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationLineProperty : ListPropertyBase<LanvoDex.General.Paper.Css.Model.TextDecoration> {
    internal TextDecorationLineProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, token, tokens) {
    }

    internal TextDecorationLineProperty(LanvoDex.General.Paper.Css.Model.TextDecoration value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, value) {
    }

    private TextDecorationLineProperty() {
    }

    /// <summary>
    /// The return type is the base's TypedValue form, not the list class itself.
    /// </summary>
    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.TextDecoration>> CreateEmpty() {
        return new TextDecorationLineProperty();
    }


    [System.Runtime.CompilerServices.SpecialName]
    public static TextDecorationLineProperty CreateNone() {
        return new TextDecorationLineProperty(LanvoDex.General.Paper.Css.Model.TextDecoration.None);
    }
}
