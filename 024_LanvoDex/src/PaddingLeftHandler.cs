/*
 * Defines the padding-left property, built either from parsed terms or from a ready CssValue, and
 * supplies a default of zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class PaddingLeftHandler : PropertyBase<CssValue>
{
    #region .ctor

    internal PaddingLeftHandler(ComponentValue2 token, IList<ComponentValue2> terms) : base(PropertyType.PaddingLeft, token, terms) { }
    internal PaddingLeftHandler(CssValue value) : base(PropertyType.PaddingLeft, value) { }
    private PaddingLeftHandler() { }

    #endregion

    #region Override Additional

    protected override PropertyBase<CssValue> CreateEmpty()
    {
        return new PaddingLeftHandler();
    }

    public static PaddingLeftHandler CreateDefault()
    {
        // The default is a length of 0 with the Number unit and an empty source token.
        return new PaddingLeftHandler(new CssValue(ComponentValue2.GetEmpty(), new CssLength(0f, CssUnitType.Number)));
    }
    #endregion
}
