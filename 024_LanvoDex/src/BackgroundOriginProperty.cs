/*
 * Models the BackgroundOrigin property, handing the PropertyType tag and either parsed tokens or a
 * single Box to PropertyList<Box>.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class BackgroundOriginProperty : PropertyList<Box>
{
    internal BackgroundOriginProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.BackgroundOrigin, token, tokens)
    {

    }

    internal BackgroundOriginProperty(Box box)
        : base(PropertyType.BackgroundOrigin, box)
    {

    }

    private BackgroundOriginProperty()
    {

    }

    /// <summary>
    /// The default comes from the parameterless constructor, which passes no PropertyType tag to
    /// the base.
    /// </summary>
    protected override IPropertyValue<PropertyValue<Box>> CreateDefault()
    {
        return (new BackgroundOriginProperty());
    }

    /// <summary>
    /// Each read builds a new instance.
    /// </summary>
    public static BackgroundOriginProperty PaddingBoxOrigin
    {
        get
        {
            return new BackgroundOriginProperty(Box.PaddingBox);
        }
    }
}
