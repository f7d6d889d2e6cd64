using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

///<summary>Sets or retrieves the alignment of the ruby text in a ruby element.</summary>
internal class RubyAlignProperty : CssPropertyBase<RubyAlign> {
    ///<param name="terms">Token list</param>
    internal RubyAlignProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.RubyAlign, term, terms) {
    }

    internal RubyAlignProperty(RubyAlign value)
        : base(PropertyType.RubyAlign, value) {
    }

    private RubyAlignProperty() {
    }

    protected override PropertyBase<CssPropertyValue<RubyAlign>> CreateInstance() {
        return new RubyAlignProperty();
    }

    [SpecialName]
    public static RubyAlignProperty CreateAuto() {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
