/*
 * Models the animation-duration declaration as a single TimeValue. It is built either from parsed
 * CSS terms or directly from a ready value. Default supplies the initial auto value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDurationDeclaration : CssPropertyGeneric<TimeValue>
{
    #region Overrides of CssPropertyGeneric<TimeValue>

    internal AnimationDurationDeclaration(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.AnimationDuration, term, listTerms)
    {
    }

    private AnimationDurationDeclaration()
    {
    }

    internal AnimationDurationDeclaration(TimeValue term)
        : base(PropertyType.AnimationDuration, term)
    {
    }

    /// <summary>
    /// Only the first term becomes the TimeValue, and any later terms are ignored. An empty list
    /// fails on the index before a value is built.
    /// </summary>
    internal override TimeValue Parse(IList<CssTerm> listTerms)
    {
        return new TimeValue(listTerms[0]);
    }

    /// <summary>
    /// Gives the base class a new, empty instance of this exact type through the private
    /// constructor.
    /// </summary>
    protected override CssPropertyGeneric<TimeValue> CreateInstance()
    {
        return new AnimationDurationDeclaration();
    }

    public static AnimationDurationDeclaration Default
    {
        // A new object is made on each read, so callers never share one default.
        get { return new AnimationDurationDeclaration(TimeValue.InitialAutoValue); }
    }
    #endregion
}
