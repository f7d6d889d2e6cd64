/*
 * Expands a shorthand of one or two tokens into a RestLeftProperty and a RestRightProperty, and
 * supplies the initial pair from RestLeftProperty.iou() and RestRightProperty.ahie(). CreateEmpty
 * returns a blank instance to the base.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : ShorthandPropertyBase
{
    #region Constructors

    internal RestProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.Rest, token, values)
    {
    }

    private RestProperty() { }

    protected override ComponentValueList ExpandRestValues(IList<CssToken> values, ComponentValueList target)
    {
        // One token fills both sides, and two tokens go left then right. No tokens throws at the
        // property token from iog(), and three or more throw at the third token.
        switch (values.Count)
        {
            case 0:
                throw new CssParseException(this.iog());
            case 1:
                target.Add(new RestLeftProperty(this.iog(), new CssToken[] { values[0] }));
                target.Add(new RestRightProperty(this.iog(), new CssToken[] { values[0] }));
                break;
            case 2:

                target.Add(new RestLeftProperty(this.iog(), new CssToken[] { values[0] }));
                target.Add(new RestRightProperty(this.iog(), new CssToken[] { values[1] }));
                break;
            default:

                throw new CssParseException(values[2]);
        }

        return target;
    }

    protected override ComponentValueList CreateInitialValues()
    {
        ComponentValueList answer = new ComponentValueList();

        answer.Add(RestLeftProperty.iou());
        answer.Add(RestRightProperty.ahie());

        return answer;
    }

    protected override PropertyBase<IAnimationFactory> CreateEmpty()
    {
        return new RestProperty();
    }
    #endregion
}
