/// <summary>
/// Holds an integer id, a name and an arbitrary value; IsNameValid tests Name with
/// CommonHelpers.IsNotEmpty.
/// </summary>
class NamedValue
{
	public int Id;
	public string Name;
	public object Value;
	public NamedValue(int id, string name, object value)
	{
		this.Id = id;
		this.Name = name;
		this.Value = value;
	}
	public bool IsNameValid
	{
		get
		{
			return CommonHelpers.IsNotEmpty(this.Name);
		}
	}
}
