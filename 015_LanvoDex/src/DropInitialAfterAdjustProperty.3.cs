/*
 * Property for drop-initial-after-adjust, holding a DropInitialAfterAdjustValue. ParseValue
 * validates the tokens through ValueReader and builds the value from the first one. CreateInitial
 * wraps DropInitialAfterAdjustValue.CreateDefault(), and CreateProperty returns a blank instance
 * for the base class to fill.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class DropInitialAfterAdjustProperty : PropertyBase<DropInitialAfterAdjustValue>
{
    internal DropInitialAfterAdjustProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.DropInitialAfterAdjust, A_0, A_1)
    {
    }

    internal DropInitialAfterAdjustProperty(DropInitialAfterAdjustValue A_0)
      : base(PropertyType.DropInitialAfterAdjust, A_0)
    {
    }

    private DropInitialAfterAdjustProperty()
    {
    }

    internal override DropInitialAfterAdjustValue ParseValue(IList<CssToken> A_0)
    {
        ValueReader valueReader = new ValueReader(this.GetOwner(), A_0);
        valueReader.Validate();
        // Only the first value is used; validation has already run on the whole list.
        return new DropInitialAfterAdjustValue(valueReader.FirstValue());
    }

    protected override PropertyBase<DropInitialAfterAdjustValue> CreateProperty()
    {
        return new DropInitialAfterAdjustProperty();
    }

    public static DropInitialAfterAdjustProperty CreateInitial()
    {
        return new DropInitialAfterAdjustProperty(DropInitialAfterAdjustValue.CreateDefault());
    }
}
