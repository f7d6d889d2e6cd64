/*
 * Holds a ruby-align keyword as a RubyAlign value, built from parsed CSS tokens or directly from a
 * value; the private constructor lets CreateInstance make blank copies.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/**
 * The 'ruby-align' property.
 */
internal class RubyAlignProperty : KeywordProperty<RubyAlign>
{
    internal RubyAlignProperty(ComponentValue cssToken, IList<ComponentValue> values)
        : base(PropertyType.RubyAlign, cssToken, values)
    {
    }

    internal RubyAlignProperty(RubyAlign value)
        : base(PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty()
    {
    }

    protected override PropertyBase<KeywordValue<RubyAlign>> CreateInstance()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty Auto
    {
        get
        {
            // Each read builds a new instance holding RubyAlign.Auto.
            return new RubyAlignProperty(RubyAlign.Auto);
        }
    }
}
