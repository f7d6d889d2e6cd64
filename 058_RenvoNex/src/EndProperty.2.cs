/// <summary>
/// Holds an END property's value as a plain string, set and read through the two
/// __n5feceb66ffc86f38d952786c overrides, and null until it is set.
/// </summary>
internal class EndProperty : CalendarProperty2 {
	private string endValue;

	public EndProperty() : base("END") {
	}
	
	public EndProperty(string value) : base("END") {
		endValue = value;
	}

	protected internal override void __n5feceb66ffc86f38d952786c(string value) {
		this.endValue = value;
	}

	protected internal override string __n5feceb66ffc86f38d952786c() {
		return this.endValue;
	}
}
