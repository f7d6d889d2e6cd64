/*
 * Builds a 16-byte key from a password of 1 to 15 characters and uses it to encrypt and decrypt
 * byte runs with XOR and bit rotation. The constructor computes the check word, then the key.
 * Encrypt and Decrypt choose their starting key byte from position plus count, so a run must be
 * decrypted with the same position and count it was encrypted with. VerifyCheckWord compares
 * stored values with both static digests.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class PasswordProtector
{
	public PasswordProtector(string password)
	{
		if (password == null)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("\u001f瞀₆㽈Х罌\u0010鵎㹐椒ꑔ㕖刘㕚⍜┞吠㝢᥮", 4));
		}
		if (password.Length == 0 || password.Length > 15)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("\u001f瞀₆㽈Х罌\u0010鵎㹐椒ꑔ㕖刘㕚⍜┞吠㝢᥮", 4));
		}
		this.key = PasswordProtector.CreateKey(password, PasswordProtector.ComputeCheckWord(password));
	}

	public byte[] Encrypt(byte[] data, int position, short count)
	{
		// The start key byte is (position + count) mod 16; for example position 100 and count 4
		// give 104 & 15 = 8, and the index wraps after 15.
		byte keyIndex = (byte)(position + count & 15);
		byte[] result = new byte[count];
		for (int i = 0; i < count; i++)
		{
			byte value = (byte)(data[i] ^ this.key[keyIndex]);
			// XOR first, then rotate right by 3, so 0x01 becomes 0x20. Decrypt undoes this by
			// rotating left by 3 before the XOR.
			byte high = (byte)(value << 5);
			value = (byte)(value >> 3 | high);
			result[i] = value;
			keyIndex = (byte)(keyIndex + 1 & 15);
		}
		return result;
	}

	public byte[] Decrypt(byte[] data, int position, short count)
	{
		byte keyIndex = (byte)(position + count & 15);
		byte[] result = new byte[count];
		for (int i = 0; i < count; i++)
		{
			byte value = data[i];
			byte low = (byte)(value >> 5);
			value = (byte)(value << 3 | low);
			result[i] = (byte)(value ^ this.key[keyIndex]);
			keyIndex = (byte)(keyIndex + 1 & 15);
		}
		return result;
	}

	public static bool VerifyCheckWord(string password, ushort hash, ushort checkWord)
	{
		return PasswordProtector.ComputeHash(password) == hash && PasswordProtector.ComputeCheckWord(password) == checkWord;
	}

	public static ushort ComputeHash(string password)
	{
		ushort hash = 0;
		int index = 0;
		while (index < password.Length)
		{
			ushort value = password[index];
			index++;
			ushort highBit = (ushort)(value & 32768);
			// The low 15 bits rotate left by the 1-based index mod 15, and bit 15 stays in place.
			// At index 15 the shift is 0, so the character passes through unchanged.
			int shift = index % 15;
			value &= 32767;
			ushort carried = (ushort)(value >> 15 - shift);
			value = (ushort)((ushort)(value << shift) | carried);
			value &= 32767;
			value |= highBit;
			hash ^= value;
		}
		return (ushort)(hash ^ password.Length ^ 52811);
	}

	public static ushort ComputeCheckWord(string password)
	{
		ushort result = 0;
		ushort mask = 32768;
		ushort seed = ushort.MaxValue;
		int length = password.Length;
		for (int i = 0; i < length; i++)
		{
			// Characters are read from last to first and keep only their low 7 bits, so bit 7 of
			// each inner loop never sets.
			ushort value = (ushort)(password[length - 1 - i] & '\u007f');
			for (int bit = 0; bit < 8; bit++)
			{
				// Mask and seed each rotate left one bit and are XORed with the constant whenever
				// a bit wraps out of the top.
				ushort carry = (ushort)(mask >> 15);
				mask <<= 1;
				mask |= carry;
				if (carry != 0)
				{
					mask ^= 4128;
				}
				carry = (ushort)(seed >> 15);
				seed <<= 1;
				seed |= carry;
				if (carry != 0)
				{
					seed ^= 4128;
				}
				if ((value & 1 << bit) != 0)
				{
					result ^= mask;
				}
			}
		}
		return (ushort)(result ^ seed);
	}

	private static byte[] CreateKey(string password, ushort checkWord)
	{
		byte[] padding = new byte[]
		{
			187, byte.MaxValue, byte.MaxValue, 186, byte.MaxValue, byte.MaxValue, 185, 128,
			0, 190, 15, 0, 191, 15, 0
		};
		int length = password.Length;
		byte[] result = new byte[16];
		for (int i = 0; i < length; i++)
		{
			// Only the low byte of each character enters the key. The padding fills the remaining
			// slots, and there is always at least one.
			result[i] = (byte)password[i];
		}
		for (int k = length; k < 16; k++)
		{
			result[k] = padding[k - length];
		}
		byte low = (byte)checkWord;
		byte high = (byte)(checkWord >> 8);
		int j = 0;
		// Even bytes take the check word's low byte and odd bytes take its high byte, so j + 1
		// stays below 16.
		while (j < 16)
		{
			result[j] ^= low;
			result[j + 1] ^= high;
			j += 2;
		}
		for (int l = 0; l < result.Length; l++)
		{
			// Each key byte is rotated left by 2.
			byte carried = (byte)(result[l] >> 6);
			result[l] = (byte)(result[l] << 2 | carried);
		}
		return result;
	}

	private byte[] key;
}
