/*
 * Derives key and IV bytes from a password, salt, iteration count and hash algorithm name by
 * repeated hashing. DeriveBytes holds the whole scheme, and GenerateKey and GenerateIV only pass
 * it the static diversifier for their purpose. The setters must be called first, because
 * DeriveBytes reads algorithmName, salt, password and iterationCount straight from the fields.
 */
using System;
using System.Security.Cryptography;

	internal class CipherKeyGenerator
	{
		public enum Purpose
		{
			Key,
			IV
		}

		private static byte[] keyDiversifier;
		private static byte[] ivDiversifier;
		private string algorithmName;
		private int iterationCount;
		private byte[] password;
		private byte[] salt;
		public string GetAlgorithmName()
		{
			return algorithmName;
		}
		public void SetAlgorithmName(string name)
		{
			algorithmName = name;
		}
		public int GetIterationCount()
		{
			return iterationCount;
		}
		public void SetIterationCount(int count)
		{
			iterationCount = count;
		}
		public byte[] GetPassword()
		{
			return password;
		}
		public void SetPassword(byte[] value)
		{
			password = value;
		}
		public byte[] GetSalt()
		{
			return salt;
		}
		public void SetSalt(byte[] value)
		{
			salt = value;
		}
		/// <summary>
		/// Adds block, read as a big-endian number, plus one into the same-length slice of data at
		/// offset. The carry runs from the last byte toward the first, and any carry out of the
		/// first byte is dropped. For example, last bytes 0xFF and 0x01 give 0xFF+0x01+1=0x101,
		/// which stores 0x01 and carries 1.
		/// </summary>
		private void AddBlock(byte[] data, int offset, byte[] block)
		{
			int carry = (block[block.Length - 1] & 0xFF) + (data[offset + block.Length - 1] & 0xFF) + 1;
			data[offset + block.Length - 1] = (byte)carry;
			carry >>= 8;
			for (int index = block.Length - 2; index >= 0; index--)
			{
				carry += (block[index] & 0xFF) + (data[offset + index] & 0xFF);
				data[offset + index] = (byte)carry;
				carry >>= 8;
			}
		}
		private byte[] DeriveBytes(byte[] diversifier, int length)
		{
			string name = algorithmName.ToLower();
			HashAlgorithm hashAlgorithm;
			// The name is matched case-insensitively: "md5-15" selects CustomHashAlgorithm, and
			// any other name goes to HashAlgorithm.Create.
			if (name != null && name == "md5-15")
			{
				hashAlgorithm = new CustomHashAlgorithm();
			}
			else
			{
				hashAlgorithm = HashAlgorithm.Create(algorithmName);
			}
			int hashLength = hashAlgorithm.HashSize >> 3;
			int blockSize = 64;
			byte[] result = new byte[length];
			byte[] saltBlock;
			if (salt != null && salt.Length != 0)
			{
				// Salt is repeated to fill a whole number of 64-byte blocks, so 70 salt bytes give
				// 128 bytes; a null or empty salt adds nothing.
				saltBlock = new byte[blockSize * ((salt.Length + blockSize - 1) / blockSize)];
				for (int i = 0; i < saltBlock.Length; i++)
				{
					saltBlock[i] = salt[i % salt.Length];
				}
			}
			else
			{
				saltBlock = new byte[0];
			}
			byte[] passwordBlock;
			if (password != null && password.Length != 0)
			{
				passwordBlock = new byte[blockSize * ((password.Length + blockSize - 1) / blockSize)];
				for (int j = 0; j < passwordBlock.Length; j++)
				{
					passwordBlock[j] = password[j % password.Length];
				}
			}
			else
			{
				passwordBlock = new byte[0];
			}
			byte[] input = new byte[saltBlock.Length + passwordBlock.Length];
			Buffer.BlockCopy(saltBlock, 0, input, 0, saltBlock.Length);
			Buffer.BlockCopy(passwordBlock, 0, input, saltBlock.Length, passwordBlock.Length);
			byte[] block = new byte[blockSize];
			// The number of rounds covers length, rounded up: length 24 with a 16-byte hash takes
			// 2 rounds, and the last round copies only 8 bytes.
			int blockCount = (length + hashLength - 1) / hashLength;
			for (int k = 1; k <= blockCount; k++)
			{
				hashAlgorithm.TransformBlock(diversifier, 0, diversifier.Length, diversifier, 0);
				hashAlgorithm.TransformFinalBlock(input, 0, input.Length);
				byte[] hash = hashAlgorithm.Hash;
				hashAlgorithm.Initialize();
				// The counter starts at 1, so an iterationCount of N gives N hashes in all for N
				// of 1 or more.
				for (int n = 1; n != iterationCount; n++)
				{
					hash = hashAlgorithm.ComputeHash(hash, 0, hash.Length);
				}
				for (int l = 0; l < block.Length; l++)
				{
					block[l] = hash[l % hash.Length];
				}
				// The hash, repeated to 64 bytes, is added into every 64-byte block of input, so
				// the next round hashes a changed input.
				for (int m = 0; m < input.Length / blockSize; m++)
				{
					AddBlock(input, m * blockSize, block);
				}
				if (k != blockCount)
				{
					Buffer.BlockCopy(hash, 0, result, (k - 1) * hashLength, hash.Length);
				}
				else
				{
					Buffer.BlockCopy(hash, 0, result, (k - 1) * hashLength, result.Length - (k - 1) * hashLength);
				}
			}
			return result;
		}
		public byte[] GenerateKey(int length)
		{
			return DeriveBytes(keyDiversifier, length);
		}
		public byte[] GenerateIV(int length)
		{
			return DeriveBytes(ivDiversifier, length);
		}
		/// <summary>
		/// Both diversifiers are empty, so each round hashes only the salt and password input.
		/// </summary>
		static CipherKeyGenerator()
		{
			keyDiversifier = new byte[0];
			ivDiversifier = new byte[0];
		}
	}
