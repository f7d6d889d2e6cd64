/// <summary>
/// Pairs a numeric property id with an optional display name and a value of any type.
/// </summary>
internal class NamedProperty
{
	public int Id;
	public string Name;
	public object Value;
	public NamedProperty(int id, string name, object value)
	{
		Id = id;
		Name = name;
		Value = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool HasName()
	{
		return StringHelper.HasText(Name);
	}
}
