/// <summary>
/// Value of the RELATED parameter, either START or END.
/// </summary>
internal class RelatedParameter : ParameterBase {
	/// <summary>
	/// The END value.
	/// </summary>
	public static readonly RelatedParameter End;
	/// <summary>
	/// The START value.
	/// </summary>
	public static readonly RelatedParameter Start;
	private string value;
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="RelatedParameter"/> class.
	/// </summary>
	/// <param name="value">Value.</param>
	public RelatedParameter(string value) : base("RELATED") {
		// Surrounding double quotes are stripped so GetValue returns the bare value; a
		// single-character value is kept as is.
		this.value = ValueEscaper.Unquote(value);
	}

	/// <summary>
	/// The shared START and END instances are built once here, before any use of the static fields.
	/// </summary>
	static RelatedParameter() {
		Start = new RelatedParameter("START");
		End = new RelatedParameter("END");
	}
	#endregion

	#region Protected methods

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>
	/// The unquoted value.
	/// </returns>
	protected internal override string GetValue() {
		return value;
	}
	#endregion
}
