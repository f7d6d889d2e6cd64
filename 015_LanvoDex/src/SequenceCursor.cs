/// <summary>
/// Moves a position forward through a PathBuffer whose length comes from ᜂ(). It starts at -1, so
/// the first MoveNext goes to 0, and it stops at length minus one.
/// </summary>
internal class SequenceCursor
{
	protected PathBuffer source;

	protected int position;

	public bool MoveNext()
	{
		if (position < source.ᜂ() - 1L)
		{
			position++;
			return true;
		}
		return false;
	}

	public int GetPosition()
	{
		return position;
	}

	public long GetLength()
	{
		return source.ᜂ();
	}

	public PathBuffer GetSource()
	{
		return source;
	}

	public SequenceCursor(PathBuffer source)
	{
		this.source = source;
		position = -1;
	}
}
