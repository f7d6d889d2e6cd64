/*
 * Wraps another stream and sends each Read or Write call through an ICryptor as one block. The
 * mode given at construction fixes the direction: a decrypting instance only reads, and an
 * encrypting one only writes. Length, position and seeking are not supported.
 */
using LanvoDex.General.Paper.Base.Zip;
using System;
using System.IO;

internal class CryptoStream2 : Stream
{
	private readonly ICryptor cryptor;

	private readonly CryptoMode mode;

	private readonly Stream baseStream;

	public CryptoStream2(Stream stream, ICryptor cryptor, CryptoMode mode)
	{
		this.cryptor = cryptor;
		baseStream = stream;
		this.mode = mode;
	}

	public override bool CanRead
	{
		get
		{
			return mode == CryptoMode.Decrypt;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return mode == CryptoMode.Encrypt;
		}
	}

	public override long Length
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotImplementedException();
		}
		set
		{
			throw new NotImplementedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (mode == CryptoMode.Encrypt)
		{
			throw new NotImplementedException();
		}
		// Decrypts only the num bytes the base stream actually returned, then copies them to
		// buffer starting at offset.
		byte[] array = new byte[count];
		int num = baseStream.Read(array, 0, count);
		byte[] array2 = cryptor.DecryptBlock(array, num);
		for (int i = 0; i < num; i++)
		{
			buffer[offset + i] = array2[i];
		}
		return num;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (mode == CryptoMode.Decrypt)
		{
			throw new NotImplementedException();
		}
		if (count == 0)
		{
			return;
		}
		// With a zero offset the caller's array is used directly. Otherwise the slice is copied so
		// the block starts at index 0.
		byte[] buffer2 = ((offset == 0) ? buffer : new byte[count]);
		if (offset != 0)
		{
			for (int i = 0; i < count; i++)
			{
				buffer2[i] = buffer[offset + i];
			}
		}
		byte[] array = cryptor.EncryptBlock(buffer2, count);
		// The whole encrypted result is written, so its length may differ from count.
		baseStream.Write(array, 0, array.Length);
	}

	public override void Flush()
	{
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotImplementedException();
	}

	public override void SetLength(long value)
	{
		throw new NotImplementedException();
	}
}
