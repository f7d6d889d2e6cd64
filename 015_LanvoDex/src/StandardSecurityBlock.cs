/*
 * Reads and writes a security block in this order: a checked leading header, a payload header, a
 * 16-byte hash, an optional 16-byte salt, cipher settings, then key bytes. The key length is the
 * payload header's value minus a fixed size. Writing back-patches that value once the key length
 * is known.
 */
using System;
using System.IO;

internal class StandardSecurityBlock : SecurityBlock
{
	private CipherContext cipher;

	internal CipherContext Cipher
	{
		get
		{
			return cipher;
		}
	}

	internal StandardSecurityBlock()
	{
		Payload = new RecordHeaderData();
		cipher = new CipherContext();
	}

	public static RecordHeader CreateDefaultBlock()
	{
		RecordHeader header = new RecordHeader();
		header.SetVersion(0);
		header.AddInstance(980);
		header.AddInstance(981);
		header.SetType(61466);
		return header;
	}

	protected override void ReadPayload(BinaryReader reader)
	{
		this.ReadContent(reader);
		Payload.Deserialize(reader);
		HashBytes = reader.ReadBytes(16);
		if (IsSupported())
		{
			SaltBytes = reader.ReadBytes(16);
		}
		Cipher.Deserialize(reader);
		// For example, a value of 82 with index 981 gives 82 - 66 = 16 key bytes. Negative
		// lengths, oversized lengths, and lengths past the stream end throw before any key bytes
		// are read.
		long length = Payload.Value - GetFixedSize();
		if (length < 0 || length > int.MaxValue || (reader.BaseStream.CanSeek && length > reader.BaseStream.Length - reader.BaseStream.Position))
		{
			throw new Exception("");
		}
		KeyBytes = reader.ReadBytes((int)length);
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		RecordHeader header = CreateDefaultBlock();
		header.SetInstance(GetVersion());
		Payload = header.CreateHeader();
		long position = writer.BaseStream.Position;
		Payload.Serialize(writer);
		if (HashBytes != null)
		{
			writer.Write(HashBytes);
		}
		if (SaltBytes != null)
		{
			writer.Write(SaltBytes);
		}
		Cipher.Serialize(writer);
		long position2 = writer.BaseStream.Position;
		writer.Write(KeyBytes);
		long position3 = writer.BaseStream.Position;
		// Rewinds to rewrite the payload header with the key length plus the fixed size, then
		// returns to the end so that later writes follow the key.
		writer.BaseStream.Position = position;
		Payload.Value = position3 - position2 + GetFixedSize();
		Payload.Serialize(writer);
		writer.BaseStream.Position = position3;
	}

	protected virtual short GetVersion()
	{
		if (HashBytes != null)
		{
			if (SaltBytes != null)
			{
				return 981;
			}
		}
		return 980;
	}

	protected virtual int GetFixedSize()
	{
		if (Payload.Index != 980)
		{
			return 66;
		}
		return 50;
	}

	protected override bool IsSupported()
	{
		return Payload.Index == 981;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		if (!RecordHeader.Matches(CreateDefaultBlock(), reader))
		{
			throw new Exception("");
		}
	}
}
