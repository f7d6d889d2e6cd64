/*
 * Exposes the transition values of a computed style. Each accessor passes a property type and an
 * initial or default property to SetProperty, then reads the typed value from the result.
 */
using LanvoDex.General.Paper.Css.Model;

class TransitionStyle: StyleNodeBase
{
    internal TransitionStyle(ComputedStyle A_0)
        : base(A_0)
    {
    }

    public FontSizeAdjustValue TransitionDelay()
    {
        // Delay and duration unwrap one more level with Value(), while the timing function and the
        // property list return the typed value itself.
        return this.SetProperty<TimeValue>(PropertyType.TransitionDelay, TimeValue.Initial()).TypedValue().Value();
    }

    public FontSizeAdjustValue TransitionDuration()
    {
        return this.SetProperty<TransitionDurationProperty>(PropertyType.TransitionDuration, TransitionDurationProperty.Default()).TypedValue().Value();
    }

    public AnimationTimingValue TimingFunction()
    {
        return this.SetProperty<TransitionTimingFunctionProperty>(PropertyType.TransitionTimingFunction, TransitionTimingFunctionProperty.Initial()).TypedValue();
    }

    public IdentifierResult TransitionProperties()
    {
        return this.SetProperty<TransitionPropertyValue>(PropertyType.TransitionProperty, TransitionPropertyValue.Initial()).TypedValue();
    }
}
