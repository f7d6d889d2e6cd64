/*
 * Reads two lists whose sizes come from a declared byte length and a version. Subclasses decode
 * and encode each entry and item.
 */
using System.Collections;
using System.IO;

internal abstract class ListRecord2 : SerializableBase
{
	protected long declaredLength;

	protected ArrayList entries = new ArrayList();

	protected ArrayList items = new ArrayList();

	private long version;

	public long GetVersion()
	{
		return version;
	}

	public void SetVersion(long A_0)
	{
		version = A_0;
	}

	protected abstract object ReadEntry(BinaryReader A_0);

	protected abstract object ReadItem(BinaryReader A_0);

	protected abstract void WriteEntry(BinaryWriter A_0, object A_1);

	protected abstract void WriteItem(BinaryWriter A_0, object A_1);

	public ListRecord2(long A_0)
	{
		declaredLength = A_0;
	}

	public ListRecord2()
	{
	}

	protected override void SerializeBody(BinaryReader A_0)
	{
		// The count is n = (length - 4) / (4 + version). For example, length 28 and version 2 give
		// 24 / 6 = 4, so 5 entries are read and then 4 items.
		long num2 = (declaredLength - 4) / (4 + GetVersion());
		for (long num3 = 0L; num3 < num2 + 1; num3++)
		{
			entries.Add(ReadEntry(A_0));
		}
		if (GetVersion() > 0)
		{
			for (long num4 = 0L; num4 < num2; num4++)
			{
				items.Add(ReadItem(A_0));
			}
		}
	}

	/// <summary>
	/// Writes only the list contents, with no length or count, so declaredLength and version must
	/// still match them for a later read.
	/// </summary>
	protected override void SerializeBody(BinaryWriter A_0)
	{
		foreach (object item in entries)
		{
			WriteEntry(A_0, item);
		}
		foreach (object item2 in items)
		{
			WriteItem(A_0, item2);
		}
	}

	public virtual void SerializeText(string A_0)
	{
	}
}
