/*
 * Models the column-span property as an enum property over ColumnSpan, built from tokens or a
 * value, with a factory for One.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnSpanProperty : EnumProperty<ColumnSpan> {
    internal ColumnSpanProperty(TokenReader A_0, IList<TokenReader> A_1) : base(PropertyType.ColumnSpan, A_0, A_1) {
    }

    internal ColumnSpanProperty(ColumnSpan A_0) : base(PropertyType.ColumnSpan, A_0) {
    }

    private ColumnSpanProperty()
    {
    }

    /// <summary>
    /// Yields an empty instance of this concrete type through the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<ColumnSpan>> CreateInstance() {
        return new ColumnSpanProperty();
    }
    public static ColumnSpanProperty CreateOne() {
        return new ColumnSpanProperty(ColumnSpan.One);
    }
}
