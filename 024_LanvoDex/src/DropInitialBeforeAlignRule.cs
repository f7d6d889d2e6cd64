/*
 * Models the DropInitialBeforeAlign CSS property, whose value is a CssValue2 built either from
 * parsed terms or given directly; CreateEmpty and Create supply instances without terms.
 */
using System.Collections.Generic;

internal class DropInitialBeforeAlignRule : PropertyBase<CssValue2>
{
    internal DropInitialBeforeAlignRule(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign, term, terms) { }

    internal DropInitialBeforeAlignRule(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign, value) { }
    /// <summary>
    /// Used only by CreateEmpty, so outside code can't make an instance with no property type or
    /// value.
    /// </summary>
    private DropInitialBeforeAlignRule() : base() { }

    ///<inheritdoc/>
    internal override CssValue2 BuildValue(System.Collections.Generic.IList<CssTerm> terms)
    {
        ComponentValueReader reader = new ComponentValueReader(izz(), terms);
        // adeg is called on the reader before adee, whose result becomes the stored value.
        reader.adeg();
        return new CssValue2(reader.adee());
    }

    ///<inheritdoc/>
    protected override PropertyBase<CssValue2> CreateEmpty()
    {
        return new DropInitialBeforeAlignRule();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialBeforeAlignRule Create()
    {
        // Wraps the value returned by CssValue2.jby().
        return new DropInitialBeforeAlignRule(CssValue2.jby());
    }
}
