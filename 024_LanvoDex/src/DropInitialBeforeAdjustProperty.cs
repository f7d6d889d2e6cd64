/*
 * Holds the drop-initial-before-adjust declaration as a DropInitialAdjustValue. Header validates
 * the tokens with ValueParser2, then wraps the single value token without checking its token type,
 * so any interpretation is left to DropInitialAdjustValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the drop-initial-before-adjust property.
/// </summary>
internal class DropInitialBeforeAdjustProperty : TypedProperty<DropInitialAdjustValue>
{
    internal DropInitialBeforeAdjustProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.DropInitialBeforeAdjust, owner, values)
    {
    }
    internal DropInitialBeforeAdjustProperty(DropInitialAdjustValue arg)
        : base(PropertyType.DropInitialBeforeAdjust, arg)
    {
    }
    private DropInitialBeforeAdjustProperty()
    {
    }
    internal override DropInitialAdjustValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(Owner(), values);
        parser.Validate();
        // Unlike the width and margin properties, no priority is copied from the parser onto the
        // declaration here.
        return new DropInitialAdjustValue(parser.Value());
    }
    protected override TypedProperty<DropInitialAdjustValue> CreateEmpty()
    {
        return new DropInitialBeforeAdjustProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialBeforeAdjustProperty CreateDefault()
    {
        return new DropInitialBeforeAdjustProperty(DropInitialAdjustValue.CreateDefault());
    }
}
