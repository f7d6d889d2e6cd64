/*
 * Each method returns a newly allocated array, so callers may change it freely. The arrays hold a
 * single byte 0 through 8, repeated one-byte values 1 and 0, or four 0xFF bytes. Nothing is shared
 * or cached between calls.
 */
using System.Security.Cryptography;
#pragma warning disable
internal struct ByteSequences
{
	internal byte[] ZeroedByteArray()
	{
		return new byte[1];
	}
	internal byte[] ByteOne()
	{
		return new byte[] { 0x01 };
	}
	internal byte[] ByteTwo()
	{
		return new byte[] { 0x02 };
	}
	internal byte[] ByteThree()
	{
		return new byte[] { 0x03 };
	}
	internal byte[] ByteFour()
	{
		return new byte[] { 0x04 };
	}
	internal byte[] ByteFive()
	{
		return new byte[] { 0x05 };
	}
	internal byte[] ByteSix()
	{
		return new byte[] { 0x06 };
	}
	internal byte[] ByteSeven()
	{
		return new byte[] { 0x07 };
	}
	internal byte[] ByteEight()
	{
		return new byte[] { 0x08 };
	}
	internal byte[] ByteOneCopy()
	{
		return new byte[] { 0x01 };
	}
	internal byte[] ZeroedByteArrayCopy()
	{
		return new byte[1];
	}
	internal byte[] MaxUInt32Bytes()
	{
		return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
	}
}
