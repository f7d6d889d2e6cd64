internal partial class PageSlot : IMeasuredValue
{
	private ushort _value;

	public PageSlot(ushort value)
	{
		this._value = value;
	}

	public ushort Value
	{
		get
		{
			return this._value;
		}
		set
		{
			this._value = value;
		}
	}

	/// <summary>
	/// Fixed at 2, the byte size of the ushort value it holds.
	/// </summary>
	public int Height
	{
		get
		{
			return 2;
		}
	}
}
