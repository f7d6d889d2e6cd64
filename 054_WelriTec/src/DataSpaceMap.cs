// Written from its callers (EncryptedStreamWriter.WriteDataSpaces, the docx Encrypt path): the
// \x06DataSpaces structures of an encrypted package (MS-OFFCRYPTO 2.1.5-2.1.9). The renderings of the writer
// (DocumentEncryptor.3, EncryptionHandler, AesStreamEncryptor, ArchiveEncryptor) give them other names; these follow the
// built caller where its name is free (DataSpaceMap = the data space definition, its list of transform names;
// ObjectWriter = the version stream; CryptoProviderEntry = a reference component) and DocumentDecryptor.2 (out) where
// the caller's name stands for a built class of another meaning (EntryDirectory = the data space map, TransformInfoHeader,
// EncryptionTransformInfo, which DocumentDecryptor.2.cs declares with the same members). Strings are length-prefixed
// UTF-16 padded to 4 bytes (UNICODE-LP-P4); the version stream's feature name is the one EncryptedPackageWriter.cs:112 writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal class DataSpaceMap
{
	private List<string> transformNames = new List<string>();

	private CipherUtility cipherUtil = new CipherUtility();

	internal List<string> GetTransformNames()
	{
		return transformNames;
	}

	internal void WriteTo(Stream stream)
	{
		cipherUtil.WriteInt32(stream, 8);
		cipherUtil.WriteInt32(stream, transformNames.Count);
		foreach (string name in transformNames)
		{
			WritePaddedString(stream, name);
		}
	}

	internal static int WritePaddedString(Stream stream, string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
		stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
		stream.Write(bytes, 0, bytes.Length);
		int padding = (4 - bytes.Length % 4) % 4;
		stream.Write(new byte[padding], 0, padding);
		return 4 + bytes.Length + padding;
	}

	// Read side (the decryptors DocumentDecryptor.3 and EncryptionHandler): MS-OFFCRYPTO 2.1.7.
	internal DataSpaceMap()
	{
	}

	internal DataSpaceMap(Stream stream)
	{
		byte[] buffer = new byte[4];
		int headerLength = cipherUtil.ReadInt32(stream, buffer);
		int count = cipherUtil.ReadInt32(stream, buffer);
		stream.Seek(headerLength - 8, SeekOrigin.Current);
		for (int i = 0; i < count; i++)
		{
			transformNames.Add(ReadPaddedString(stream));
		}
	}

	internal static string ReadPaddedString(Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		int length = BitConverter.ToInt32(buffer, 0);
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		byte[] bytes = new byte[length];
		stream.Read(bytes, 0, length);
		int padding = (4 - length % 4) % 4;
		stream.Seek(padding, SeekOrigin.Current);
		return Encoding.Unicode.GetString(bytes);
	}
}

[CLSCompliant(false)]
internal class EntryDirectory
{
	private List<DataSpaceMapEntry> entries = new List<DataSpaceMapEntry>();

	private CipherUtility cipherUtil = new CipherUtility();

	internal List<DataSpaceMapEntry> GetEntries()
	{
		return entries;
	}

	internal void WriteTo(Stream stream)
	{
		cipherUtil.WriteInt32(stream, 8);
		cipherUtil.WriteInt32(stream, entries.Count);
		foreach (DataSpaceMapEntry entry in entries)
		{
			entry.WriteTo(stream);
		}
	}

	// Read side: the DataSpaceMap stream, MS-OFFCRYPTO 2.1.6.
	internal EntryDirectory()
	{
	}

	internal EntryDirectory(Stream stream)
	{
		byte[] buffer = new byte[4];
		int headerLength = cipherUtil.ReadInt32(stream, buffer);
		int count = cipherUtil.ReadInt32(stream, buffer);
		stream.Seek(headerLength - 8, SeekOrigin.Current);
		for (int i = 0; i < count; i++)
		{
			entries.Add(new DataSpaceMapEntry(stream));
		}
	}
}

[CLSCompliant(false)]
internal class DataSpaceMapEntry
{
	private List<CryptoProviderEntry> components = new List<CryptoProviderEntry>();

	private string name = string.Empty;

