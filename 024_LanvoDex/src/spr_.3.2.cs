/// <summary>
/// Maps any byte to a ushort via a 256-entry table subclasses fill.
/// </summary>
internal abstract class sprἫ
{
	protected ushort[] lookupTable;

	public sprἫ()
	{
		lookupTable = new ushort[256];
	}

	public ushort Lookup(byte value)
	{
		return lookupTable[value];
	}
}
