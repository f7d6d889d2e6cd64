using System;
using System.IO;

internal class FontObfuscator
{
	private const int ObfuscatedLength = 32;

	private FontObfuscator()
	{
	}

	internal static string ObfuscateFont(EmbeddedFontLoader source, Stream output)
	{
		byte[] array = source.GetFontBytes();
		if (array == null)
		{
			throw new ArgumentNullException("fontData");
		}
		byte[] array2 = new byte[Math.Min(array.Length, 32)];
		Array.Copy(array, array2, array2.Length);
		Guid key = DataHasher.CreateGuid(new object[]
		{
			array
		});
		FontObfuscator.XorWithKey(array2, key);
		output.Write(array2, 0, array2.Length);
		output.Write(array, array2.Length, source.GetFontBytes().Length - array2.Length);
		return key.ToString("B").ToUpper();
	}

	internal static void DeobfuscateFont(byte[] fontData, string keyText)
	{
		if (fontData == null)
		{
			throw new ArgumentNullException("fontData");
		}
		Guid key = new Guid(keyText);
		FontObfuscator.XorWithKey(fontData, key);
	}

	private static void XorWithKey(byte[] data, Guid key)
	{
		int num = 0;
		byte[] array = FontObfuscator.GetKeyBytes(key);
		// Makes two passes over the 16 key bytes, last byte first, masking data[0..15] and then
		// data[16..31]. For a 20-byte array, the second pass uses only key[15..12].
		for (int i = 0; i < 2; i++)
		{
			for (int j = array.Length - 1; j >= 0; j--)
			{
				if (num >= data.Length)
				{
					break;
				}
				int num2 = num++;
				data[num2] ^= array[j];
			}
		}
	}

	private static byte[] GetKeyBytes(Guid key)
	{
		byte[] array = key.ToByteArray();
		// After these reversals, the byte order matches the order of the Guid's hex text.
		Array.Reverse(array, 0, 4);
		Array.Reverse(array, 4, 2);
		Array.Reverse(array, 6, 2);
		return array;
	}
}
