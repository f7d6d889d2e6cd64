using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Animation property.
/// </summary>
internal class AnimationProperties : StyleNodeBase
{
    #region Constructor

    internal AnimationProperties(ComputedStyle source)
        : base(source)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the name value for this box.
    /// </summary>
    public IdentifierResult AnimationName()
    {
        return SetProperty<IdentifierValue>(PropertyType.AnimationName, IdentifierValue.ᜁ()).TypedValue();
    }

    /// <summary>
    /// Gets the duration value for this box.
    /// </summary>
    public FontSizeAdjustValue AnimationDuration()
    {
        return SetProperty<DurationValue>(PropertyType.AnimationDuration, DurationValue.ᜁ()).TypedValue().ᜄ();
    }

    /// <summary>
    /// Gets the delay value for this box.
    /// </summary>
    public FontSizeAdjustValue AnimationDelay()
    {
        return SetProperty<DelayValue>(PropertyType.AnimationDelay, DelayValue.ᜁ()).TypedValue().ᜄ();
    }

    /// <summary>
    /// Gets the direction value for this box.
    /// </summary>
    public AnimationDirection AnimationDirection()
    {
        return SetProperty<DirectionValue>(PropertyType.AnimationDirection, DirectionValue.ᜁ()).TypedValue().ᜁ();
    }

    /// <summary>
    /// Gets the timing-function value for this box.
    /// </summary>
    public AnimationTimingValue AnimationTimingFunction()
    {
        return SetProperty<AnimationTimingFunctionProperty>(PropertyType.AnimationTimingFunction, AnimationTimingFunctionProperty.CreateInitial()).TypedValue();
    }

    /// <summary>
    /// Gets the fill-mode value for this box.
    /// </summary>
    public AnimationFillMode AnimationFillMode()
    {
        return SetProperty<FillModeValue>(PropertyType.AnimationFillMode, FillModeValue.ᜁ()).TypedValue().ᜁ();
    }

    /// <summary>
    /// Gets the play-state value for this box.
    /// </summary>
    public AnimationPlayState AnimationPlayState()
    {
        return SetProperty<AnimationPlayStateProperty>(PropertyType.AnimationPlayState, AnimationPlayStateProperty.Default()).TypedValue().ᜁ();
    }

    /// <summary>
    /// Gets the iteration-count value for this box.
    /// </summary>
    public float AnimationIterationCount()
    {
        return SetProperty<IterationCountValue>(PropertyType.AnimationIterationCount, IterationCountValue.ᜁ()).TypedValue().ᜅ().Value();
    }

    #endregion
}
