/// <summary>
/// Pairs a required non-null name with a size fixed at construction and an offset that can be
/// changed later.
/// </summary>
internal class NamedRange
{
	private readonly string name;

	private int offset;

	private readonly int size;

	internal NamedRange(string name, int offset, int size)
	{
		Utilities2.ThrowIfNull(name, WelriTec.BookmarkStart.b("", 16));
		this.name = name;
		this.offset = offset;
		this.size = size;
	}

	internal string Name
	{
		get { return name; }
	}

	internal int Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	internal int Size
	{
		get { return size; }
	}
}
