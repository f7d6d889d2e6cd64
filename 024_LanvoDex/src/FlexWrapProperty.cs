/*
 * Binds the flex-wrap property to the FlexWrap keyword set and leaves reading keywords from tokens
 * to KeywordProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexWrapProperty : KeywordProperty<FlexWrap> {

    internal FlexWrapProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.FlexWrap, name, tokens) {
    }

    internal FlexWrapProperty(FlexWrap value) : base(PropertyType.FlexWrap, value) {
    }

    private FlexWrapProperty() {
    }

    /// <summary>
    /// Builds the blank instance through the private parameterless constructor rather than either
    /// typed constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<FlexWrap>> CreateEmpty() {
        return new FlexWrapProperty();
    }

    /// <summary>
    /// The default is the Nowrap keyword, and new hides the base static factory so callers get a
    /// FlexWrapProperty.
    /// </summary>
    public new static FlexWrapProperty CreateInitial() {
        return new FlexWrapProperty(FlexWrap.Nowrap);
    }
}
