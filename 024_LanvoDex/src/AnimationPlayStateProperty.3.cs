/// <summary>
/// Binds the AnimationPlayState enumeration to the AnimationPlayState property type through
/// EnumPropertyBase. No Parse is overridden here, so the base class parses the tokens.
/// CreateRunning builds an instance preset to Running.
/// </summary>
internal class AnimationPlayStateProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    internal AnimationPlayStateProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, token, tokens) { }
    private AnimationPlayStateProperty() { }
    internal AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, value) { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.AnimationPlayState>> CreateDefault()
    {
        return new AnimationPlayStateProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationPlayStateProperty CreateRunning()
    {
        return new AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running);
    }
}
