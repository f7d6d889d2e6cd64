/*
 * Parses a drop-initial-value declaration into a DropInitialValue and supplies its default. Header
 * runs the value tokens through ValueParser2, and CreateInitial takes its value from
 * DropInitialValue.CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialValueProperty: TypedProperty<DropInitialValue>{

    internal DropInitialValueProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.DropInitialValue, name, tokens) {
    }

    internal DropInitialValueProperty(DropInitialValue value) : base(PropertyType.DropInitialValue, value) {
    }

    private DropInitialValueProperty() {
    }

    /// <summary>
    /// Reads the value with ValueParser2 under this property's name and wraps it unchanged in a
    /// DropInitialValue, with no keyword or length check made here.
    /// </summary>
    internal override DropInitialValue Header(IList<TokenReader> tokens) {
        var parser = new ValueParser2(GetName(), tokens);

        return (new DropInitialValue(parser.GetValue()));
    }

    protected override TypedProperty<DropInitialValue> CreateEmpty() {
        return (new DropInitialValueProperty());
    }

    public new static DropInitialValueProperty CreateInitial() {
        return (new DropInitialValueProperty(DropInitialValue.CreateInitial()));
    }
}
