/// <summary>
/// Holds an id, a name and a value; IsNameValid passes Name to Guard.abpq.
/// </summary>
internal class NamedValue
{
	public int Id;

	public string Name;

	public object Value;

	public NamedValue(int id, string name, object value)
	{
		Id = id;
		Name = name;
		Value = value;
	}

	public bool IsNameValid
	{
		get
		{
			return Guard.abpq(Name);
		}
	}
}
