using System;
using MellaRio.Core.Spreadsheet;

internal class Rc4Cipher
{
	/// <summary>
	/// The private constructor and all-static members mean callers work only through the static
	/// methods.
	/// </summary>
	private Rc4Cipher()
	{
	}

	public static CipherContext CreateContext(CipherAlgorithm2 version, ErrorCode4 mode)
	{
		// Any version other than Rc4 yields null rather than a status code; the mode is checked
		// next in CreateContextCore.
		if (version != CipherAlgorithm2.Rc4)
		{
			return null;
		}
		return CreateContextCore(mode);
	}

	/// <summary>
	/// Keys the context for encryption; it must run before EncryptBlock, which rejects a context
	/// whose Algorithm is still None.
	/// </summary>
	public static CipherStatus Encrypt(CipherContext context, CipherAlgorithm algorithm, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		return SetEncryptionKey(context, algorithm, key, keyLength, reserved, reservedLength);
	}

	/// <summary>
	/// Keys the context for decryption with the repeating-key schedule; it must run before
	/// DecryptBlock.
	/// </summary>
	public static CipherStatus Decrypt(CipherContext context, CipherAlgorithm algorithm, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		return SetDecryptionKey(context, algorithm, key, keyLength, reserved, reservedLength);
	}

	/// <summary>
	/// Processes count bytes from input at inputOffset into output at outputOffset, advancing the
	/// keystream held in the context.
	/// </summary>
	public static CipherStatus EncryptBlock(CipherContext context, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		return EncryptCore(context, input, inputOffset, count, output, outputOffset, outputLength);
	}

	public static CipherStatus DecryptBlock(CipherContext context, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		return DecryptCore(context, input, inputOffset, count, output, outputOffset, outputLength);
	}

	private static CipherContext CreateContextCore(ErrorCode4 mode)
	{
		CipherContext context = null;
		if (mode != ErrorCode4.Rc4)
		{
			return null;
		}
		context = new CipherContext();
		context.Header.Version = CipherAlgorithm2.Rc4;
		// Algorithm stays None until a key is set, so the block methods return InvalidAlgorithm on
		// a context that has not been keyed.
		context.Header.Algorithm = CipherAlgorithm.None;
		context.Header.Mode = ErrorCode4.Rc4;
		return context;
	}

	private static CipherStatus SetEncryptionKey(CipherContext context, CipherAlgorithm algorithm, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		if (key == null)
		{
			return CipherStatus.NullArgument;
		}
		if (context.Header.Version != CipherAlgorithm2.Rc4)
		{
			return CipherStatus.UnsupportedVersion;
		}
		// None is refused because the block methods treat an Algorithm other than None as the sign
		// that a key schedule has run.
		if (algorithm == CipherAlgorithm.None)
		{
			return CipherStatus.InvalidAlgorithm;
		}
		// Both schedules always return Success, so reaching this assignment means the context ends
		// up keyed.
		context.Header.Algorithm = algorithm;
		return InitializeFixedKey(context.State, key, keyLength, reserved, reservedLength);
	}

	private static CipherStatus SetDecryptionKey(CipherContext context, CipherAlgorithm algorithm, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		if (key == null)
		{
			return CipherStatus.NullArgument;
		}
		if (context.Header.Version != CipherAlgorithm2.Rc4)
		{
			return CipherStatus.UnsupportedVersion;
		}
		if (algorithm == CipherAlgorithm.None)
		{
			return CipherStatus.InvalidAlgorithm;
		}
		context.Header.Algorithm = algorithm;
		return InitializeKey(context.State, key, keyLength, reserved, reservedLength);
	}

	/// <summary>
	/// Runs the RC4 key schedule as 16 blocks of 16 swaps, using key[k] for position block + k.
	/// This equals the usual schedule with the key repeated every 16 bytes. keyLength and the
	/// reserved arguments are not read, so key must hold at least 16 bytes.
	/// </summary>
	private static CipherStatus InitializeFixedKey(Rc4State state, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		uint[] sBox = state.SBox;
		uint index = 0u;
		while (index < 256u)
		{
			sBox[index] = index;
			index++;
		}
		// j is a byte, so the += wraps modulo 256 by itself and always stays a valid sBox index.
		byte j = 0;
		uint block = 0u;
		while (block < 256u)
		{
			uint k = 0u;
			while (k < 16u)
			{
				j += (byte)((sBox[block + k] + key[k]) % 256u);
				// Narrowing to byte loses nothing, because every sBox entry is below 256 after the
				// identity fill.
				byte swap = (byte)sBox[block + k];
				sBox[block + k] = sBox[j];
				sBox[j] = swap;
				k++;
			}
			block += 16u;
		}
		state.I = 0u;
		state.J = 0u;
		return CipherStatus.Success;
	}

