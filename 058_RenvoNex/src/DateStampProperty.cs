/*
 * Builds a DTSTAMP property on TypedProperty. Each constructor fixes the name and hands the value
 * to an inherited __n5feceb66ffc86f38d952786c overload chosen by the argument type: a string, a
 * DateTime with a true flag, or a DateTimeValue.
 */
using System;

internal class DateStampProperty : TypedProperty {
	public DateStampProperty() : base("DTSTAMP") {
	}
	
	public DateStampProperty(string value) : base("DTSTAMP") {
		__n5feceb66ffc86f38d952786c(value);
	}
	

	public DateStampProperty(System.DateTime value) : base("DTSTAMP") {
		this.__n5feceb66ffc86f38d952786c(value, true);
	}
	
	public DateStampProperty(OptionList parameters, string value) : base("DTSTAMP", parameters) {
		__n5feceb66ffc86f38d952786c(value);
	}
	

	public DateStampProperty(DateTimeValue value) : base("DTSTAMP") {
		// The true call goes to the caller's own DateTimeValue object, before it is stored through
		// the DateProperty overload.
		value.__n5feceb66ffc86f38d952786c(true);
		((DateProperty)this).__n5feceb66ffc86f38d952786c((EndCondition)value);
	}
	

	public DateStampProperty(OptionList parameters, DateTimeValue value) : base("DTSTAMP", parameters) {
		value.__n5feceb66ffc86f38d952786c(true);
		((DateProperty)this).__n5feceb66ffc86f38d952786c((EndCondition)value);
	}
}
