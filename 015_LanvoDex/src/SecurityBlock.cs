/*
 * An abstract base holding the raw key, hash and salt bytes plus a payload header. Subclasses
 * decide through IsSupported whether salt is present and through ReadContent how the leading
 * header is checked.
 */
using System.IO;

internal abstract class SecurityBlock : BinaryRecord
{
	private byte[] keyBytes;

	private byte[] hashBytes;

	private byte[] saltBytes;

	private RecordHeaderData payload;

	internal byte[] KeyBytes
	{
		get
		{
			return keyBytes;
		}
		set
		{
			keyBytes = value;
		}
	}

	internal byte[] HashBytes
	{
		get
		{
			return hashBytes;
		}
		set
		{
			hashBytes = value;
		}
	}

	internal byte[] SaltBytes
	{
		get
		{
			return saltBytes;
		}
		set
		{
			saltBytes = value;
		}
	}

	internal RecordHeaderData Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	protected abstract bool IsSupported();

	protected abstract void ReadContent(BinaryReader reader);
}
