/// <summary>
/// Holds the value of a BEGIN calendar property as a single string, which SetValue stores and
/// GetValue returns unchanged.
/// </summary>
internal class BeginProperty : CalendarProperty2
{
	private string beginName;

	public BeginProperty()
		: base("BEGIN")
	{
	}

	public BeginProperty(string beginName)
		: base("BEGIN")
	{
		this.beginName = beginName;
	}

	protected internal override void SetValue(string value)
	{
		beginName = value;
	}

	protected internal override string GetValue()
	{
		return beginName;
	}
}
