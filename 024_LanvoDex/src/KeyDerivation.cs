/*
 * Derives key and IV bytes from a password and salt by iterated hashing. Derive repeats the
 * password and the salt into buffers sized to multiples of 64 bytes, hashes the diversifier
 * followed by that input, and rehashes the digest Iterations-1 times. It then folds the digest
 * back into every 64-byte chunk of the input with Adjust before producing the next output block.
 * GetKey and GetIV differ only in the static diversifier they pass. HashName, Iterations, Salt and
 * Password must be set before either is called.
 */
using System;
using System.Security.Cryptography;

using LanvoDex.Actions;

internal class KeyDerivation
{
	static byte[] _keyDiversifier;
	static byte[] _ivDiversifier;

	string _hashName;
	int _iterations;
	byte[] _salt;
	byte[] _password;

	public string HashName
	{
		get { return _hashName; }
		set { _hashName = value; }
	}

	public int Iterations
	{
		get { return _iterations; }
		set { _iterations = value; }
	}

	public byte[] Salt
	{
		get { return _salt; }
		set { _salt = value; }
	}

	public byte[] Password
	{
		get { return _password; }
		set { _password = value; }
	}

	/// <summary>
	/// Adds block plus one into the block-sized slice of data at offset, treating both as
	/// big-endian unsigned integers and dropping the final carry; e.g. last bytes 0xFF and 0x01
	/// give 255+1+1=257, storing 0x01 and carrying 1 into the next byte.
	/// </summary>
	void Adjust(byte[] data, int offset, byte[] block)
	{
		int carry = (block[block.Length - 1] & 255) + (data[offset + block.Length - 1] & 255) + 1;
		data[offset + block.Length - 1] = (byte)carry;
		carry >>= 8;

		for (int i = block.Length - 2; i >= 0; i--)
		{
			carry += (block[i] & 255) + (data[offset + i] & 255);
			data[offset + i] = (byte)carry;
			carry >>= 8;
		}
	}

	byte[] Derive(byte[] diversifier, int size)
	{
		HashAlgorithm hash;
		// A name matching this string selects PdfHashAlgorithm; any other name goes to
		// HashAlgorithm.Create.
		if (_hashName.ToLower() == PdfNamedAction.b("", 14))
			hash = new PdfHashAlgorithm();
		else
			hash = HashAlgorithm.Create(_hashName);

		int hashLength = hash.HashSize >> 3;
		// Input is handled in 64-byte units, whatever the hash's own output length.
		int blockLength = 64;
		byte[] result = new byte[size];

		byte[] passwordBlock;
		if (_password != null && _password.Length != 0)
		{
			// Rounds the length up to a multiple of 64 and fills it by repeating the password, so
			// 10 bytes become 64 and 70 become 128; a null or empty password contributes nothing.
			passwordBlock = new byte[blockLength * ((_password.Length + blockLength - 1) / blockLength)];
			for (int i = 0; i != passwordBlock.Length; i++)
				passwordBlock[i] = _password[i % _password.Length];
		}
		else
		{
			passwordBlock = new byte[0];
		}

		byte[] saltBlock;
		if (_salt != null && _salt.Length != 0)
		{
			saltBlock = new byte[blockLength * ((_salt.Length + blockLength - 1) / blockLength)];
			for (int i = 0; i != saltBlock.Length; i++)
				saltBlock[i] = _salt[i % _salt.Length];
		}
		else
		{
			saltBlock = new byte[0];
		}

		byte[] input = new byte[passwordBlock.Length + saltBlock.Length];
		Buffer.BlockCopy(passwordBlock, 0, input, 0, passwordBlock.Length);
		Buffer.BlockCopy(saltBlock, 0, input, passwordBlock.Length, saltBlock.Length);

		byte[] block = new byte[blockLength];
		// Number of digests needed, rounded up: a 20-byte hash and size 32 need 2.
		int blockCount = (size + hashLength - 1) / hashLength;

		for (int n = 1; n <= blockCount; n++)
		{
			hash.TransformBlock(diversifier, 0, diversifier.Length, diversifier, 0);
			hash.TransformFinalBlock(input, 0, input.Length);
			byte[] digest = hash.Hash;
			// Resets the hash so the next output block starts from a fresh state.
			hash.Initialize();

			// Iterations counts the first hash, so 1 means no rehashing; the loop expects a value
			// of at least 1.
			for (int p = 1; p != _iterations; p++)
				digest = hash.ComputeHash(digest, 0, digest.Length);

			for (int r = 0; r != block.Length; r++)
				block[r] = digest[r % digest.Length];

			// Each 64-byte chunk of input is changed in place, so the next output block hashes
			// different input.
			for (int s = 0; s != input.Length / blockLength; s++)
				Adjust(input, s * blockLength, block);

			if (n != blockCount)
				Buffer.BlockCopy(digest, 0, result, (n - 1) * hashLength, digest.Length);
			else
				Buffer.BlockCopy(digest, 0, result, (n - 1) * hashLength, result.Length - (n - 1) * hashLength);
		}

		return result;
	}

	public byte[] GetKey(int size)
	{
		return Derive(_keyDiversifier, size);
	}

	public byte[] GetIV(int size)
	{
		return Derive(_ivDiversifier, size);
	}

	public KeyDerivation()
	{
	}

	static KeyDerivation()
	{
		_keyDiversifier = new byte[] { };
		_ivDiversifier = new byte[] { };
	}

	public enum Purpose
	{
		Key = 0,
		IV = 1,
	}
}
