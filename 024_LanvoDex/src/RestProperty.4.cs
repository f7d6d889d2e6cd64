/*
 * Expands a shorthand into a start-side and an end-side property, using one or two arguments.
 * GetInitialValues supplies the default of each side, and CreateInstance gives the base class
 * blank instances.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : ShorthandProperty
{
    internal RestProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.Rest, cssValue, values)
    {
    }

    private RestProperty()
        : base()
    {
    }

    protected override PropertyList ExpandRest(System.Collections.Generic.IList<CssValue3> arguments, PropertyList converted)
    {
        // One argument sets both sides: "a" gives start a and end a. Two arguments split in order:
        // "a b" gives start a and end b.
        switch (arguments.Count)
        {
            case 1:
                converted.Add(new StartSideProperty(CssValue, new CssValue3[] { arguments[0] }));
                converted.Add(new EndSideProperty(CssValue, new CssValue3[] { arguments[0] }));
                break;
            case 2:
                converted.Add(new StartSideProperty(CssValue, new CssValue3[] { arguments[0] }));
                converted.Add(new EndSideProperty(CssValue, new CssValue3[] { arguments[1] }));
                break;
            default:
                if (arguments.Count == 0)
                {
                    // With no arguments, the error points at the property's own value.
                    throw new CssParseException(CssValue);
                }
                else
                {
                    // With three or more arguments, the error points at the third, the first one
                    // that cannot be placed.
                    throw new CssParseException(arguments[2]);
                }
        }

        return converted;
    }

    protected override PropertyList GetInitialValues()
    {
        var coll = new PropertyList();
        coll.Add(StartSideProperty.Default);
        coll.Add(EndSideProperty.Default);
        return coll;
    }

    protected override PropertyBase<FontValueType> CreateInstance()
    {
        return new RestProperty();
    }
}
