/// <summary>
///     Represents a UID property for a calendar component.
/// </summary>
internal class UniqueIdProperty : CalendarProperty, IPostalCode
{
	/// <summary>
	/// The raw UID text, stored and returned unchanged; null until a value is set.
	/// </summary>
	private string value;

	/// <summary>
	///     Initializes a new instance of the <see cref="UniqueIdProperty" /> class.
	/// </summary>
	public UniqueIdProperty()
		: base("UID")
	{
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="UniqueIdProperty" />
	///     class.
	/// </summary>
	/// <param name="value">The value of this property.</param>
	public UniqueIdProperty(string value)
		: base("UID")
	{
		// Goes through the virtual setter so a subclass override also sees constructor input.
		SetValue(value);
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="UniqueIdProperty" /> class.
	/// </summary>
	/// <param name="parameters">A list of parameters to apply to this property.</param>
	/// <param name="value">The value of this property.</param>
	public UniqueIdProperty(NamedNodeList parameters, string value)
		: base("UID", parameters)
	{
		SetValue(value);
	}

	/// <summary>
	///     Sets the value of this property.
	/// </summary>
	/// <param name="value">The new value.</param>
	protected internal override void SetValue(string value)
	{
		// No validation or trimming: any string, including empty or null, is kept as given.
		this.value = value;
	}

	/// <summary>
	///     Gets the value of this property.
	/// </summary>
	/// <returns>Returns the value of this property.</returns>
	protected internal override string GetValue()
	{
		return value;
	}
}
