/// <summary>
/// Holds two ushort arrays, Primary and Secondary, behind plain get/set properties. Nothing ties
/// their lengths together, and the properties hand out the array references themselves.
/// </summary>
internal class WordTablePair
{
	private ushort[] primary;

	private ushort[] secondary;

	public ushort[] Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	public ushort[] Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
		}
	}
}
