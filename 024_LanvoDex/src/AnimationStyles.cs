/// <summary>
/// Reads the animation-related style values through the base class's GetProperty, one accessor per
/// property. Each accessor passes its property type and a default instance built anew on every
/// call, then unwraps the result. The name and timing-function accessors return the Header result
/// as it is. Duration and delay return its Items list, direction, fill mode and play state return
/// its Value, and iteration count converts its Number to a float.
/// </summary>
internal class AnimationStyles : StyleBase
{
    internal AnimationStyles(StyleContext context)
        : base(context)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PropertyNameList AnimationName()
    {
        // The result is the whole name list, not one item, so callers see every listed animation
        // name.
        return this.GetProperty<AnimationNameProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName, AnimationNameProperty.CreateDefault()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TimeValueList AnimationDuration()
    {
        // Duration is the only accessor here whose default comes from Initial() rather than
        // CreateDefault().
        return this.GetProperty<AnimationDurationProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, AnimationDurationProperty.Initial()).Header().Items();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TimeValueList AnimationDelay()
    {
        return this.GetProperty<AnimationDelayProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, AnimationDelayProperty.CreateDefault()).Header().Items();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.AnimationDirection AnimationDirection()
    {
        return this.GetProperty<AnimationDirectionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDirection, AnimationDirectionProperty.CreateDefault()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TimingFunction2 AnimationTimingFunction()
    {
        // The Header result is returned as the timing function itself, with no further unwrapping.
        return this.GetProperty<AnimationTimingFunctionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, AnimationTimingFunctionProperty.CreateDefault()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.AnimationFillMode AnimationFillMode()
    {
        return this.GetProperty<AnimationFillModeProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationFillMode, AnimationFillModeProperty.CreateDefault()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.AnimationPlayState AnimationPlayState()
    {
        return this.GetProperty<AnimationPlayStateProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, AnimationPlayStateProperty.CreateDefault()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float AnimationIterationCount()
    {
        // ToSingle narrows the parsed number to a float, so callers get single precision even if
        // the number was stored more precisely.
        return this.GetProperty<AnimationIterationCountProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationIterationCount, AnimationIterationCountProperty.CreateDefault()).Header().Number().ToSingle();
    }
}
