/*
 * Holds a transform-origin CSS property; CssPropertyBase2 does the shared work, and this class
 * supplies the value type and its construction.
 */
using System.Collections.Generic;
internal class TransformOriginProperty : CssPropertyBase2<TransformOriginValue> {
    internal TransformOriginProperty(CssToken token, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, token, tokens) {
    }
    internal TransformOriginProperty(TransformOriginValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, value) {
    }
    TransformOriginProperty() {
    }
    /// <summary>
    /// Parsing of the tokens is left to TransformOriginValue's constructor.
    /// </summary>
    internal override TransformOriginValue CreateValue(IList<CssToken> tokens) {
        return new TransformOriginValue(tokens);
    }
    /// <summary>
    /// Uses the private parameterless constructor, so the base class can get an instance without a
    /// value.
    /// </summary>
    protected override CssPropertyBase2<TransformOriginValue> CreateEmpty() {
        return new TransformOriginProperty();
    }
    /// <summary>
    /// Each access builds a new property with the default value, so callers do not share one
    /// instance.
    /// </summary>
    public static TransformOriginProperty Create {
        get {
            return new TransformOriginProperty(TransformOriginValue.GetDefault());
        }
    }
}
