/*
 * Holds the image orientation as a CssRotationValue, parsed from tokens or given directly, with
 * CreateDefault built from CssRotationValue.FromDegree and CreateEmpty supplying a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty: PropertyBase<CssRotationValue>
{
    #region Constructor

    internal ImageOrientationProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.ImageOrientation, owner, tokens)
    {
    }

    internal ImageOrientationProperty(CssRotationValue orientation)
        : base(PropertyType.ImageOrientation, orientation)
    {
    }

    private ImageOrientationProperty()
    {
    }

    #endregion

    #region Override Methods

    internal override CssRotationValue Parse(IList<CssToken> tokens)
    {
        var parser = new ValueReader(GetOwner(), tokens);
        // The reader is validated before its first value is used, so anything Validate rejects
        // stops parsing before a rotation is built.
        parser.Validate();
        return new CssRotationValue(parser.FirstValue);
    }

    protected override PropertyBase<CssRotationValue> CreateEmpty()
    {
        return new ImageOrientationProperty();
    }

    #endregion

    public static ImageOrientationProperty CreateDefault
    {
        get
        {
            return new ImageOrientationProperty(CssRotationValue.FromDegree);
        }
    }   
}
