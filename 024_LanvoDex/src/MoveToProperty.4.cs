/*
 * Defines the MoveTo property, whose MoveToValue is built from a single token taken through a
 * ValueReader; the default comes from MoveToValue.rqt().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MoveToProperty : PropertyBase<MoveToValue>
{
    internal MoveToProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.MoveTo, name, values)
    {
    }

    private MoveToProperty()
    {
    }

    internal MoveToProperty(MoveToValue value) : base(PropertyType.MoveTo, value)
    {
    }

    /// <summary>
    /// acdf is called on the reader before acdd supplies the token for the value, so keep that
    /// order when changing this read.
    /// </summary>
    internal override MoveToValue CreateValue(IList<CssValue3> values)
    {
        ValueReader reader = new ValueReader(this.ivg(), values);
        reader.acdf();
        return new MoveToValue(reader.acdd());
    }

    protected override PropertyBase<MoveToValue> CreateEmpty()
    {
        return new MoveToProperty();
    }

    public static MoveToProperty CreateDefault()
    {
        return new MoveToProperty(MoveToValue.rqt());
    }
}
