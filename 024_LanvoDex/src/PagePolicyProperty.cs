/*
 * Binds the page-policy property to the PagePolicy keyword set and inherits token parsing from
 * KeywordProperty. This class adds only the constructors, a blank instance and the Start default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PagePolicyProperty : KeywordProperty<PagePolicy> {

    internal PagePolicyProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.PagePolicy, name, tokens) {
    }

    internal PagePolicyProperty(PagePolicy value) : base(PropertyType.PagePolicy, value) {
    }

    private PagePolicyProperty() {
    }

    protected override TypedProperty<KeywordValue<PagePolicy>> CreateEmpty() {
        return new PagePolicyProperty();
    }

    /// <summary>
    /// The hiding new static factory returns this concrete type, initialised to Start.
    /// </summary>
    public new static PagePolicyProperty CreateInitial() {
        return new PagePolicyProperty(PagePolicy.Start);
    }
}
