/// <summary>
/// Locality.
/// </summary>
internal class LocalityProperty : CalendarProperty, IPropertyValue {
	/// <summary>
	/// Holds the locality text exactly as given, with no unquoting or unescaping.
	/// </summary>
	private string value;
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="LocalityProperty"/> class.
	/// </summary>
	public LocalityProperty()
		: base("LOCALITY") {
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="LocalityProperty"/> class.
	/// </summary>
	/// <param name="value">Value.</param>
	public LocalityProperty(string value)
		: base("LOCALITY") {
		SetValue(value);
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="LocalityProperty"/> class.
	/// </summary>
	/// <param name="group">Parameters.</param>
	/// <param name="value">Value.</param>
	public LocalityProperty(ParameterList group, string value)
		: base("LOCALITY", group) {
		SetValue(value);
	}
	#endregion

	#region Protected methods

	/// <summary>
	/// Sets the locality.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	protected internal override void SetValue(string value) {
		this.value = value;
	}

	/// <summary>
	/// Gets the locality.
	/// </summary>
	/// <returns>
	/// The locality.
	/// </returns>
	protected internal override string GetValue() {
		return value;
	}
	#endregion
}
