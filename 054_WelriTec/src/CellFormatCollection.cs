/*
 * ArrayList of CellFormat entries with a casting indexer, a linear key search and a deep copy that
 * clones every entry into a new collection.
 */
using WelriTec.Formatting;
using System.Collections;

internal class CellFormatCollection : ArrayList, ICellFormatCollection
{
	public new CellFormat this[int A_0]
	{
		get
		{
			return (CellFormat)base[A_0];
		}
		set
		{
			base[A_0] = value;
		}
	}

	/// <summary>
	/// Returns true on the first entry whose HasKey accepts the value, and false when the
	/// collection is empty or no entry matches.
	/// </summary>
	internal bool ContainsCellAt(int A_0)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].HasKey(A_0))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsSnapshot
	{
		get
		{
			return false;
		}
	}

	public ICellFormatCollection DeepCopy()
	{
		CellFormatCollection obj = new CellFormatCollection();
		for (int i = 0; i < Count; i++)
		{
			obj.Add(this[i].Clone());
		}
		return obj;
	}
}
