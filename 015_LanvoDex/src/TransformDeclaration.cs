/*
 * Binds the Transform property type to TransformProperty values on top of PropertyBase. The
 * overrides supply a value built from tokens and a blank instance of this class, and CreateDefault
 * wraps TransformProperty's default value in a new declaration.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformDeclaration : PropertyBase<TransformProperty>
{
    internal TransformDeclaration(CssToken token, System.Collections.Generic.IList<CssToken> tokens)
        : base(PropertyType.Transform, token, tokens)
    {
    }

    internal TransformDeclaration(TransformProperty value)
        : base(PropertyType.Transform, value)
    {
    }

    private TransformDeclaration()
    {
    }

    internal override TransformProperty Create(System.Collections.Generic.IList<CssToken> tokens)
    {
        return new TransformProperty(tokens);
    }

    /// <summary>
    /// Uses the parameterless constructor, so no property type, token or value is passed to the
    /// base.
    /// </summary>
    protected override PropertyBase<TransformProperty> CreateEmpty()
    {
        return new TransformDeclaration();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TransformDeclaration CreateDefault()
    {
        return new TransformDeclaration(TransformProperty.CreateDefault());
    }
}
