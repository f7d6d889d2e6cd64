/*
 * Reads a style's animation properties as typed values. Every accessor calls the inherited jiw
 * with the property's PropertyType and a default built by a static factory on that value type. It
 * then unwraps the result with izn. Name and timing function stop there, duration and delay add
 * sdg, and direction, fill mode and play state add izr.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
internal class AnimationStyles : CssPropertyHolder {
	internal AnimationStyles(CssResolver resolver) : base(resolver)
	{
	}

	[SpecialName]
	public AnimationNames AnimationName()
	{
		return jiw<AnimationNameKeyword>(PropertyType.AnimationName, AnimationNameKeyword.aiup()).izn();
	}

	[SpecialName]
	public CssKeywordLength AnimationDuration()
	{
		return jiw<AnimationDurationProperty>(PropertyType.AnimationDuration, AnimationDurationProperty.CreateInitial()).izn().sdg();
	}

	[SpecialName]
	public CssKeywordLength AnimationDelay()
	{
		return jiw<AnimationDelayValue>(PropertyType.AnimationDelay, AnimationDelayValue.asrt()).izn().sdg();
	}

	[SpecialName]
	public AnimationDirection AnimationDirection()
	{
		return jiw<AnimationDirectionProperty>(PropertyType.AnimationDirection, AnimationDirectionProperty.CreateDefault()).izn().izr();
	}

	[SpecialName]
	public TimingFunctionValue AnimationTimingFunction()
	{
		return jiw<TimingFunctionKeyword>(PropertyType.AnimationTimingFunction, TimingFunctionKeyword.lpf()).izn();
	}

	[SpecialName]
	public AnimationFillMode AnimationFillMode()
	{
		return jiw<FillModeKeyword>(PropertyType.AnimationFillMode, FillModeKeyword.amsd()).izn().izr();
	}

	[SpecialName]
	public AnimationPlayState AnimationPlayState()
	{
		return jiw<PlayStateKeyword>(PropertyType.AnimationPlayState, PlayStateKeyword.asrs()).izn().izr();
	}

	[SpecialName]
	public float AnimationIterationCount()
	{
		// The iteration count is the only numeric result; after izn it passes through jaw and then
		// jjp to become a float.
		return jiw<IterationCountValue>(PropertyType.AnimationIterationCount, IterationCountValue.ahax()).izn().jaw().jjp();
	}
}
