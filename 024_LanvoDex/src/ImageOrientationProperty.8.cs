/*
 * Holds image-orientation built from a single term. ParseValue calls the resolver's EnsureSingle
 * before passing the resolver's current term, unchanged, to ImageOrientationValue. Default uses
 * ImageOrientationValue.Default, and CreateEmpty gives the base a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ImageOrientationProperty : CssProperty<ImageOrientationValue>
{
    internal ImageOrientationProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.ImageOrientation, nameTerm, terms)
    {
    }

    internal ImageOrientationProperty(ImageOrientationValue value) : base(PropertyType.ImageOrientation, value)
    {
    }

    private ImageOrientationProperty()
    {
    }

    internal override ImageOrientationValue ParseValue(IList<CssTerm> terms)
    {
        CssValueResolver resolver = new CssValueResolver(GetNameTerm(), terms);
        resolver.EnsureSingle();
        return new ImageOrientationValue(resolver.Current());
    }

    protected override CssProperty<ImageOrientationValue> CreateEmpty()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty Default()
    {
        return new ImageOrientationProperty(ImageOrientationValue.Default());
    }
}
