using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'marks' the syntax refer to the css spec:"marks "http://www.w3.org/TR/css3-page/#marks.
/// </summary>
internal class MarksProperty : EnumPropertyBase<Marks>
{
    internal MarksProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.Marks, source, values)
    {
    }

    internal MarksProperty(Marks val)
        : base(PropertyType.Marks, val)
    {
    }

    private MarksProperty()
    {
    }

    protected override PropertyBase<EnumValue<Marks>> CreateFactory()
    {
        return new MarksProperty();
    }

    public static MarksProperty Create
    {
        get
        {
            return new MarksProperty(Marks.None);
        }
    }
}
