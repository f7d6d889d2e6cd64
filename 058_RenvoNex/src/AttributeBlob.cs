/*
 * Holds one attribute record (a level byte, a type token, a payload and a 16-bit length check) and
 * reads it from a binary stream or writes it to one. The read order and the write order of the
 * fields are the same.
 */
using System;
using System.IO;

internal sealed class AttributeBlob
{
	private const int LengthModulus = 65536;

	private AttributeTypeToken typeToken;

	private byte[] data;

	private int dataLength;

	private ushort lengthCheck;

	private AttributeLevel level;

	public AttributeBlob(BinaryReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// Fields are read in the same order that Save writes them: level, token, length, payload,
		// then check.
		level = (AttributeLevel)reader.ReadByte();
		typeToken = (AttributeTypeToken)reader.ReadUInt32();
		dataLength = reader.ReadInt32();
		data = reader.ReadBytes(dataLength);
		lengthCheck = reader.ReadUInt16();
	}

	public AttributeBlob(AttributeTypeToken typeToken, AttributeLevel level, byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		this.typeToken = typeToken;
		this.level = level;
		SetData(data);
	}

	public AttributeTypeToken GetTypeToken()
	{
		return typeToken;
	}

	public byte[] GetData()
	{
		return data;
	}

	public AttributeLevel GetTargetKind()
	{
		return level;
	}

	public void SetData(byte[] attrData)
	{
		if (attrData == null)
		{
			throw new ArgumentNullException("attrData");
		}
		// The caller's array is stored itself, not copied, so later changes to it show in GetData
		// and Save.
		data = attrData;
		dataLength = attrData.Length;
		// Only the low 16 bits of the length are kept. For example, a 70000-byte payload gives
		// 70000 % 65536 = 4464.
		lengthCheck = (ushort)(attrData.Length % LengthModulus);
	}

	public void Save(BinaryWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.Write((byte)level);
		writer.Write((uint)typeToken);
		writer.Write(dataLength);
		writer.Write(data);
		writer.Write(lengthCheck);
	}
}
