/*
 * Each method returns a newly allocated array, so a caller may change it without affecting later
 * calls. The arrays hold one byte from 0 to 8, or four 0xFF bytes.
 */
#region Using directives


#endregion

#region GUIDs

internal struct ConstantBytes
{
	internal byte[] ZeroBuffer()
	{
		return new byte[1];
	}

	internal byte[] OneBuffer()
	{
		return new byte[] { 1 };
	}

	internal byte[] TwoBuffer()
	{
		return new byte[] { 2 };
	}

	internal byte[] ThreeBuffer()
	{
		return new byte[] { 3 };
	}

	internal byte[] FourBuffer()
	{
		return new byte[] { 4 };
	}

	internal byte[] FiveBuffer()
	{
		return new byte[] { 5 };
	}

	internal byte[] SixBuffer()
	{
		return new byte[] { 6 };
	}

	internal byte[] SevenBuffer()
	{
		return new byte[] { 7 };
	}

	internal byte[] EightBuffer()
	{
		return new byte[] { 8 };
	}

	internal byte[] OneBufferSecond()
	{
		return new byte[] { 1 };
	}

	internal byte[] ZeroBufferSecond()
	{
		return new byte[1];
	}

	/// <summary>
	/// The four 0xFF bytes read as -1 when taken as a signed 32-bit integer.
	/// </summary>
	internal byte[] AllOnesBuffer()
	{
		return new byte[]
		{
			0xff, 0xff, 0xff, 0xff
		};
	}
}

#endregion
