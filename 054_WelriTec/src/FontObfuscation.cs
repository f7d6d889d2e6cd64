/*
 * Writes a font's bytes to a stream with up to the first 32 bytes XORed against a GUID-derived
 * key. It returns the GUID as an uppercase string so that the key can be rebuilt later. The string
 * overload of ApplyGuidKey parses that GUID and repeats the XOR, which restores the bytes because
 * XOR undoes itself.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Spire.CompoundFile.Doc;

internal class FontObfuscation
{
	private FontObfuscation()
	{
	}

	internal static string WriteObfuscatedFont(EmbeddedFont A_0, Stream A_1)
	{
		byte[] array = A_0.ryg();
		if (array == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 15));
		}
		byte[] array2 = new byte[Math.Min(array.Length, 32)];
		Array.Copy(array, array2, array2.Length);
		Guid guid = KeyGuidGenerator.vdt(new object[]
		{
			array
		});
		FontObfuscation.ApplyGuidKey(array2, guid);
		A_1.Write(array2, 0, array2.Length);
		A_1.Write(array, array2.Length, A_0.ryg().Length - array2.Length);
		return guid.ToString(ClipboardData.b("", 15)).ToUpper();
	}

	internal static void ApplyGuidKey(byte[] A_0, string A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 10));
		}
		Guid guid = new Guid(A_1);
		FontObfuscation.ApplyGuidKey(A_0, guid);
	}

	private static void ApplyGuidKey(byte[] A_0, Guid A_1)
	{
		int num = 0;
		byte[] array = FontObfuscation.GetGuidKeyBytes(A_1);
		// The 16 key bytes are applied from last to first, twice, covering 32 bytes; a shorter
		// array stops early.
		for (int pass = 0; pass < 2; pass++)
		{
			for (int i = array.Length - 1; i >= 0; i--)
			{
				if (num >= A_0.Length)
				{
					break;
				}
				A_0[num++] ^= array[i];
			}
		}
	}

	private static byte[] GetGuidKeyBytes(Guid A_0)
	{
		byte[] array = A_0.ToByteArray();
		// ToByteArray stores the first three GUID fields little-endian; reversing 4, 2 and 2 bytes
		// gives the order the hex digits appear in the GUID string.
		Array.Reverse(array, 0, 4);
		Array.Reverse(array, 4, 2);
		Array.Reverse(array, 6, 2);
		return array;
	}

	private const int ObfuscatedHeaderLength = 32;
}
