/*
 * Reads and writes a record made of a 16-bit child count, a second 16-bit word, 16-bit flags and
 * then the children. Subclasses choose the child type through CreateChild and supply the written
 * flags through GetFlags. Each child reads its own bytes through Read.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class ContainerRecord : SerializableBase
{
	private ArrayList children = new ArrayList();

	public ArrayList GetChildren()
	{
		return children;
	}

	public void SetChildren(ArrayList A_0)
	{
		children = A_0;
	}

	protected override void SerializeBody(BinaryReader A_0)
	{
		ushort num2 = A_0.ReadUInt16();
		A_0.ReadUInt16();
		ushort num3 = A_0.ReadUInt16();
		if (num3 != 65520)
		{
			for (int i = 0; i < num2; i++)
			{
				SerializableBase child = CreateChild();
				child.Read(A_0);
				GetChildren().Add(child);
			}
			return;
		}
		// With flags 65520, the input holds two 16-bit values per child. Each value is widened to
		// 32 bits in a buffer, so every child reads 8 bytes. For example, 0x0001, 0x0002 becomes
		// 01 00 00 00 02 00 00 00.
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int j = 0; j < num2; j++)
			{
				binaryWriter.Write((uint)A_0.ReadUInt16());
				binaryWriter.Write((uint)A_0.ReadUInt16());
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			for (int k = 0; k < num2; k++)
			{
				SerializableBase child = CreateChild();
				child.Read(binaryReader);
				GetChildren().Add(child);
			}
		}
	}

	protected override void SerializeBody(BinaryWriter A_0)
	{
		// The count goes into both leading words, and the reader ignores the second one.
		A_0.Write((ushort)GetChildren().Count);
		A_0.Write((ushort)GetChildren().Count);
		A_0.Write(GetFlags());
		foreach (SerializableBase item in GetChildren())
		{
			item.Write(A_0);
		}
	}

	protected abstract SerializableBase CreateChild();

	protected abstract ushort GetFlags();
}
