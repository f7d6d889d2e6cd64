/*
 * Declares the CSS rotation property holding a CssRotationValue. Unlike most properties here, it
 * overrides CreateValue to read its tokens through a ValueReader, and its default comes from
 * CssRotationValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RotationProperty : PropertyBase<CssRotationValue> {
    internal RotationProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Rotation, token, values) {
    }

    private RotationProperty() {
    }

    internal RotationProperty(CssRotationValue value) : base(PropertyType.Rotation, value) {
    }

    /// <summary>
    /// Validate runs on the tokens before the first value is taken from the reader.
    /// </summary>
    internal override CssRotationValue CreateValue(IList<CssToken> values) {
        ValueReader reader = new ValueReader(this.GetPropertyType(), values);
        reader.Validate();
        return new CssRotationValue(reader.FirstValue);
    }

    protected override PropertyBase<CssRotationValue> CreateEmpty() {
        return new RotationProperty();
    }

    public static RotationProperty CreateDefault() {
        return new RotationProperty(CssRotationValue.CreateDefault());
    }
}
