/// <summary>
/// Holds a kind byte, a name, a label, two object values and an owner location, all set only by the
/// internal constructor and read through getter methods.
/// </summary>
internal class PropertyEntry
{
	private byte kind;

	private string name;

	private string label;

	private object data;

	private object extra;

	private NodeLocation owner;

	public byte Kind()
	{
		return kind;
	}

	public string Name2()
	{
		return name;
	}

	public string Label()
	{
		return label;
	}

	public object Data()
	{
		return data;
	}

	public object Extra()
	{
		return extra;
	}

	public NodeLocation Owner()
	{
		return owner;
	}

	internal PropertyEntry(byte kind, string name, string label, object data, object extra, NodeLocation owner)
	{
		this.kind = kind;
		this.name = name;
		this.label = label;
		this.data = data;
		this.extra = extra;
		this.owner = owner;
	}
}