	internal List<CryptoProviderEntry> GetComponents()
	{
		return components;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	internal void WriteTo(Stream stream)
	{
		MemoryStream body = new MemoryStream();
		body.Write(BitConverter.GetBytes(components.Count), 0, 4);
		foreach (CryptoProviderEntry component in components)
		{
			component.WriteTo(body);
		}
		DataSpaceMap.WritePaddedString(body, name);
		stream.Write(BitConverter.GetBytes((int)body.Length + 4), 0, 4);
		body.WriteTo(stream);
	}

	// Read side: MS-OFFCRYPTO 2.1.6.1.
	internal DataSpaceMapEntry()
	{
	}

	internal DataSpaceMapEntry(Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		long end = stream.Position - 4 + BitConverter.ToInt32(buffer, 0);
		stream.Read(buffer, 0, 4);
		int count = BitConverter.ToInt32(buffer, 0);
		for (int i = 0; i < count; i++)
		{
			stream.Read(buffer, 0, 4);
			components.Add(new CryptoProviderEntry(BitConverter.ToInt32(buffer, 0), DataSpaceMap.ReadPaddedString(stream)));
		}
		name = DataSpaceMap.ReadPaddedString(stream);
		stream.Position = end;
	}

	internal string GetName()
	{
		return name;
	}
}

[CLSCompliant(false)]
internal class CryptoProviderEntry
{
	private int type;

	private string name;

	internal CryptoProviderEntry(int type, string name)
	{
		this.type = type;
		this.name = name;
	}

	internal void WriteTo(Stream stream)
	{
		stream.Write(BitConverter.GetBytes(type), 0, 4);
		DataSpaceMap.WritePaddedString(stream, name);
	}
}

[CLSCompliant(false)]
internal class ObjectWriter
{
	private CipherUtility cipherUtil = new CipherUtility();

	internal void WriteTo(Stream stream)
	{
		DataSpaceMap.WritePaddedString(stream, "Microsoft.Container.DataSpaces");
		cipherUtil.WriteInt32(stream, 1);
		cipherUtil.WriteInt32(stream, 1);
		cipherUtil.WriteInt32(stream, 1);
	}
}

[CLSCompliant(false)]
internal class TransformInfoHeader
{
	private int transformType;

	private string transformId = string.Empty;

	private string transformName = string.Empty;

	private int readerVersion;

	private int updaterVersion;

	private int writerVersion;

	private CipherUtility cipherUtil = new CipherUtility();

	internal void SetTransformType(int value)
	{
		transformType = value;
	}

	internal void SetTransformId(string value)
	{
		transformId = value;
	}

	internal void SetTransformName(string value)
	{
		transformName = value;
	}

	internal void SetReaderVersion(int value)
	{
		readerVersion = value;
	}

	internal void SetUpdaterVersion(int value)
	{
		updaterVersion = value;
	}

	internal void SetWriterVersion(int value)
	{
		writerVersion = value;
	}

	internal void WriteTo(Stream stream)
	{
		MemoryStream id = new MemoryStream();
		int idLength = DataSpaceMap.WritePaddedString(id, transformId);
		cipherUtil.WriteInt32(stream, 8 + idLength);
		cipherUtil.WriteInt32(stream, transformType);
		id.WriteTo(stream);
		DataSpaceMap.WritePaddedString(stream, transformName);
		cipherUtil.WriteInt32(stream, readerVersion);
		cipherUtil.WriteInt32(stream, updaterVersion);
		cipherUtil.WriteInt32(stream, writerVersion);
	}

	// Read side: MS-OFFCRYPTO 2.1.8.
	internal TransformInfoHeader()
	{
	}

	internal TransformInfoHeader(Stream stream)
	{
		byte[] buffer = new byte[4];
		long start = stream.Position;
		int length = cipherUtil.ReadInt32(stream, buffer);
		transformType = cipherUtil.ReadInt32(stream, buffer);
		transformId = DataSpaceMap.ReadPaddedString(stream);
		stream.Position = start + length;
		transformName = DataSpaceMap.ReadPaddedString(stream);
		readerVersion = cipherUtil.ReadInt32(stream, buffer);
		updaterVersion = cipherUtil.ReadInt32(stream, buffer);
		writerVersion = cipherUtil.ReadInt32(stream, buffer);
	}
}

// EncryptionTransformInfo is the given class in DocumentDecryptor.2.cs (built for it).
