/// <summary>
/// Holds an integer kept between 0 and 255: SetValue stores 300 as 255 and -5 as 0, and CreateCopy
/// returns a memberwise clone.
/// </summary>
internal class ClampedByte : IDeepCopyable
{
	private int value;

	public bool __n5feceb66ffc86f38d952786c()
	{
		return false;
	}

	public IDeepCopyable CreateCopy()
	{
		return (IDeepCopyable)MemberwiseClone();
	}

	internal int GetValue()
	{
		return value;
	}

	internal void SetValue(int newValue)
	{
		value = ((newValue > 255) ? 255 : ((newValue >= 0) ? newValue : 0));
	}

	internal bool IsZero()
	{
		return value == 0;
	}
}
