/*
 * Holds the CSS perspective property, parsing its tokens into a term sequence wrapped as a
 * CssValue. CreateDefault builds it from CssValue.ivc(), and CreateEmpty returns a value-less
 * instance.
 */
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : PropertyBase<CssValue>
{
    internal PerspectiveProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
        : base(PropertyType.Perspective, A_0, A_1)
    {
    }

    internal PerspectiveProperty(CssValue A_0)
        : base(PropertyType.Perspective, A_0)
    {
    }

    private PerspectiveProperty()
    {
    }

    internal override CssValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        // The term sequence is built from itj() and the given tokens, and its acbf() result
        // becomes the property's value.
        CssTermSequence termSequence = new CssTermSequence(itj(), A_0);
        return new CssValue(termSequence.acbf());
    }
    protected override PropertyBase<CssValue> CreateEmpty()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty CreateDefault()
    {
        return new PerspectiveProperty(CssValue.ivc());
    }
}
