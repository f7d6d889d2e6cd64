/// <summary>
/// Gives typed getters for the CSS animation properties over a CascadeResult, which is passed on to
/// the StyleBase constructor. Every getter follows one pattern: it calls the inherited jjy with a
/// declaration type as the generic argument, the matching PropertyType and a value from a static
/// member of that declaration type, then calls jap on the result. Some getters then pass the value
/// through seq, jat, or jby and jkr to reach their return type.
/// </summary>
internal class AnimationStyles : StyleBase {
    internal AnimationStyles(CascadeResult cascade) : base(cascade) {
    }

    public AnimationNameValue ReadAnimationName() {
        return this.jjy<NameDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName, NameDeclaration.aivu()).jap();
    }

    public CssExpression ReadAnimationDuration() {
        return this.jjy<AnimationDurationProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, AnimationDurationProperty.Initial()).jap().seq();
    }

    public CssExpression ReadAnimationDelay() {
        return this.jjy<DelayDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, DelayDeclaration.assv()).jap().seq();
    }

    public LanvoDex.General.Paper.Css.Model.AnimationDirection ReadAnimationDirection() {
        return this.jjy<DirectionDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDirection, DirectionDeclaration.wnv()).jap().jat();
    }

    public TimingValue ReadAnimationTimingFunction() {
        return this.jjy<TimingFunctionDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, TimingFunctionDeclaration.lqk()).jap();
    }

    public LanvoDex.General.Paper.Css.Model.AnimationFillMode ReadAnimationFillMode() {
        return this.jjy<FillModeDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationFillMode, FillModeDeclaration.amto()).jap().jat();
    }

    public LanvoDex.General.Paper.Css.Model.AnimationPlayState ReadAnimationPlayState() {
        return this.jjy<PlayStateKeyword>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, PlayStateKeyword.assu()).jap().jat();
    }

    /// <summary>
    /// The float result takes two more conversions after jap than the other getters need.
    /// </summary>
    public float ReadAnimationIterationCount() {
        return this.jjy<IterationCountDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationIterationCount, IterationCountDeclaration.ahcc()).jap().jby().jkr();
    }
}
