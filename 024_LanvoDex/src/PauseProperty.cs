/*
 * Expands the pause shorthand into a before pause and an after pause, each built from one value
 * token wrapped in its own array. One token sets both, and two tokens set before and then after.
 * Zero tokens or more than two raise CssParseException. InitialValues lists the two parts' initial
 * values in the same before-after order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class PauseProperty : CssPropertyBase
{
    internal PauseProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.Pause, token, values)
    {
    }

    private PauseProperty() : base()
    {
    }

    protected override AnimationValueList ExpandValues(IList<CssToken> values, AnimationValueList items)
    {
        // Tokens are counted directly rather than grouped into terms, so each side receives
        // exactly one token.
        if (values.Count == 1)
        {
            items.Add(new PauseBefore(GetToken(), new CssToken[] { values[0] }));
            items.Add(new PauseAfter(GetToken(), new CssToken[] { values[0] }));
        }
        else if (values.Count == 2)
        {
            items.Add(new PauseBefore(GetToken(), new CssToken[] { values[0] }));
            items.Add(new PauseAfter(GetToken(), new CssToken[] { values[1] }));
        }
        else
        {
            throw new CssParseException(GetToken());
        }
        return items;
    }

    protected override AnimationValueList InitialValues()
    {
        AnimationValueList items = new AnimationValueList();
        items.Add(PauseBefore.InitialValue());
        items.Add(PauseAfter.InitialValue());
        return items;
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new PauseProperty();
    }
}
