/*
 * Models the transition-delay declaration as a single TimeValue. It is built either from parsed
 * CSS terms or directly from a value. Default supplies the initial auto value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransitionDelaySingleProperty : CssPropertyGeneric<TimeValue>
{
    #region Overrides of CssPropertyGeneric<TimeValue>

    internal TransitionDelaySingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.TransitionDelay, term, listTerms)
    {
    }

    private TransitionDelaySingleProperty()
    {
    }

    internal TransitionDelaySingleProperty(TimeValue term)
        : base(PropertyType.TransitionDelay, term)
    {
    }

    /// <summary>
    /// Only the first term becomes the TimeValue, and later terms are ignored. An empty list fails
    /// on the index before a value is built.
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
        return new TransitionDelaySingleProperty();
    }

    public static TransitionDelaySingleProperty Default
    {
        // A new object is made on each read, so callers never share one default.
        get { return new TransitionDelaySingleProperty(TimeValue.InitialAutoValue); }
    }
    #endregion
}
