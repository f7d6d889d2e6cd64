/*
 * Models the drop-initial-before-adjust property, whose value is a single token: TypedValue lets
 * SingleValueReader extract it and wraps it in a DropInitialAdjustValue, and CreateDefault uses
 * that value type's own default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialBeforeAdjustProperty : TypedStyleProperty<DropInitialAdjustValue>
{
    internal DropInitialBeforeAdjustProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.DropInitialBeforeAdjust, value, values)
    {
    }

    internal DropInitialBeforeAdjustProperty(DropInitialAdjustValue value)
        : base(PropertyType.DropInitialBeforeAdjust, value)
    {
    }

    private DropInitialBeforeAdjustProperty()
    {
    }

    internal override DropInitialAdjustValue TypedValue(IList<TokenReader> value)
    {
        // SingleValueReader gets the source token along with the values, and Parse runs before
        // GetValueToken is read, the same order the other single-value properties here use.
        SingleValueReader reader = new SingleValueReader(GetSourceToken(), value);
        reader.Parse();
        return new DropInitialAdjustValue(
            reader.GetValueToken());
    }

    protected override TypedStyleProperty<DropInitialAdjustValue> CreateInstance()
    {
        return new DropInitialBeforeAdjustProperty();
    }

    /// <summary>
    /// 初始化默认值。
    /// </summary>
    public static DropInitialBeforeAdjustProperty CreateDefault()
    {
        return new DropInitialBeforeAdjustProperty(DropInitialAdjustValue.CreateDefault());
    }
}
