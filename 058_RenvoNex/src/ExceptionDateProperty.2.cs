/// <summary>
/// The EXDATE property.
/// </summary>
internal class ExceptionDateProperty : TimeZoneProperty {
	public ExceptionDateProperty()
		: base("EXDATE") {
	}

	/// <summary>
	/// The raw text goes through SetValue after the base constructor has stored the name and
	/// parameters.
	/// </summary>
	public ExceptionDateProperty(ParameterList parameters, string value)
		: base("EXDATE", parameters) {
		SetValue(value);
	}

	public ExceptionDateProperty(DateValueList dates)
		: base("EXDATE", dates) {
	}

	public ExceptionDateProperty(ParameterList parameters, DateValueList dates)
		: base("EXDATE", parameters, dates) {
	}
}
