/// <summary>
/// Holds a 256-byte payload and two single-byte values behind paired get and set methods; each
/// setter assigns only when the new value differs, and no setter checks the payload's length or
/// nullness, so a replacement array may have any size.
/// </summary>
internal class ByteRecord
{
	/// <summary>
	/// Starts as a zero-filled 256-byte array; the setter swaps in the caller's array reference
	/// instead of copying into this one.
	/// </summary>
	private byte[] payload = new byte[256];

	private byte firstByte;

	private byte secondByte;

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] Payload()
	{
		return payload;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Payload(byte[] A_0)
	{
		if (payload != A_0)
		{
			payload = A_0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte FirstByte()
	{
		return firstByte;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void FirstByte(byte A_0)
	{
		if (firstByte != A_0)
		{
			firstByte = A_0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte SecondByte()
	{
		return secondByte;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SecondByte(byte A_0)
	{
		if (secondByte != A_0)
		{
			secondByte = A_0;
		}
	}
}
