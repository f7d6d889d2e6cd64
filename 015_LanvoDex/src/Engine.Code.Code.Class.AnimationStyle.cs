/*
 * Reads the animation properties of a computed style, one accessor per property. Each accessor
 * calls the base class's GetProperty with the property's PropertyType and a newly built default or
 * initial instance of the matching property type. It then turns the stored value into a plain
 * result: a name list, a CssLength, an enum, a timing function or a float.
 */
using LanvoDex.General.Paper.Css.Model;

internal class AnimationStyle : ComputedStyleAccessor
{
    internal AnimationStyle(StyleContext context)
		: base(context)
    {
    }

	public AnimationNameList AnimationName()
	{
		return GetProperty<AnimationNameType>(PropertyType.AnimationName, AnimationNameType.CreateDefault()).Value();
	}

	/// <summary>
	/// Duration and delay come back as CssLength through ToLength, not as the property's own value
	/// type.
	/// </summary>
	public CssLength AnimationDuration()
	{
		return GetProperty<AnimationDurationProperty>(PropertyType.AnimationDuration, AnimationDurationProperty.CreateDefault()).Value().ToLength();
	}

	public CssLength AnimationDelay()
	{
		return GetProperty<DelayType>(PropertyType.AnimationDelay, DelayType.CreateDefault()).Value().ToLength();
	}

	public AnimationDirection AnimationDirection()
	{
		return GetProperty<AnimationDirectionProperty>(PropertyType.AnimationDirection, AnimationDirectionProperty.Initial()).Value().EnumValue();
	}

	public TimingFunction AnimationTimingFunction()
	{
		return GetProperty<AnimationTimingFunctionProperty>(PropertyType.AnimationTimingFunction, AnimationTimingFunctionProperty.CreateInitial()).Value();
	}

	public AnimationFillMode AnimationFillMode()
	{
		return GetProperty<FillModeType>(PropertyType.AnimationFillMode, FillModeType.CreateDefault()).Value().EnumValue();
	}

	public AnimationPlayState AnimationPlayState()
	{
		return GetProperty<PlayStateType>(PropertyType.AnimationPlayState, PlayStateType.CreateDefault()).Value().EnumValue();
	}

    public float AnimationIterationCount()
    {
        // The iteration count is read as a number through AsNumber and returned as its float
        // NumericValue.
        return this.GetProperty<IterationCountType>(PropertyType.AnimationIterationCount, IterationCountType.CreateDefault()).Value().AsNumber().NumericValue();
    }
}
