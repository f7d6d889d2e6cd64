/*
 * Parses the image-orientation property into an AngleValue taken from the resolver's current term.
 * Default is the AngleValue auto constant.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ImageOrientationSingleProperty : CssPropertyGeneric<AngleValue>
{
    #region Overrides of CssPropertyGeneric<AngleValue>

    internal ImageOrientationSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.ImageOrientation, term, listTerms)
    {
    }

    private ImageOrientationSingleProperty()
    {
    }

    internal ImageOrientationSingleProperty(AngleValue value)
        : base(PropertyType.ImageOrientation, value)
    {
    }

    internal override AngleValue Parse(IList<CssTerm> listTerms)
    {
        GeneralResolver generalResolver = new GeneralResolver(Term, listTerms);
        // The resolver's CheckFromBeginSkipWrapUnitValueExists check runs before the term is read.
        // An AngleValue is built only from a term that passes it.
        generalResolver.CheckFromBeginSkipWrapUnitValueExists();
        return new AngleValue(generalResolver.CurrentTerm);
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class, using the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<AngleValue> CreateInstance()
    {
        return new ImageOrientationSingleProperty();
    }

    public static ImageOrientationSingleProperty Default
    {
        // A fresh object is returned on each read.
        get { return new ImageOrientationSingleProperty(AngleValue.AutoConstant); }
    }

    
    #endregion
}
