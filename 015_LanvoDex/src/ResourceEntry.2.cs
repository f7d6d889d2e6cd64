using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Holds an id, a name and a value set by the constructor. IsNameValid asks DataUtils whether the
/// name is non-empty.
/// </summary>
class ResourceEntry
{
	public int Id;
	public string Name;
	public object Value;

	public ResourceEntry(int id, string name, object value)
	{
		Id = id;
		Name = name;
		Value = value;
	}

	public bool IsNameValid() => DataUtils.IsNonEmpty(Name);
}
