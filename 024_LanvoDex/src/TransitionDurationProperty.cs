/*
 * Defines the transition-duration CSS property: parsing builds a DurationValue from the first
 * token alone, the private constructor backs the blank-instance factory, and CreateDefault starts
 * from DurationValue.qvk().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TransitionDurationProperty : CssProperty<DurationValue>
{
	internal TransitionDurationProperty(ComponentValue2 stylesheet, IList<ComponentValue2> properties) : base(PropertyType.TransitionDuration, stylesheet, properties) {		}
	private TransitionDurationProperty() { }
	internal TransitionDurationProperty(DurationValue initialValue) : base(PropertyType.TransitionDuration, initialValue) {		}
	internal override DurationValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> properties)
	{
		// Only index 0 is read, so any tokens after the first have no effect on the result.
		return new DurationValue(properties[0]);
	}
	
	protected override CssProperty<DurationValue> __n5feceb66ffc86f38d952786c() {
		return new TransitionDurationProperty();
	}

	public static TransitionDurationProperty CreateDefault {
		get {
			return new TransitionDurationProperty(DurationValue.qvk());
		}
	}
}
