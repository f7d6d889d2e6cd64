/*
 * Transition-delay property whose value is a duration built from the first value token alone;
 * tokens after the first are not looked at, so the list needs at least one entry. CreateInitial
 * wraps the default from DurationValue.qvk().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class DelayProperty : CssProperty<DurationValue>
{
	internal DelayProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.TransitionDelay, nameToken, valueTokens)
	{
	}

	private DelayProperty()
	{
	}

	internal DelayProperty(DurationValue value)
		: base(PropertyType.TransitionDelay, value)
	{
	}

	internal override DurationValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens)
	{
		return new DurationValue(tokens[0]);
	}

	protected override CssProperty<DurationValue> __n5feceb66ffc86f38d952786c()
	{
		return new DelayProperty();
	}

	public static DelayProperty CreateInitial()
	{
		return new DelayProperty(DurationValue.qvk());
	}
}
