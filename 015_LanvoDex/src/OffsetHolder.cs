 


/// <summary>
/// Holds one mutable int offset, read and set via overloaded Offset.
/// </summary>
internal class OffsetHolder
{
	private int offset;

	public int Offset()
	{
		return offset;
	}

	public void Offset(int value)
	{
		offset = value;
	}
}
