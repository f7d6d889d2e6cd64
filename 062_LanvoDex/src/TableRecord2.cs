/*
 * Base for tables of child records. A count, a second 16-bit field and an element size come before
 * the children, and subclasses supply the child factory and the size to write. Reading appends the
 * children in order. Writing emits the current child count twice, then the subclass size, then
 * each child.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class TableRecord2 : BinaryRecord
{
	#region  Methods 

	protected override void ReadContent(BinaryReader reader)
	{
		ushort count = reader.ReadUInt16();
		reader.ReadUInt16();
		ushort size = reader.ReadUInt16();

		// Size 0xFFF0 marks children stored as pairs of 16-bit values. Each value is widened to 32
		// bits in a memory buffer so that the children parse their usual form; for example, bytes
		// 05 00 become 05 00 00 00.
		if (size == 0xFFF0)
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				using (BinaryWriter bufferWriter = new BinaryWriter(buffer))
				{
					for (int i = 0; i < count; i++)
					{
						bufferWriter.Write((uint)reader.ReadUInt16());
						bufferWriter.Write((uint)reader.ReadUInt16());
					}

					buffer.Seek(0, SeekOrigin.Begin);

					using (BinaryReader bufferReader = new BinaryReader(buffer))
					{
						for (int j = 0; j < count; j++)
						{
							BinaryRecord child = CreateChild();
							child.ReadFrom(bufferReader);
							this.GetChildren().Add(child);
						}
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				BinaryRecord child = CreateChild();
				child.ReadFrom(reader);
				this.GetChildren().Add(child);
			}
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write((ushort)this.GetChildren().Count);
		writer.Write((ushort)this.GetChildren().Count);
		writer.Write(ChildSize());

		foreach (BinaryRecord child in this.GetChildren())
		{
			child.WriteTo(writer);
		}
	}

	private ArrayList children = new ArrayList();

	#endregion

	#region  Properties 

	public ArrayList GetChildren()
	{
		return children;
	}

	public void SetChildren(ArrayList value)
	{
		children = value;
	}

	#endregion

	protected abstract BinaryRecord CreateChild();

	protected abstract ushort ChildSize();
}
