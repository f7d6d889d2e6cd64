/*
 * Typed transition-duration property whose value is a single time value built from the first term.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionDurations : TypedStyleProperty<CssTimeValue>
{
    internal TransitionDurations(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.TransitionDuration, property, termList)
    {
    }

    private TransitionDurations()
    {
    }

    internal TransitionDurations(CssTimeValue value)
        : base(PropertyType.TransitionDuration, value)
    {
    }

    /// <summary>
    /// Only terms[0] is read, and any later terms are ignored.
    /// </summary>
    override internal CssTimeValue TypedValue(IList<TokenReader> terms)
    {
        return new CssTimeValue(terms[0]);
    }

    protected override TypedStyleProperty<CssTimeValue> CreateInstance()
    {
        return new TransitionDurations();
    }

    public static TransitionDurations Default
    {
        // Returns a new property on every call, wrapping CssTimeValue.Instance().
        get { return new TransitionDurations(CssTimeValue.Instance()); }
    }
}
