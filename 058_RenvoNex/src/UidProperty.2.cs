/// <summary>
/// Stores a UID property's value as a plain string. Both value constructors pass through the
/// __n5feceb66ffc86f38d952786c setter override, and the matching getter returns the string
/// unchanged, or null if it was never set.
/// </summary>
internal class UidProperty : CalendarProperty2, IValueProperty {
	private string uid;

	public UidProperty() : base("UID") {
	}

	public UidProperty(string value) : base("UID") {
		__n5feceb66ffc86f38d952786c(value);
	}

	public UidProperty(OptionList parameters, string value) : base("UID", parameters) {
		__n5feceb66ffc86f38d952786c(value);
	}

	protected internal override void __n5feceb66ffc86f38d952786c(string value) {
		this.uid = value;
	}

	protected internal override string __n5feceb66ffc86f38d952786c() {
		return this.uid;
	}
}
