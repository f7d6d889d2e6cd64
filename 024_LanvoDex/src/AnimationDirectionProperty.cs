/// <summary>
/// Describes the AnimationDirection CSS property as an enum-valued StructCssProperty, with token
/// parsing left to the base class, which receives the name and value tokens from the first
/// constructor. The private parameterless constructor serves CreateEmpty21, and Default supplies
/// the Normal direction.
/// </summary>
internal class AnimationDirectionProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.AnimationDirection> {
    internal AnimationDirectionProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDirection, nameToken, tokens) {
    }
    private AnimationDirectionProperty() {
    }
    internal AnimationDirectionProperty(LanvoDex.General.Paper.Css.Model.AnimationDirection value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDirection, value) {
    }
    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.AnimationDirection>> CreateEmpty21() {
        return new AnimationDirectionProperty();
    }
    public static AnimationDirectionProperty Default() {
        return new AnimationDirectionProperty(LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal);
    }
}
