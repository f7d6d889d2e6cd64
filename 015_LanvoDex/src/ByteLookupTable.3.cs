/// <summary>
/// Maps each byte value to a 16-bit entry from a 256-slot table that subclasses fill in.
/// </summary>
internal abstract class ByteLookupTable
{
	protected ushort[] entries;

	public ByteLookupTable()
	{
		entries = new ushort[256];
	}

	public ushort Lookup(byte value)
	{
		return entries[value];
	}
}
