/// <summary>
/// Represents an END property for a calendar component.
/// </summary>
internal class EndProperty : CalendarProperty
{
	/// <summary>
	/// Stored verbatim, normally the name of the component being closed.
	/// </summary>
	private string value;

	public EndProperty()
		: base("END") 
	{
	}

	public EndProperty(string value)
		: base("END") 
	{
		this.value = value;
	}

	protected internal override void SetValue(string value)
	{
		this.value = value;
	}

	protected internal override string GetValue()
	{
		return value;
	}
}
