/*
 * Declares the Marks property as an enum-valued CSS property built from parsed tokens or a Marks
 * value; Create defaults it to Marks.None, while CreateEmpty uses the private parameterless
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarksProperty : CssProperty<Marks>
{
    internal MarksProperty(CssToken name, IList<CssToken> values): base(PropertyType.Marks, name, values) { }
    internal MarksProperty(Marks value): base(PropertyType.Marks, value) { }
    
    private MarksProperty() { }

    protected override PropertyBase<EnumValue<Marks>> CreateEmpty()
    {
        return new MarksProperty();
    }

    public static MarksProperty Create()
    {
        return new MarksProperty(Marks.None);
    }
}
