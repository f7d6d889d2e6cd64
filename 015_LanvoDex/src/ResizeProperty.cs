/*
 * Holds the resize value as a Resize struct, with parsing left to the CssStructValue base; the
 * initial value is Resize.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ResizeProperty : CssStructValue<Resize>
{
    internal ResizeProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.Resize, declaration, tokens)
    {
    }

    internal ResizeProperty(Resize sample)
        : base(PropertyType.Resize, sample)
    { }

    private ResizeProperty()
    {
    }

    protected override CssPropertyValue<StructValue<Resize>> CreateInstance()
    {
        return new ResizeProperty();
    }

    public static ResizeProperty CreateInitial()
    {
        return new ResizeProperty(Resize.None);
    }
}
