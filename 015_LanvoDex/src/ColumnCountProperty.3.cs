/*
 * Models the column-count property as a value property holding a PerspectiveValue, built either
 * from raw tokens, which go through Parse, or from a ready value. CreateInstance and CreateDefault
 * supply empty and default instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : ValueProperty<PerspectiveValue> {
    internal ColumnCountProperty(TokenReader name, IList<TokenReader> tokens)
        : base(PropertyType.ColumnCount, name, tokens) {
    }

    internal ColumnCountProperty(PerspectiveValue value)
        : base(PropertyType.ColumnCount, value) {
    }

    private ColumnCountProperty() {
    }

    /// <summary>
    /// Runs the parser's ᜀ step before reading ᜂ, then wraps that result in a new PerspectiveValue.
    /// </summary>
    internal override PerspectiveValue Parse(IList<TokenReader> tokens) {
        sprᫀ parser = new sprᫀ(ᜊ(), tokens);
        parser.ᜀ();
        return new PerspectiveValue(parser.ᜂ());
    }

    protected override ValueProperty<PerspectiveValue> CreateInstance() {
        // Uses the private parameterless constructor, so the copy starts with neither tokens nor a
        // value.
        return new ColumnCountProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnCountProperty CreateDefault() {
        return new ColumnCountProperty(PerspectiveValue.ᜁ());
    }
}
