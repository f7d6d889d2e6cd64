/// <summary>
/// Holds an id, name and value; IsValidName returns StringUtil.aaxq's result for Name.
/// </summary>
internal class NamedEntry2
{
	public int Id;

	public string Name;

	public object Value;

	public NamedEntry2(int A_0, string A_1, object A_2)
	{
		Id = A_0;
		Name = A_1;
		Value = A_2;
	}

	public bool IsValidName
	{
		get
		{
			return StringUtil.aaxq(Name);
		}
	}
}
