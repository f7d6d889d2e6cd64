/*
 * Binds the animation timing function property type to AnimationTimingValue. Parsed declarations
 * enter through the token constructor and ready values through the value constructor.
 * CreateInstance supplies a blank instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationTimingFunctionProperty : TypedStyleProperty<AnimationTimingValue> {
    internal AnimationTimingFunctionProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.AnimationTimingFunction, nameToken, tokens) {
    }
    private AnimationTimingFunctionProperty() {
    }
    internal AnimationTimingFunctionProperty(AnimationTimingValue value) : base(PropertyType.AnimationTimingFunction, value) {
    }
    /// <summary>
    /// Passes the whole token list to AnimationTimingValue without a SingleValueReader, so any
    /// limit on the token count is left to that value type.
    /// </summary>
    internal override AnimationTimingValue TypedValue(IList<TokenReader> tokens) {
        return new AnimationTimingValue(tokens);
    }
    protected override TypedStyleProperty<AnimationTimingValue> CreateInstance() {
        return new AnimationTimingFunctionProperty();
    }
    public static AnimationTimingFunctionProperty CreateInitial() {
        return new AnimationTimingFunctionProperty(AnimationTimingValue.CreateDefault());
    }
}
