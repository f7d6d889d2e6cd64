/*
 * Holds a TRIGGER value that is either a TimeSpanValue or a date kept by the base TypedProperty,
 * and only one of the two at a time. Setting either one clears the other, and the asg() options
 * are given ValueDataType.Duration or DateTime to match. The string setter tries the base date
 * parse first and falls back to a TimeSpanValue on FormatException. The string getter prefers the
 * TimeSpanValue when one is set.
 */
using System;

internal class TriggerProperty : TypedProperty {
	
	private TimeSpanValue trigger;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual TimeSpanValue GetTriggerValue() {
		return this.trigger;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetTriggerValue(TimeSpanValue value) {
		// trigger is assigned first; the base call that follows skips the override below, so the
		// date is cleared without resetting trigger or writing DateTime.
		this.trigger = value;
		
		// Clear property value
		base.__n5feceb66ffc86f38d952786c((DateTimeValue)null);

		// Duration is written only when base.asi("VALUE") returns non-null.
		if(null != base.asi("VALUE")) {
			this.asg().AddOrReplace(ValueDataType.Duration);
		}
	}

	public TriggerProperty() : base("TRIGGER") {
	}
	
	public TriggerProperty(OptionList parameters, string value) : base("TRIGGER", parameters) {
		__n5feceb66ffc86f38d952786c(value);
	}
	
	public TriggerProperty(TimeSpanValue value) : base("TRIGGER") {
		SetTriggerValue(value);
	}
	
	
	public TriggerProperty(OptionList parameters, TimeSpanValue value) : base("TRIGGER", parameters) {
		SetTriggerValue(value);
	}
	
	public TriggerProperty(DateTimeValue value) : base("TRIGGER") {
		__n5feceb66ffc86f38d952786c(value);
	}
	
	
	public TriggerProperty(OptionList parameters, DateTimeValue value) : base("TRIGGER", parameters) {
		__n5feceb66ffc86f38d952786c(value);
	}

	/// <summary>
	/// Sets the components of this property
	/// from the parameters string.
	/// </summary>
	/// <param name="value"> Represents this property as a string.</param>
	protected internal override void __n5feceb66ffc86f38d952786c(string value) {
		try {
			base.__n5feceb66ffc86f38d952786c(value);
			// A successful date parse drops any earlier TimeSpanValue.
			this.trigger = null;
		}
		catch(System.FormatException) {
			// If TimeSpanValue cannot parse the text either, its exception leaves this method and
			// trigger keeps its previous value.
			this.trigger = new TimeSpanValue(value);
			// We didn't parse it, so it can't be a date.
			// Clear the value.
			base.__n5feceb66ffc86f38d952786c((DateTimeValue)null);
		}
	}
	
	protected internal override string __n5feceb66ffc86f38d952786c() {
		if(this.trigger != null) {
			return this.trigger.ToString();
		}
		return base.__n5feceb66ffc86f38d952786c();
	}
	
	protected internal override void __n5feceb66ffc86f38d952786c(DateTimeValue value) {
		base.__n5feceb66ffc86f38d952786c(value);

		this.trigger = null;
		// Unlike SetTriggerValue, this always writes DateTime, whether or not a VALUE entry
		// already exists.
		this.asg().AddOrReplace(ValueDataType.DateTime);
	}
}
