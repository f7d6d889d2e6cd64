/*
 * Declares the transform property as a PropertyBase over TransformValue, tagged
 * PropertyType.Transform. CreateValue turns token lists into a TransformValue, and CreateTransform
 * wraps the value from TransformValue.pcv().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformProperty : PropertyBase<TransformValue>
{
    internal TransformProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Transform, token, tokens)
    {
    }

    internal TransformProperty(TransformValue value) : base(PropertyType.Transform, value)
    {
    }

    private TransformProperty()
    {
    }

    internal override TransformValue CreateValue(IList<CssToken> tokens)
    {
        return new TransformValue(tokens);
    }

    /// <summary>
    /// Builds the instance through the private parameterless constructor, which passes nothing to
    /// the base.
    /// </summary>
    protected override PropertyBase<TransformValue> CreateEmpty()
    {
        return new TransformProperty();
    }

    public static TransformProperty CreateTransform()
    {
        return new TransformProperty(TransformValue.pcv());
    }
}
