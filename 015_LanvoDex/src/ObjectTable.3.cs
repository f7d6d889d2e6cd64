/*
 * Defining TRACE keeps the Trace.WriteLine calls in TraceSprm compiled in, since Trace methods are
 * conditional on that symbol. The table maps sorted text positions to shared SprmGroup property
 * sets: Keys holds the positions, Slots holds a parallel index into Items, and Items holds each
 * distinct group once. Set and Append add entries, and FindItem and the range methods look them
 * up. Load rebuilds all three lists from 512-byte pages in the secondary stream. Write packs them
 * back into such pages and records each page's sector and boundary keys in an ObjectListRecord.
 */
#define TRACE

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class ObjectTable : ObjectBase
{
	public ObjectTable(TextLayout layout)
	{
		this.Serializer = new TableSerializer();
		this.ytp = new NameTable();
		this.IsFresh = true;
		this.keys = new ArrayList();
		this.slots = new ArrayList();
		this.items = new ArrayList();
		this.layout = layout;
		// Registers the table with the layout it converts positions through.
		layout.Runs.Add(this);
	}

	internal ArrayList Keys
	{
		get
		{
			return keys;
		}
	}

	internal ArrayList Slots
	{
		get
		{
			return slots;
		}
	}

	internal ArrayList Items
	{
		get
		{
			return items;
		}
	}

	/// <summary>
	/// Keys holds boxed longs, so the search value must be a long; comparing Int64 with a boxed int
	/// would throw. On a miss, ~index - 1 picks the nearest key below. For example, with keys
	/// [0,10,20], position 15 gives ~2, so slot 1 is used.
	/// </summary>
	internal SprmGroup FindItem(int position)
	{
		int index = this.Keys.BinarySearch((long)position);
		if (index >= 0)
		{
			return (SprmGroup)this.items[(int)this.slots[index]];
		}
		else
		{
			return (SprmGroup)this.items[(int)this.slots[~index - 1]];
		}
	}

	internal SprmGroup[] GetItemsInRange(long start, long end)
	{
		// The first index is the key at or before start. For example, with keys [0,10,20,30],
		// start 5 gives ~1 - 1 = 0.
		long first = this.Keys.BinarySearch(start);
		if (first < 0L)
		{
			first = ~first - 1L;
		}
		// The last index is end's own index, or its insertion point, and the loop stops before it.
		// With end 25 it is 3, so the result is the items for slots 0 to 2.
		long last = this.Keys.BinarySearch(end);
		if (last < 0L)
		{
			last = ~last;
		}
		ArrayList arrayList = new ArrayList();
		for (long index = first; index < last; index += 1L)
		{
			arrayList.Add(this.items[(int)this.slots[(int)index]]);
		}
		return (SprmGroup[])arrayList.ToArray(typeof(SprmGroup));
	}

	internal long[] GetKeysInRange(long start, long end)
	{
		long first = this.Keys.BinarySearch(start);
		if (first < 0L)
		{
			first = ~first - 1L;
		}
		long last = this.Keys.BinarySearch(end);
		if (last < 0L)
		{
			last = ~last;
		}
		ArrayList arrayList = new ArrayList();
		// Unlike GetItemsInRange, this loop includes the key at last, so it returns the closing
		// boundary key as well.
		for (long index = first; index <= last; index += 1L)
		{
			arrayList.Add(this.Keys[(int)index]);
		}
		return (long[])arrayList.ToArray(typeof(long));
	}

	private void Reset()
	{
		this.Keys.Clear();
		this.Slots.Clear();
		this.Items.Clear();
	}

	public ArrayList GetKeys()
	{
		return this.Keys;
	}

	/// <summary>
	/// Two tables are equal only when all three lists have the same counts and the same elements in
	/// the same order.
	/// </summary>
	public override bool Equals2(object obj)
	{
		ObjectTable other = obj as ObjectTable;
		if (other == null)
		{
			return false;
		}
		if (this.Keys.Count != other.Keys.Count || this.Slots.Count != other.Slots.Count || this.Items.Count != other.Items.Count)
		{
			return false;
		}
		for (int i = 0; i < this.Keys.Count; i++)
		{
			long key = (long)this.Keys[i];
			if (!key.Equals(other.Keys[i]))
			{
				return false;
			}
		}
		for (int i2 = 0; i2 < this.Slots.Count; i2++)
		{
			int slot = (int)this.Slots[i2];
			if (!slot.Equals(other.Slots[i2]))
			{
				return false;
			}
		}
		for (int i3 = 0; i3 < this.Items.Count; i3++)
		{
			if (!this.Items[i3].Equals(other.Items[i3]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A record's size is its payload length plus 2 bytes.
	/// </summary>
	public static short GetSprmSize(SprmRecord sprm)
	{
		return (short)(sprm.get_Payload().Length + 2);
	}

	/// <summary>
	/// The group size starts at 1 and adds each record's size. For example, payloads of 1 and 3
	/// bytes give 1 + 3 + 5 = 9.
	/// </summary>
	public static short GetTotalSize(SprmGroup group)
	{
		short total = 1;
		foreach (SprmRecord sprm in group.roe())
		{
			total += GetSprmSize(sprm);
		}
		return total;
	}

	internal SprmGroup Last()
	{
		return (SprmGroup)this.Items[this.Items.Count - 1];
	}

	/// <summary>
	/// Groups that are equal to one already stored reuse its index, so Items never holds the same
	/// group twice.
	/// </summary>
	private int AddItem(SprmGroup group)
	{
		int index = -1;
		for (int i = 0; i < this.Items.Count; i++)
		{
			if (group.Equals(this.Items[i]))
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			index = this.Items.Add(group);
		}
		return index;
	}

	/// <summary>
	/// An existing key only gets its slot replaced. A new key is inserted at its binary-search
	/// insertion point, with its slot at the same index, so Keys stays sorted and parallel to
	/// Slots.
	/// </summary>
	public void Set(long position, SprmGroup group)
	{
		int index = this.Keys.BinarySearch(position);
		if (index >= 0)
		{
			this.Slots[index] = this.AddItem(group);
			return;
		}
		index = ~index;
		this.Keys.Insert(index, position);
		this.Slots.Insert(index, this.AddItem(group));
	}

	internal void SetLastKey(long position)
	{
		this.Keys[this.Keys.Count - 1] = position;
	}

	public short LookupByName(string name, string value)
	{
		return (short)this.Serializer.abcb(name, value);
	}

	public short LookupByRef(FontMetrics metrics)
	{
		return (short)this.Serializer.abcb(metrics);
	}

	/// <summary>
	/// On the first call after construction, the code expects Items to hold at least one entry and
	/// Keys at least two, and overwrites Items[0] and Keys[1]. Later calls append a slot and a key
	/// at the end.
	/// </summary>
	public void Append(SprmGroup group, long position)
	{
		if (this.IsFresh)
		{
			this.Items[0] = group;
			this.Keys[1] = position;
			this.IsFresh = false;
			return;
		}
		int index = this.IndexOf(group);
		if (index == -1)
		{
			index = this.Items.Add(group);
		}
		this.Slots.Add(index);
		this.Keys.Add(position);
	}

	public void Write(DocumentStreams streams)
	{
		streams.WriteRecord(this.ytp);
		ObjectListRecord listRecord = new ObjectListRecord(0L);
		// Offsets maps an item index to its byte offset in the current page's data. It is cleared
		// for each page, so a group is written once per page that uses it.
		Hashtable offsets = new Hashtable();
		ArrayList pageSlots = new ArrayList();
		short used = 0;
		MemoryStream memoryStream = new MemoryStream();
		PageIndex pageIndex = new PageIndex();
		for (int i = 0; i < this.Slots.Count; i++)
		{
			short groupSize = 0;
			if (!offsets.Contains(this.Slots[i]))
			{
				groupSize = GetTotalSize((SprmGroup)this.Items[(int)this.Slots[i]]);
			}
			// Each entry costs 17 bytes, plus the size of its group if the group is not yet on
			// this page. For example, a new 9-byte group needs 26 bytes, and 0 + 26 + 5 ≤ 511
			// fits.
			short required = 17;
			if (groupSize != 0)
			{
				required += groupSize;
			}
			if (used + required + 5 <= 511)
			{
				if (groupSize != 0)
				{
					BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
					// Group data is padded to an even offset so that WritePage can store the
					// offset in 2-byte units exactly.
					if (memoryStream.Position % 2L != 0L)
					{
						ByteUtils.WriteByte(binaryWriter, (short)0);
					}
					long position = memoryStream.Position;
					((SprmGroup)this.Items[(int)this.Slots[i]]).__n353767b239099863e13ca954(binaryWriter);
					offsets[this.Slots[i]] = position;
				}
				pageIndex.mqt().Add(this.layout.uha((long)this.Keys[i]));
				pageSlots.Add(this.Slots[i]);
				used = (short)(pageSlots.Count * 17 + memoryStream.Length + 1L);
			}
			else
			{
				// On overflow, the current key closes the full page. The page is then flushed, and
				// the decrement of i retries this entry on a fresh page.
				pageIndex.mqt().Add(this.layout.uha((long)this.Keys[i]));
				WritePage(streams.SecondaryWriter, listRecord, offsets, pageSlots, memoryStream, pageIndex);
				pageSlots.Clear();
				offsets.Clear();
				used = 0;
				memoryStream = new MemoryStream();
				pageIndex = new PageIndex();
				i--;
			}
		}
		// Writes the final partial page, closed by the last key.
		if (used < 511)
		{
			pageIndex.mqt().Add(this.layout.uha((long)this.Keys[this.Keys.Count - 1]));
			WritePage(streams.SecondaryWriter, listRecord, offsets, pageSlots, memoryStream, pageIndex);
		}
		streams.WriteRecord(listRecord);
	}

	private static void WritePage(BinaryWriter writer, ObjectListRecord listRecord, Hashtable offsets, ArrayList pageSlots, MemoryStream data, PageIndex pageIndex)
	{
		long position = writer.BaseStream.Position;
		pageIndex.mqt((short)pageSlots.Count);
		// The header reserves 17 bytes per entry plus 4, rounded up to an even number. Each data
		// offset is then shifted past the header and halved.
		int headerSize = pageSlots.Count * 17 + 4;
		if (headerSize % 2 != 0)
		{
			headerSize++;
		}
		for (int i = 0; i < pageSlots.Count; i++)
		{
			pageIndex.mqs().Add((short)(((long)offsets[pageSlots[i]] + (long)headerSize) / 2L));
		}
		pageIndex.__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = position + (long)headerSize;
		writer.Write(data.ToArray());
		// Each page takes a full 512 bytes. The sector number is position / 512, so position 1536
		// gives sector 3.
		writer.BaseStream.Position = position + 512L;
		SectorRef sector = new SectorRef();
		sector.uem((int)(position >> 9));
		listRecord.Children.Add(sector);
		// Entries gets the first page's first key, then each page's last key.
		if (listRecord.Entries.Count == 0)
		{
			listRecord.Entries.Add(pageIndex.mqt()[0]);
		}
		listRecord.Entries.Add(pageIndex.mqt()[pageIndex.mqt().Count - 1]);
	}

	internal static void TraceSprm(SprmRecord sprm)
	{
		int seed = 1;
		// BitConverter.ToString renders the payload as dash-separated hex pairs.
		Trace.WriteLine(string.Concat(PdfNamedAction.b("", seed), (SprmEnum)sprm.get_Descriptor().pkm()));
		Trace.WriteLine(string.Concat(PdfNamedAction.b("", seed), BitConverter.ToString(sprm.get_Payload())));
	}

	private int IndexOf(SprmGroup group)
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			if (this.Items[i].Equals(group))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reads an ImageRecord at the rbo offset without keeping it.
	/// </summary>
	internal void OpenAt(DocumentStreams streams)
	{
		streams.PrimaryReader.BaseStream.Seek(streams.RecordSet.rbo, SeekOrigin.Begin);
		new ImageRecord().__n5feceb66ffc86f38d952786c(streams.PrimaryReader);
	}

	public void Load(DocumentStreams streams)
	{
		streams.PrimaryReader.BaseStream.Position = (long)streams.RecordSet.rcw;
		this.ytp.__n5feceb66ffc86f38d952786c(streams.PrimaryReader);
		this.Serializer.abcb(streams);
		// The old entries are cleared only after the name table and serializer have been read.
		this.Reset();
		streams.PrimaryReader.BaseStream.Seek(streams.RecordSet.rbi, SeekOrigin.Begin);
		ObjectListRecord listRecord = new ObjectListRecord((long)streams.RecordSet.rbj);
		listRecord.__n5feceb66ffc86f38d952786c(streams.PrimaryReader);
		long lastKey = 0L;
		foreach (SectorRef item in listRecord.Children)
		{
			long pageStart = (long)(item.uem() * 512);
			streams.SecondaryReader.BaseStream.Position = pageStart;
			PageIndex pageIndex = new PageIndex();
			pageIndex.__n5feceb66ffc86f38d952786c(streams.SecondaryReader);
			Hashtable hashtable = new Hashtable();
			// The last key of each page is a boundary with no group, so it is skipped here and
			// only kept as lastKey.
			for (int i = 0; i < pageIndex.mqt().Count - 1; i++)
			{
				try
				{
					this.Keys.Add(this.layout.ugz((long)pageIndex.mqt()[i]));
				}
				catch (ArgumentException)
				{
					continue;
				}
				// Offsets are stored in 2-byte units from the page start. The per-page hashtable
				// makes entries that share an offset read the group only once.
				long offset = pageStart + (short)pageIndex.mqs()[i] * 2L;
				if (hashtable.ContainsKey(offset))
				{
					this.Slots.Add(hashtable[offset]);
				}
				else
				{
					streams.SecondaryReader.BaseStream.Position = offset;
					SprmGroup group = new SprmGroup();
					group.__n5feceb66ffc86f38d952786c(streams.SecondaryReader);
					int index = this.IndexOf(group);
					if (index == -1)
					{
						index = this.Items.Add(group);
					}
					hashtable.Add(offset, index);
					this.Slots.Add(index);
				}
			}
			lastKey = (long)pageIndex.mqt()[pageIndex.mqt().Count - 1];
		}
		// Appending the final boundary leaves Keys one longer than Slots. If there are no pages,
		// that boundary is 0.
		this.Keys.Add(this.layout.ugz(lastKey));
	}

	private readonly ArrayList keys;

	private readonly ArrayList slots;

	private readonly ArrayList items;

	private readonly TextLayout layout;

	internal TableSerializer Serializer;

	/// <summary>
	/// This flag is set by the constructor and cleared by the first Append, which overwrites
	/// entries instead of adding them.
	/// </summary>
	internal bool IsFresh;
}
