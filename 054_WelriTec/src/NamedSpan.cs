/// <summary>
/// Pairs a required name with a length fixed at construction and an offset that stays settable, so
/// the span can move without resizing.
/// </summary>
internal class NamedSpan
{
	private readonly string name;

	private int offset;

	private readonly int length;

	internal NamedSpan(string name, int offset, int length)
	{
		CommonHelper.ThrowIfNull(name, "");
		this.name = name;
		this.offset = offset;
		this.length = length;
	}

	internal string Name
	{
		get
		{
			return this.name;
		}
	}

	internal int Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	internal int Length
	{
		get
		{
			return this.length;
		}
	}
}
