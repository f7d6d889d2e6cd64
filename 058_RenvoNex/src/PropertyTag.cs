/// <summary>
/// Wraps a 32-bit property tag whose high 16 bits hold the type and whose bits 5–15 hold the id.
/// For example, id 3 with type 2 gives (2&lt;&lt;16)|(3&lt;&lt;5) = 0x20060, and (0x20060 &amp;
/// 0xFFE0) &gt;&gt; 5 gives 3 back. Equality and the hash code use only the raw value.
/// </summary>
internal class PropertyTag : System.IEquatable<PropertyTag>
{
	private readonly ushort propertyId;

	private readonly ushort propertyType;

	private readonly uint rawValue;

	internal ushort PropertyType()
	{
		return propertyType;
	}

	internal ushort PropertyId()
	{
		return propertyId;
	}

	internal uint RawValue()
	{
		return rawValue;
	}

	public bool Equals(PropertyTag other)
	{
		return other != null && RawValue() == other.RawValue();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as PropertyTag);
	}

	public override int GetHashCode()
	{
		return (int)RawValue();
	}

	public override string ToString()
	{
		return "0x" + rawValue.ToString("X2");
	}

	internal PropertyTag(uint value)
	{
		propertyId = (ushort)((value & 0xFFE0) >> 5);
		propertyType = (ushort)(value >> 16);
		rawValue = value;
	}

	internal PropertyTag(ushort id, ushort type)
	{
		propertyId = id;
		propertyType = type;
		rawValue = ((uint)type << 16) | ((uint)id << 5);
	}
}
