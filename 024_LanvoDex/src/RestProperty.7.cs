/*
 * Splits a rest value into a start item and an end item. One value fills both, and two values fill
 * start then end. Zero values, or more than two, raise CssParseException. InitialValues builds the
 * default pair from each item's own factory.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/**
 * The rest.
 */
internal class RestProperty : MultiValueProperty
{
    internal RestProperty(ComponentValue cssToken, IList<ComponentValue> values)
        : base(PropertyType.Rest, cssToken, values)
    {
    }

    private RestProperty()
    {
    }

    protected override DeclarationList ExpandValues(IList<ComponentValue> value, DeclarationList ll)
    {
        if (value.Count == 0)
        {
            // An empty list has no token to point at, so the error is built from irk() instead.
            throw new CssParseException(irk());
        }
        else if (value.Count == 1)
        {
            /* One value means that rest is the same for both after and before
             * pauses.
             */
            ll.Add(new RestStartItem(irk(), new ComponentValue[] { value[0] }));
            ll.Add(new RestEndItem(irk(), new ComponentValue[] { value[0] }));
        }
        else if (value.Count == 2)
        {
            ll.Add(new RestStartItem(irk(), new ComponentValue[] { value[0] }));
            ll.Add(new RestEndItem(irk(),
                    new ComponentValue[] { value[1] }));
        }
        else
        {
            // A third value is reported as the offending token, so input "a b c" fails at "c".
            throw new CssParseException(value[2]);
        }

        return ll;
    }

    protected override DeclarationList InitialValues()
    {
        DeclarationList l = new DeclarationList();
        l.Add(RestStartItem.iry());
        l.Add(RestEndItem.aibd());
        return l;
    }

    protected override PropertyBase<BackgroundValue> CreateInstance()
    {
        return new RestProperty();
    }
}
