/*
 * Declares the CSS size property as a page-size declaration. CreateValue hands the whole token
 * list to PageSizeDeclaration, and the default is the automatic size from CreateAuto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class SizeProperty : PropertyBase<PageSizeDeclaration> {
    internal SizeProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Size, token, values) {
    }

    internal SizeProperty(PageSizeDeclaration value) : base(PropertyType.Size, value) {
    }

    private SizeProperty() {
    }

    internal override PageSizeDeclaration CreateValue(IList<CssToken> values) {
        return new PageSizeDeclaration(values);
    }

    protected override PropertyBase<PageSizeDeclaration> CreateEmpty() {
        return new SizeProperty();
    }

    public static SizeProperty CreateDefault() {
        return new SizeProperty(PageSizeDeclaration.CreateAuto());
    }
}
