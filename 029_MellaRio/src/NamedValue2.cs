internal partial class NamedValue2
{
	internal int Id;

	internal string Name;

	internal object Value;

	/// <summary>
	/// Stores the arguments unchanged; a null name or value is accepted.
	/// </summary>
	internal NamedValue2(int id, string name, object value)
	{
		Id = id;
		Name = name;
		Value = value;
	}

	/// <summary>
	/// True only when Name is neither null nor empty; whitespace such as " " still counts.
	/// </summary>
	internal bool HasName()
	{
		if (Name != null)
		{
			return Name != "";
		}
		return false;
	}
}
