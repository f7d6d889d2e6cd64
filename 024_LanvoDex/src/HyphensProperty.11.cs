using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

///<summary>
///	Sets or retrieves whether the words should be hyphenated if text wraps.</summary>
internal class HyphensProperty : CssPropertyBase<Hyphens> {
    ///<param name="terms">Token list</param>
    internal HyphensProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Hyphens, term, terms) {
    }

    internal HyphensProperty(Hyphens value)
        : base(PropertyType.Hyphens, value) {
    }

    private HyphensProperty() {
    }

    protected override PropertyBase<CssPropertyValue<Hyphens>> CreateInstance() {
        return new HyphensProperty();
    }

    [SpecialName]
    public static HyphensProperty CreateManual() {
        return new HyphensProperty(Hyphens.Manual);
    }
}
