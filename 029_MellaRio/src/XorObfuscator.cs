/*
 * Derives a 16-byte key from a password of 1 to 15 characters and a 16-bit check hash of that
 * password, then transforms byte runs with the key. Encode XORs each byte with a key byte and
 * rotates it right by 3. Decode rotates left by 3, then XORs, so it undoes Encode when both get
 * the same offset and length. VerifyPasswordHashes checks a password against a stored pair of
 * 16-bit hashes.
 */
using System;

internal class XorObfuscator
{
	private byte[] key;

	public XorObfuscator(string sPassword) 
	{
		if (sPassword == null)
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));

		// The length is limited to 1 to 15 so the 16-byte key always takes at least one filler
		// byte. An empty password would make CreateKey read past the table's 15 entries.
		if (sPassword.Length == 0 || sPassword.Length > 15)
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		
		this.key = XorObfuscator.CreateKey(sPassword, XorObfuscator.ComputeCheckHash(sPassword));
	}

	public byte[] Encode(byte[] rgbIn, int offset, short length)
	{
		// The key position starts at (offset + length) mod 16 and wraps. For example, offset 0
		// with length 20 starts at key byte 4. The input itself is always read from index 0.
		byte byte12 = (byte)(offset + length & 15);
		byte[] numArray = new byte[length];
		int index = 0;
		while (index < length)
		{
			byte byte22 = (byte)((int)rgbIn[index] ^ (int)this.key[(int)byte12]);
			byte byte23 = (byte)(byte22 << 5);
			byte22 >>= 3;
			byte22 |= byte23;
			numArray[index] = byte22;
			byte12 = (byte)(byte12 + 1 & 15);
			++index;
		}
		return numArray;
	}

	public byte[] Decode(byte[] rgbIn, int offset, short length)
	{
		byte byte11 = (byte)(offset + length & 15);
		byte[] numArray = new byte[length];
		int index = 0;
		while (index < length)
		{
			byte byte21 = rgbIn[index];
			byte byte22 = (byte)((uint)byte21 >> 5);
			byte21 <<= 3;
			byte21 |= byte22;
			numArray[index] = (byte)((uint)byte21 ^ (uint)this.key[(int)byte11]);
			byte11 = (byte)(byte11 + 1 & 15);
			++index;
		}
		return numArray;
	}

	public static bool VerifyPasswordHashes(string sPassword, ushort reportedHash, ushort reportedSalt)
	{
		if (XorObfuscator.ComputeXorHash(sPassword) != reportedHash)
			return false;
		return XorObfuscator.ComputeCheckHash(sPassword) == reportedSalt;
	}

	public static ushort ComputeXorHash(string sPassword)
	{
		ushort num1 = 0;
		int num2 = 0;
		while (true)
		{
			if (num2 < sPassword.Length)
			{
				ushort num3 = sPassword[num2];
				++num2;
				ushort num4 = (ushort)(num3 & 32768U);
				// Positions are 1-based, so characters rotate by 1 to 14 and every 15th character
				// is not rotated. Only the low 15 bits rotate; bit 15 is kept in place.
				int num5 = num2 % 15;
				ushort num6 = (ushort)(num3 & 32767U);
				ushort num7 = (ushort)((uint)num6 >> 15 - num5);
				ushort num8 = (ushort)((uint)(ushort)((uint)num6 << num5) | (uint)num7);
				ushort num9 = (ushort)(num8 & 32767U);
				ushort num10 = (ushort)((uint)num9 | (uint)num4);
				num1 ^= num10;
			}
			else
				break;
		}
		return (ushort)(num1 ^ (uint)sPassword.Length ^ 52811U);
	}

	public static ushort ComputeCheckHash(string sPassword)
	{
		ushort num1 = 0;
		ushort num2 = 32768;
		ushort num3 = 65535;
		int length = sPassword.Length;
		for (int index = 0; index < length; ++index)
		{
			// Characters are read from last to first, and only their low 7 bits are used.
			ushort num4 = (ushort)(sPassword[length - 1 - index] & 127U);
			for (int bit = 0; bit < 8; ++bit)
			{
				// Each step rotates the register left by one and XORs in 4128 when the bit rotated
				// out was set.
				ushort carry = (ushort)((uint)num2 >> 15);
				num2 = (ushort)((uint)(ushort)((uint)num2 << 1) | (uint)carry);
				if (carry != 0)
					num2 = (ushort)(num2 ^ 4128U);
				// num3 advances without looking at the characters, so its final value depends only
				// on the password length.
				carry = (ushort)((uint)num3 >> 15);
				num3 = (ushort)((uint)(ushort)((uint)num3 << 1) | (uint)carry);
				if (carry != 0)
					num3 = (ushort)(num3 ^ 4128U);
				if ((num4 & 1 << bit) != 0)
					num1 = (ushort)((uint)num1 ^ (uint)num2);
			}
		}
		return (ushort)((uint)num1 ^ (uint)num3);
	}

	private static byte[] CreateKey(string sPassword, ushort salt)
	{
		byte[] bytes = new byte[16];
		int length = sPassword.Length;
		for (int index1 = 0; index1 < length; ++index1)
			bytes[index1] = (byte)sPassword[index1];
		byte[] numArray = new byte[15]
		{
			187,
			byte.MaxValue,
			byte.MaxValue,
			186,
			byte.MaxValue,
			byte.MaxValue,
			185,
			128,
			0,
			190,
			15,
			0,
			191,
			15,
			0
		};
		// Table bytes fill the key after the password bytes, taken in order from the table's
		// start.
		for (int index2 = length; index2 < 16; ++index2)
			bytes[index2] = numArray[index2 - length];
		byte lowByte = (byte)salt;
		byte highByte = (byte)((uint)salt >> 8);
		int index3 = 0;
		// Even key bytes get the salt's low byte and odd ones get its high byte.
		while (index3 < 16)
		{
			bytes[index3] ^= lowByte;
			bytes[index3 + 1] ^= highByte;
			index3 += 2;
		}
		for (int index2 = 0; index2 < bytes.Length; ++index2)
		{
			// Rotates each key byte left by 2, carrying the top two bits into the bottom.
			byte carry = (byte)((uint)bytes[index2] >> 6);
			bytes[index2] <<= 2;
			bytes[index2] = (byte)((uint)bytes[index2] | (uint)carry);
		}
		return bytes;
	}
}
