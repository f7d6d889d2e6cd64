/*
 * Wraps an MD5 provider for hashing in one call through ComputeDigest or in steps: AddBlock as
 * often as needed, then AddFinalBlock, then read Digest; Reset starts a new hash.
 */
using System.Security.Cryptography;

internal class Md5Hasher3
{
	private MD5 md5 = null;

	public Md5Hasher3()
	{
		md5 = new MD5CryptoServiceProvider();
	}

	public void Reset()
	{
		md5.Initialize();
	}

	public void AddBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
	{
		md5.TransformBlock(input, offset, count, output, outputOffset);
	}

	public void AddFinalBlock(byte[] input, int offset, int count)
	{
		md5.TransformFinalBlock(input, offset, count);
	}

	public byte[] Digest
	{
		get
		{
			return md5.Hash;
		}
	}

	public byte[] ComputeDigest(byte[] data)
	{
		return md5.ComputeHash(data);
	}
}
