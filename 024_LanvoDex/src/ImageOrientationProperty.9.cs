/*
 * Reads the image-orientation value into an OrientationValue built from a single term taken
 * through a CssValueCursor. CreateDefault wraps OrientationValue's default.
 */
#region Using
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
#endregion

/// <summary>
/// Converts tokens to properties.
/// </summary>
internal class ImageOrientationProperty : CssProperty<OrientationValue>
{
    #region Ctor
    internal ImageOrientationProperty(CssTerm token, IList<CssTerm> inheritedTokens) : base(PropertyType.ImageOrientation, token, inheritedTokens) { }
    internal ImageOrientationProperty(OrientationValue value) : base(PropertyType.ImageOrientation, value)
    { }
    private ImageOrientationProperty() { }
    #endregion

    internal override OrientationValue Parse(System.Collections.Generic.IList<CssTerm> terms)
    {
        var cursor = new CssValueCursor(GetToken(), terms);
        // Advance runs before Current, so the value comes from the term the cursor is on after one
        // step. The other parsers in this document read Current without advancing.
        cursor.Advance();
        return new OrientationValue(cursor.Current());
    }

    /// <summary>
    /// Overrides the base hook with a blank instance of this type via the private constructor.
    /// </summary>
    protected override CssProperty<OrientationValue> CreateInstance()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateDefault()
    {
        return new ImageOrientationProperty(OrientationValue.CreateDefault());
    }
}
