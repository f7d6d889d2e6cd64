using System.Runtime.CompilerServices;
/// <summary>
/// Pairs a ushort key with an Operand. The default value, key 0, is treated as empty.
/// </summary>
internal struct ValueEntry
{
	internal static readonly ValueEntry Empty;

	private ushort key;

	private Operand value;

	internal ValueEntry(ushort key, Operand value)
	{
		this.key = key;
		this.value = value;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		return key == 0;
	}

	[SpecialName]
	internal ushort GetKey()
	{
		return key;
	}

	[SpecialName]
	internal void SetKey(ushort newKey)
	{
		key = newKey;
	}

	[SpecialName]
	internal Operand GetValue()
	{
		return value;
	}

	[SpecialName]
	internal void SetValue(Operand newValue)
	{
		value = newValue;
	}

	internal void Set(ushort newKey, Operand newValue)
	{
		key = newKey;
		value = newValue;
	}

	public override string ToString()
	{
		return key.ToString() + " = " + value.ToString();
	}
}
