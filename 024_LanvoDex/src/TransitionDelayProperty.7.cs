/// <summary>
/// Models the transition-delay property as one time value, built from parsed components or a ready
/// TimeValue.
/// </summary>
internal class TransitionDelayProperty : PropertyBase<TimeValue>
{
    internal TransitionDelayProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> components)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, value, components)
    {
    }

    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(TimeValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, value)
    {
    }

    internal override TimeValue BuildValue(System.Collections.Generic.IList<ComponentValue> components)
    {
        // Only the first component is read, so any later ones are ignored and an empty list fails
        // on the index.
        return new TimeValue(components[0]);
    }

    protected override PropertyBase<TimeValue> CreateInstance()
    {
        // Uses the private constructor, so no type or value is set here.
        return new TransitionDelayProperty();
    }

    public static TransitionDelayProperty CreateDefault()
    {
        return new TransitionDelayProperty(TimeValue.rtw());
    }
}
