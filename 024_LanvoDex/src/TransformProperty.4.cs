/*
 * Binds the transform property type to TransformValue on top of CssPropertyBase. A property can be
 * built from a name and terms or from a ready value. It also supplies the base with TransformValue
 * creation from terms and, through the private constructor, a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformProperty : CssPropertyBase<TransformValue>
{
    internal TransformProperty(CssTerm name, IList<CssTerm> terms)
        : base(PropertyType.Transform, name, terms)
    {
    }

    internal TransformProperty(TransformValue value)
        : base(PropertyType.Transform, value)
    {
    }

    private TransformProperty()
    {
    }

    internal override TransformValue CreateValue(IList<CssTerm> terms)
    {
        return new TransformValue(terms);
    }

    protected override CssPropertyBase<TransformValue> CreateInstance()
    {
        return new TransformProperty();
    }

    /// <summary>
    /// Each access makes a new property wrapping TransformValue.Default.
    /// </summary>
    public static TransformProperty CreateDefault
    {
        get { return new TransformProperty(TransformValue.Default); }
    }
}
