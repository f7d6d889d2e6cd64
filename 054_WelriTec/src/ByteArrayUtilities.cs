/// <summary>
/// Static helpers that strip or add leading zero bytes and hand data to an RSA object for
/// encryption.
/// </summary>
internal class ByteArrayUtilities
{
	static public byte[] TrimLeadingZeros(byte[] data)
	{
		int index = 0;
		do
		{
			if (data[index++] != 0)
			{
				break;
			}
		}
		while (index < data.Length);
		// Steps back onto the first nonzero byte, e.g. {0,0,5} gives {5}; an all-zero array keeps
		// its last zero.
		index--;
		if (index > 0)
		{
			byte[] result = new byte[data.Length - index];
			System.Buffer.BlockCopy(data, index, result, 0, result.Length);
			return result;
		}
		return data;
	}

	static public byte[] PadLeft(byte[] data, int length)
	{
		byte[] array = null;
		array = new byte[length];
		// Right-aligns data so the unfilled front bytes stay zero.
		System.Buffer.BlockCopy(data, 0, array, array.Length - data.Length, data.Length);
		return array;
	}

	static public byte[] EncryptBytes(WelriTec.Fields.Shape.Rsa rsa, byte[] data)
	{
		byte[] result = null;
		result = rsa.Encrypt(data);
		return result;
	}
}
