using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represent the origin of the background's image.
/// </summary>
/// <remarks>
/// http://www.w3.org/TR/css3-background/#background-origin
/// </remarks>
internal class BackgroundOriginProperty : CssStructValue<Box>
{
    /// <summary>
    /// Initializes a new instance of the BackgroundOriginProperty class.
    /// </summary>
    /// <param name="token">The property token.</param>
    /// <param name="tokens">The value tokens.</param>
    internal BackgroundOriginProperty(Token token, IList<Token> tokens)
        : base(PropertyType.BackgroundOrigin, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the BackgroundOriginProperty class.
    /// </summary>
    /// <param name="value">The box the background starts from.</param>
    internal BackgroundOriginProperty(Box value)
        : base(PropertyType.BackgroundOrigin, value)
    {
    }

    private BackgroundOriginProperty()
    {
    }

    protected override CssPropertyValue<StructValue<Box>> CreateInstance()
    {
        return new BackgroundOriginProperty();
    }

    public static BackgroundOriginProperty CreateDefault
    {
        get
        {
            return new BackgroundOriginProperty(Box.PaddingBox);
        }
    }
}
