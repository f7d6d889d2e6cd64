/*
 * Keeps sorted long keys paired with RecordList values, where each value serves lookups from its
 * key up to the next key, so a saved or loaded table holds one more key than values. The
 * constructor registers the table with its IndexContainer. Save writes each RecordList to the
 * xsv() stream and records its start offset in an IndexRecord; Load reads that record and seeks
 * the xss() stream to each offset.
 */
using System.Collections;
using System.IO;

internal class IndexTable2 : IndexBase
{
	private ArrayList keys;

	private ArrayList values;

	private bool merged;

	public IndexTable2(IndexContainer A_0)
	{
		Keys = new ArrayList();
		Values = new ArrayList();
		A_0.agbs().Add(this);
	}

	public ArrayList Values
	{
		get
		{
			return values;
		}
		set
		{
			values = value;
		}
	}

	public ArrayList Keys
	{
		get
		{
			return keys;
		}
		set
		{
			keys = value;
		}
	}

	public override bool Equals3(object A_0)
	{
		IndexTable2 other = A_0 as IndexTable2;
		if (other != null)
		{
			int num = 0;
			while (num < Keys.Count)
			{
				long num2 = (long)Keys[num];
				if (num2.Equals(other.Keys[num]))
				{
					num++;
					continue;
				}
				return false;
			}
			for (int num3 = 0; num3 < Values.Count; num3++)
			{
				if (!Values[num3].Equals(other.Values[num3]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	private void ClearEntries()
	{
		Keys.Clear();
		Values.Clear();
	}

	public ArrayList GetKeys()
	{
		return Keys;
	}

	internal RecordList Find(long A_0)
	{
		int num = Keys.BinarySearch(A_0);
		if (num < 0)
		{
			// A miss returns the complement of the insertion point, and subtracting one picks the
			// last key below A_0: keys {0, 10, 20} with A_0 = 15 give ~(-3) - 1 = 1.
			num = ~num - 1;
		}
		return (RecordList)Values[num];
	}

	public void Add2(RecordList A_0, long A_1)
	{
		Values.Add(A_0);
		// Runs at most once: with keys {k0, 1} and values {v0}, adding v1 under key 5 drops v0 and
		// key 1, leaving keys {k0, 5} and values {v1}.
		if (!merged && Keys.Count == 2 && (long)Keys[1] == 1)
		{
			Keys.RemoveAt(1);
			Values.RemoveAt(0);
			merged = true;
		}
		Keys.Add(A_1);
	}

	public void Save(IndexFile A_0)
	{
		IndexRecord indexRecord = new IndexRecord(0L);
		int num = 0;
		while (num < Values.Count)
		{
			indexRecord.abtj().Add(Keys[num]);
			// The offset taken before serializing is what Load later passes back through
			// GetRevision to position the reader.
			long position = A_0.xsv().BaseStream.Position;
			((RecordList)Values[num]).__n06de973bb45531d52cdbd483(A_0.xsv());
			HeaderRecord2 header = new HeaderRecord2();
			header.SetRevision((int)position);
			indexRecord.abtk().Add(header);
			num++;
		}
		// The trailing key closes the range of the last value.
		indexRecord.abtj().Add(Keys[Keys.Count - 1]);
		A_0.xsq((RecordBase)indexRecord);
	}

	public void Load(IndexFile A_0)
	{
		ClearEntries();
		A_0.xsq().BaseStream.Seek(A_0.xsw().abwj, SeekOrigin.Begin);
		int num = 0;
		IndexRecord indexRecord = new IndexRecord(A_0.xsw().abwk);
		indexRecord.__n5feceb66ffc86f38d952786c(A_0.xsq());
		// Stops one short of the key count because the final key has no RecordList.
		while (num < indexRecord.abtj().Count - 1)
		{
			A_0.xss().BaseStream.Position = ((HeaderRecord2)indexRecord.abtk()[num]).GetRevision();
			RecordList item = new RecordList();
			item.__n5feceb66ffc86f38d952786c(A_0.xss());
			Values.Add(item);
			Keys.Add(indexRecord.abtj()[num]);
			num++;
		}
		Keys.Add(indexRecord.abtj()[indexRecord.abtj().Count - 1]);
	}
}
