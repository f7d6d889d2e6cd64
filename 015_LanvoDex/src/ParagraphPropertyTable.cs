/*
 * Keeps paragraph property runs as three parallel lists: sorted start positions, one index per
 * run, and a deduplicated list of PapxEntry objects that the indexes point into. After Load,
 * Positions holds one more item than Indexes, the end of the last run. Load fills the lists from a
 * PlcfIndex and its 512-byte pages, and Save writes them back as such pages plus a new PlcfIndex
 * record. SetEntryAt, Add and ReplaceLast edit runs while sharing equal entries, and GetEntryAt
 * finds the run covering a position.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ParagraphPropertyTable : ObjectBase
{
	private readonly ArrayList positions;

	private readonly ArrayList indexes;

	private readonly ArrayList entries;

	private readonly TextLayout layout;

	/// <summary>
	/// While true, the next Add overwrites in place instead of appending.
	/// </summary>
	internal bool isEmpty = true;

	public ParagraphPropertyTable(TextLayout layout)
	{
		this.positions = new ArrayList();
		this.indexes = new ArrayList();
		this.entries = new ArrayList();
		this.layout = layout;
		layout.Runs().Add(this);
	}

	internal ArrayList Positions
	{
		get
		{
			return this.positions;
		}
	}

	internal ArrayList Indexes
	{
		get
		{
			return this.indexes;
		}
	}

	internal ArrayList Entries
	{
		get
		{
			return this.entries;
		}
	}

	/// <summary>
	/// Compares all three lists item by item in order; entries use PapxEntry.Equals.
	/// </summary>
	public override bool Equals(object obj)
	{
		ParagraphPropertyTable other = obj as ParagraphPropertyTable;
		if (other == null)
		{
			return false;
		}
		if (this.Positions.Count != other.Positions.Count || this.Entries.Count != other.Entries.Count || this.Indexes.Count != other.Indexes.Count)
		{
			return false;
		}
		for (int i = 0; i < this.Positions.Count; i++)
		{
			long position = (long)this.Positions[i];
			if (!position.Equals(other.Positions[i]))
			{
				return false;
			}
		}
		for (int j = 0; j < this.Entries.Count; j++)
		{
			if (!this.Entries[j].Equals(other.Entries[j]))
			{
				return false;
			}
		}
		for (int k = 0; k < this.Indexes.Count; k++)
		{
			int index = (int)this.Indexes[k];
			if (!index.Equals(other.Indexes[k]))
			{
				return false;
			}
		}
		return true;
	}

	private void Clear()
	{
		this.Positions.Clear();
		this.Indexes.Clear();
		this.Entries.Clear();
	}

	public ArrayList GetPositions()
	{
		return this.Positions;
	}

	/// <summary>
	/// Two bytes plus each sprm's Size, so three 3-byte sprms give 11.
	/// </summary>
	public static short ComputeSize(PapxEntry entry)
	{
		short size = 2;
		foreach (SprmRecord sprm in entry.ytg())
		{
			size += sprm.Size;
		}
		return size;
	}

	/// <summary>
	/// The scan never stops early, so among several equal entries the last match wins; otherwise
	/// ArrayList.Add returns the new index.
	/// </summary>
	private int GetOrAddEntry(PapxEntry entry)
	{
		int index = -1;
		for (int i = 0; i < this.Entries.Count; i++)
		{
			if (entry.Equals(this.Entries[i]))
			{
				index = i;
			}
		}
		if (index == -1)
		{
			index = this.Entries.Add(entry);
		}
		return index;
	}

	public void SetEntryAt(long position, PapxEntry entry)
	{
		// Positions must stay sorted for BinarySearch; a position already present only gets its
		// entry index replaced.
		int index = this.Positions.BinarySearch(position);
		if (index < 0)
		{
			// Not found: insert at the complement's slot. Entries at the same index
			// move one place along.
			index = ~index;
			this.Positions.Insert(index, position);
			this.Indexes.Insert(index, this.GetOrAddEntry(entry));
			return;
		}
		this.Indexes[index] = this.GetOrAddEntry(entry);
	}

	internal PapxEntry GetEntryAt(long position)
	{
		int index = this.Positions.BinarySearch(position);
		if (index < 0)
		{
			// ~index is the first larger position, so one less picks the run starting before it:
			// positions 0,10,20 and search 15 give run 1. A position below the first gives -1.
			index = ~index - 1;
		}
		return (PapxEntry)this.Entries[(int)this.Indexes[index]];
	}

	public void Save(DocumentStreams streams)
	{
		PlcfIndex plcf = new PlcfIndex(0L);
		Hashtable offsets = new Hashtable();
		ArrayList pageIndexes = new ArrayList();
		short pageSize = 0;
		MemoryStream papxStream = new MemoryStream();
		FkpBuilder fkp = new FkpBuilder();
		for (int i = 0; i < this.Indexes.Count; i++)
		{
			short size = 0;
			if (!offsets.Contains(this.Indexes[i]))
			{
				size = ComputeSize((PapxEntry)this.Entries[(int)this.Indexes[i]]);
			}
			// Entries over 450 bytes go to the cache stream, prefixed by size minus 2, and are
			// replaced in Entries by an entry holding one sprmPHugePapx sprm with their stream
			// position, so later runs with that index use the small entry.
			if (size > 450)
			{
				int hugePosition = (int)streams.CacheWriter().BaseStream.Position;
				PapxEntry hugeEntry = (PapxEntry)this.Entries[(int)this.Indexes[i]];
				streams.CacheWriter().Write((short)(size - 2));
				hugeEntry.ytd = true;
				hugeEntry.__n353767b239099863e13ca954(streams.CacheWriter());
				PapxEntry reference = new PapxEntry();
				reference.yti(0);
				reference.ytg().Add(SprmFactory.pkm(SprmEnum.sprmPHugePapx, hugePosition));
				this.Entries[(int)this.Indexes[i]] = reference;
				size = ComputeSize(reference);
			}
			// Each run costs 17 bytes, plus for an entry not yet on this page its size and 2 more
			// if odd or 1 if even: size 7 and size 8 both give 26.
			short required = 17;
			if (size != 0)
			{
				required += size;
				if (size % 2 != 0)
				{
					required += 2;
				}
				else
				{
					required++;
				}
			}
			// If the run would push the page past 511 bytes but fits on an empty page, the page is
			// closed with this run's position as its end, page state is reset and i steps back to
			// retry the run; a run too big even alone gets no page break.
			if (pageSize + required + 5 > 511 && required + 5 <= 511)
			{
				fkp.ssd().Add(this.layout.uha((long)this.Positions[i]));
				WritePage(streams.SecondaryWriter(), plcf, offsets, pageIndexes, papxStream, fkp);
				pageIndexes.Clear();
				offsets.Clear();
				pageSize = 0;
				papxStream = new MemoryStream();
				fkp = new FkpBuilder();
				i--;
				continue;
			}
			if (size != 0)
			{
				BinaryWriter writer = new BinaryWriter(papxStream);
				// Papx data starts on even offsets, so a pad byte comes first when needed.
				if (papxStream.Position % 2L != 0L)
				{
					ByteUtils.WriteByte(writer, (short)0);
				}
				long offset = papxStream.Position;
				// Odd size 7 writes the single byte 4; even size 8 writes 0 then 4.
				if (size % 2 != 0)
				{
					ByteUtils.WriteByte(writer, (short)((size >> 1) + 1));
				}
				else
				{
					ByteUtils.WriteByte(writer, (short)0);
					ByteUtils.WriteByte(writer, (short)(size >> 1));
				}
				((PapxEntry)this.Entries[(int)this.Indexes[i]]).__n353767b239099863e13ca954(writer);
				// Later runs on this page with the same index reuse these bytes through offsets.
				offsets[this.Indexes[i]] = offset;
			}
			fkp.ssd().Add(this.layout.uha((long)this.Positions[i]));
			pageIndexes.Add(this.Indexes[i]);
			pageSize = (short)(pageIndexes.Count * 17 + papxStream.Length + 1L);
		}
		// The last page is closed with the end position of the last run.
		if (pageSize < 511)
		{
			fkp.ssd().Add(this.layout.uha((long)this.Positions[this.Positions.Count - 1]));
			WritePage(streams.SecondaryWriter(), plcf, offsets, pageIndexes, papxStream, fkp);
		}
		streams.WriteRecord((RecordBase2)plcf);
	}

	/// <summary>
	/// Writes one page at the writer's position: FKP data, papx bytes from an even offset past 17
	/// bytes per run plus 4, then records the page and its boundaries in plcf.
	/// </summary>
	private static void WritePage(BinaryWriter writer, PlcfIndex plcf, Hashtable offsets, ArrayList pageIndexes, MemoryStream papxStream, FkpBuilder fkp)
	{
		long start = writer.BaseStream.Position;
		fkp.ssd((short)pageIndexes.Count);
		int offset = pageIndexes.Count * 17 + 4;
		if (offset % 2 != 0)
		{
			offset++;
		}
		for (int i = 0; i < pageIndexes.Count; i++)
		{
			FcKeyEntry key = new FcKeyEntry();
			// Keys are word offsets in the page: 3 runs give 55 rounded to 56, and papx at offset
			// 10 gets (10+56)/2=33.
			key.plv((short)(((long)offsets[pageIndexes[i]] + offset) / 2L));
			fkp.ssc().Add(key);
		}
		fkp.__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = start + offset;
		writer.Write(papxStream.ToArray());
		// The next page starts 512 bytes on; start>>9 is the page number when start is a multiple
		// of 512.
		writer.BaseStream.Position = start + 512L;
		PageReference page = new PageReference();
		page.uek((int)(start >> 9));
		plcf.adir().Add(page);
		// plcf gets the first page's first boundary once, then each page's last boundary.
		if (plcf.adiq().Count == 0)
		{
			plcf.adiq().Add(fkp.ssd()[0]);
		}
		plcf.adiq().Add(fkp.ssd()[fkp.ssd().Count - 1]);
	}

	private int IndexOfEntry(PapxEntry entry)
	{
		for (int i = 0; i < this.Entries.Count; i++)
		{
			if (this.Entries[i].Equals(entry))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The first call after construction overwrites entry 0 and position 1, which must already
	/// exist; later calls append a run and reuse an equal entry.
	/// </summary>
	public void Add(PapxEntry entry, long position)
	{
		if (this.isEmpty)
		{
			this.Entries[0] = entry;
			this.Positions[1] = position;
			this.isEmpty = false;
			return;
		}
		int index = this.IndexOfEntry(entry);
		if (index == -1)
		{
			index = this.Entries.Add(entry);
		}
		this.Indexes.Add(index);
		this.Positions.Add(position);
	}

	/// <summary>
	/// The last item of Entries, not necessarily the entry of the last run.
	/// </summary>
	internal PapxEntry LastEntry()
	{
		return (PapxEntry)this.Entries[this.Entries.Count - 1];
	}

	internal void SetLastPosition(long position)
	{
		this.Positions[this.Positions.Count - 1] = position;
	}

	/// <summary>
	/// Adds the last run's sprms to the given entry, changing it, then points the last run at an
	/// equal stored entry or the new one; the old entry stays in Entries.
	/// </summary>
	public void ReplaceLast(PapxEntry entry)
	{
		PapxEntry last = (PapxEntry)this.Entries[(int)this.Indexes[this.Indexes.Count - 1]];
		foreach (SprmRecord sprm in last.ytg())
		{
			entry.ytg().Add(sprm);
		}
		int index = this.IndexOfEntry(entry);
		if (index == -1)
		{
			index = this.Entries.Add(entry);
		}
		this.Indexes.RemoveAt(this.Indexes.Count - 1);
		this.Indexes.Add(index);
	}

	/// <summary>
	/// Reads the PlcfIndex at rbk in the primary stream, then each page from the secondary stream
	/// at page number times 512.
	/// </summary>
	public void Load(DocumentStreams streams)
	{
		this.Clear();
		streams.PrimaryReader().BaseStream.Seek(streams.RecordSet().rbk, SeekOrigin.Begin);
		PlcfIndex plcf = new PlcfIndex(streams.RecordSet().rbl);
		plcf.__n5feceb66ffc86f38d952786c(streams.PrimaryReader());
		long lastPosition = 0L;
		foreach (PageReference page in plcf.adir())
		{
			long pageStart = page.uek() * 512;
			streams.SecondaryReader().BaseStream.Position = pageStart;
			FkpBuilder fkp = new FkpBuilder();
			fkp.__n5feceb66ffc86f38d952786c(streams.SecondaryReader());
			Hashtable offsets = new Hashtable();
			// A page with n+1 boundaries holds n runs; only the final page's last boundary is
			// added after the loop.
			for (int i = 0; i < fkp.ssd().Count - 1; i++)
			{
				this.Positions.Add(this.layout.ugz((long)fkp.ssd()[i]));
				// plv 33 on page 2 means byte 1024+66=1090; runs with the same key share one
				// index.
				long key = pageStart + ((FcKeyEntry)fkp.ssc()[i]).plv() * 2;
				if (offsets.ContainsKey(key))
				{
					this.Indexes.Add(offsets[key]);
					continue;
				}
				streams.SecondaryReader().BaseStream.Position = key;
				ValueRecord record = new ValueRecord();
				record.__n5feceb66ffc86f38d952786c(streams.SecondaryReader());
				int index = this.IndexOfEntry(record.ogn);
				if (index == -1)
				{
					index = this.Entries.Add(record.ogn);
				}
				offsets.Add(key, index);
				this.Indexes.Add(index);
			}
			lastPosition = (long)fkp.ssd()[fkp.ssd().Count - 1];
		}
		this.Positions.Add(this.layout.ugz(lastPosition));
	}
}
