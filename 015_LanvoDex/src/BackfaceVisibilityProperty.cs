/*
 * Holds backface-visibility as a CssStructValue over the BackfaceVisibility enum, built either
 * from parsed tokens or directly from a value, while the private empty constructor serves
 * CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackfaceVisibilityProperty : CssStructValue<BackfaceVisibility>
{
    internal BackfaceVisibilityProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.BackfaceVisibility, reader, tokens)
    {
    }

    BackfaceVisibilityProperty()
    {
    }

    internal BackfaceVisibilityProperty(BackfaceVisibility value)
        : base (PropertyType.BackfaceVisibility, value)
    {
    }

    protected override CssPropertyValue<StructValue<BackfaceVisibility>> CreateInstance()
    {
        return new BackfaceVisibilityProperty();
    }

    public static BackfaceVisibilityProperty DefaultBackfaceVisibility
    {
        // Each read builds a new instance set to Visible rather than handing out a shared one.
        get
        {
            return new BackfaceVisibilityProperty(BackfaceVisibility.Visible);
        }
    }
}