	/// <summary>
	/// Standard RC4 key schedule: the key is repeated into a 256-entry buffer, which then drives
	/// one pass of swaps over the identity permutation. With keyLength 16 it produces the same
	/// permutation as InitializeFixedKey.
	/// </summary>
	private static CipherStatus InitializeKey(Rc4State state, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
	{
		uint[] keyBytes = new uint[256uL];
		uint[] sBox = state.SBox;
		uint index = 0u;
		while (index < 256u)
		{
			sBox[index] = index;
			index++;
		}
		uint offset = 0u;
		uint remaining = 256u;
		// Whole copies of the key are written while more than keyLength slots remain. For example,
		// keyLength 5 copies 51 times, leaving offset 255 and remaining 1, and the tail loop then
		// writes key[0] at 255. For keyLength 256 or more this loop is skipped and the tail copies
		// the first 256 key bytes.
		while (remaining > keyLength)
		{
			uint k = 0u;
			while (k < keyLength)
			{
				keyBytes[offset + k] = key[k];
				k++;
			}
			offset += keyLength;
			remaining -= keyLength;
		}
		uint rest = 0u;
		while (rest < remaining)
		{
			keyBytes[offset + rest] = key[rest];
			rest++;
		}
		index = 0u;
		uint j = 0u;
		while (index < 256u)
		{
			// j accumulates across the whole pass, and the modulo keeps it within 0 to 255.
			j = (j + sBox[index] + keyBytes[index]) % 256u;
			uint swap = sBox[index];
			sBox[index] = sBox[j];
			sBox[j] = swap;
			index++;
		}
		state.I = 0u;
		state.J = 0u;
		return CipherStatus.Success;
	}

	private static CipherStatus EncryptCore(CipherContext context, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		if (context.Header.Version != CipherAlgorithm2.Rc4)
		{
			return CipherStatus.UnsupportedVersion;
		}
		if (context.Header.Algorithm == CipherAlgorithm.None)
		{
			return CipherStatus.InvalidAlgorithm;
		}
		return Transform(context.State, input, inputOffset, count, output, outputOffset, outputLength);
	}

	private static CipherStatus Transform(Rc4State state, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
	{
		if (input == null)
		{
			return CipherStatus.NullArgument;
		}
		if (output == null)
		{
			return CipherStatus.NullArgument;
		}
		// A zero count is reported as an error rather than treated as a no-op, and outputLength
		// bounds count.
		if (0u >= count)
		{
			return CipherStatus.InvalidLength;
		}
		if (count > outputLength)
		{
			return CipherStatus.InvalidLength;
		}
		uint[] sBox = state.SBox;
		uint num = 0u;
		uint num2;
		uint num3;
		uint num4;
		while (num < count)
		{
			num2 = state.I;
			num3 = state.J;
			num2 = (num2 + 1u) % 256u;
			num3 = (num3 + sBox[num2]) % 256u;
			state.I = num2;
			state.J = num3;
			num4 = sBox[num2];
			sBox[num2] = sBox[num3];
			sBox[num3] = num4;
			// Example: sBox[I] = 200 and sBox[J] = 100 give 300 % 256 = 44, so the input byte is
			// XORed with sBox[44].
			num4 = (sBox[num2] + sBox[num3]) % 256u;
			output[outputOffset + num] = (byte)(input[inputOffset + num] ^ (byte)(sBox[num4] & 255u));
			num++;
		}
		return CipherStatus.Success;
	}

	/// <summary>
	/// Makes the same checks as EncryptCore and calls the same Transform, so applying it with the
	/// same key schedule and starting position restores the original bytes.
	/// </summary>
	private static CipherStatus DecryptCore(CipherContext context, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherStatus.NullArgument;
		}
		if (context.Header.Version != CipherAlgorithm2.Rc4)
		{
			return CipherStatus.UnsupportedVersion;
		}
		if (context.Header.Algorithm == CipherAlgorithm.None)
		{
			return CipherStatus.InvalidAlgorithm;
		}
		return Transform(context.State, input, inputOffset, count, output, outputOffset, outputLength);
	}
}
