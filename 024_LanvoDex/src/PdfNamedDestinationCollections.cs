/// <summary>
/// NameKey wraps a mutable string and compares and hashes by that string, with a shared Default
/// instance; ItemSequenceEnumerator steps an index forward through an ItemSequence, bounded by the
/// count from afvf.
/// </summary>
internal class NameKey : GlyphFilter
{
	private string name;

	public static NameKey Default;

	public NameKey(string A_0)
	{
		name = A_0;
	}

	public string Value
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public override string ToString()
	{
		return name;
	}

	public override bool Equals(object A_0)
	{
		NameKey key = A_0 as NameKey;
		if (key != null)
		{
			return name == key.name;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return name.GetHashCode();
	}

	static NameKey()
	{
		Default = new NameKey(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}
}

internal class ItemSequenceEnumerator
{
	protected ItemSequence sequence;

	protected int position;

	public ItemSequenceEnumerator(ItemSequence A_0)
	{
		sequence = A_0;
		// Starting at -1 means the first MoveNext lands on index 0.
		position = -1;
	}

	public bool MoveNext()
	{
		// With a count of 3, positions 0, 1 and 2 are reached, then it returns false; a count of 0
		// never advances.
		if (position < sequence.afvf() - 1L)
		{
			position++;
			return true;
		}
		return false;
	}

	public int Index
	{
		get
		{
			return position;
		}
	}

	public long Count
	{
		get
		{
			return sequence.afvf();
		}
	}

	public ItemSequence Sequence
	{
		get
		{
			return sequence;
		}
	}
}
