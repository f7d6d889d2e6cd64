using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// CSS ruby-span property whose value is a RubyBox. Component values are read by a token reader
/// bound to the owner document, and the result is wrapped in a RubyBox.
/// </summary>
internal class RubySpan : CssProperty<RubyBox>
{
    internal RubySpan(ComponentValue2 value, IList<ComponentValue2> values)
        : base(PropertyType.RubySpan, value, values)
    {
    }

    internal RubySpan(RubyBox value)
        : base(PropertyType.RubySpan, value)
    {
    }

    private RubySpan()
    {
    }

    internal override RubyBox DoMillingValue(IList<ComponentValue2> values)
    {
        // The reader needs the owner document and must have Read called before GetResult.
        CssTokenReader reader = new CssTokenReader(GetOwnerDocument(), values);
        reader.Read();
        return new RubyBox(reader.GetResult());
    }

    protected override CssProperty<RubyBox> NewInstance()
    {
        // The private parameterless constructor creates the empty instance returned here.
        return new RubySpan();
    }

    public static RubySpan CreateDefault()
    {
        return new RubySpan(RubyBox.CreateDefault());
    }
}
