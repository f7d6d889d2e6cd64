/*
 * Holds the drop-initial setting. ComputeValue turns tokens into a DropInitialSetting by wrapping
 * the values from a CssValueParser. CreateInstance gives the base a blank object of this type, and
 * InitialValue builds one from the setting's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class DropInitialValueProperty : PropertyBase<DropInitialSetting>
{
    internal DropInitialValueProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.DropInitialValue, token, values)
    {
    }

    internal DropInitialValueProperty(DropInitialSetting dropInitial) :
        base(PropertyType.DropInitialValue, dropInitial)
    {
    }

    private DropInitialValueProperty()
    {
    }

    /// <summary>
    /// Receives the raw value tokens, and the property's own token is passed to the parser
    /// alongside them.
    /// </summary>
    internal override DropInitialSetting ComputeValue(IList<CssToken> values)
    {
        CssValueParser parser = new CssValueParser(GetToken(), values);
        return new DropInitialSetting(parser.GetValues());
    }

    protected override PropertyBase<DropInitialSetting> CreateInstance()
    {
        return new DropInitialValueProperty();
    }

    public static DropInitialValueProperty InitialValue()
    {
        return new DropInitialValueProperty(DropInitialSetting.CreateDefault());
    }
}
