/*
 * Keeps a growable list of integers and serializes it as binary records with code 10. For each
 * item, WriteData emits an empty string, a 16-bit value of 256, the integer, and a trailing -1.
 * ProcessString reads the fields that follow the string in that same order and keeps only the
 * integer.
 */
using System.Collections;
using System.IO;
using System.Reflection;

[DefaultMember("Item")]
internal class IntRecordList : BinaryRecordBase
{
	private readonly ArrayList items = new ArrayList();

	[System.Runtime.CompilerServices.SpecialName]
	internal int Item(int A_0)
	{
		// Unboxes the stored object; an index outside the list makes ArrayList throw.
		return (int)items[A_0];
	}

	internal void Add(int A_0)
	{
		items.Add(A_0);
	}

	/// <summary>
	/// Ignores the string argument and discards the 16-bit field and the trailing Int32, so their
	/// values are never checked.
	/// </summary>
	protected override void ProcessString(string A_0, BinaryReader A_1)
	{
		A_1.ReadUInt16();
		int value = A_1.ReadInt32();
		items.Add(value);
		A_1.ReadInt32();
	}

	protected override int GetSize()
	{
		// Reports the item count, not a byte length.
		return items.Count;
	}

	protected override int GetCode()
	{
		return 10;
	}

	protected override void WriteData(BinaryWriter A_0)
	{
		foreach (int item in items)
		{
			WriteString(string.Empty, A_0);
			A_0.Write((short)256);
			A_0.Write(item);
			A_0.Write(-1);
		}
	}
}
