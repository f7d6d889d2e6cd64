/*
 * Models the background-clip property as a keyword property over Box values. It is built either
 * from parsed name and value tokens or directly from a Box, and its default is Box.BorderBox.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundClipProperty : KeywordProperty<Box>
{
    #region Constructors

    internal BackgroundClipProperty(TokenReader nameToken, IList<TokenReader> valueTokens)
        : base(PropertyType.BackgroundClip, nameToken, valueTokens)
    {
    }

    internal BackgroundClipProperty(Box box)
        : base(PropertyType.BackgroundClip, box)
    {
    }

    private BackgroundClipProperty()
    {
    }

    #endregion

    #region Overriden methods

    /// <summary>
    /// Returns a blank instance through the private parameterless constructor, so the base type
    /// gets an empty object of this exact subclass.
    /// </summary>
    protected override TypedProperty<KeywordValue<Box>> CreateEmpty()
    {
        return new BackgroundClipProperty();
    }

    #endregion

    #region Instance methods

    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundClipProperty CreateDefault()
    {
        return new BackgroundClipProperty(Box.BorderBox);
    }

    #endregion
}
