/*
 * Holds formatting runs as a sorted list of character positions, each mapped through a parallel
 * index list into a shared, deduplicated list of property items. Read and Write move these runs as
 * 512-byte pages in the document stream, plus a format header, string table and PLC of page
 * boundaries in the table stream, all reached through a DocumentContext. After Read, positions
 * hold one entry more than item indices, and that last entry closes the final run. The owning
 * PositionMap converts between character positions and file offsets both ways.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FormattedPropertyTable : IKeyedList {
	/// <summary>
	/// Ascending boxed longs; entry i starts the run whose item is items[itemIndices[i]], and a
	/// trailing entry marks where the last run ends.
	/// </summary>
	private readonly System.Collections.ArrayList positions;
	private readonly System.Collections.ArrayList itemIndices;
	/// <summary>
	/// Each distinct PropertyItem is stored once and shared by every run that uses it.
	/// </summary>
	private readonly System.Collections.ArrayList items;
	private readonly PositionMap owner;
	internal StringTable stringTable = new StringTable();
	private FormatHeader formatHeader = new FormatHeader();
	internal bool isFirst = true;

	public FormattedPropertyTable(PositionMap map) {
		positions = new System.Collections.ArrayList();
		itemIndices = new System.Collections.ArrayList();
		items = new System.Collections.ArrayList();
		// The constructor adds the table to the map's own table list, so building one is enough to
		// register it.
		owner = map;
		map.Tables().Add(this);
	}

	internal System.Collections.ArrayList Positions() {
        return positions;
    }

	internal System.Collections.ArrayList ItemIndices() {
        return itemIndices;
    }

	internal System.Collections.ArrayList Items() {
        return items;
    }

    /// <summary>
    /// A missing position gives a negative BinarySearch result whose complement is the insertion
    /// point, and stepping back one selects the run that starts before it. For example, with
    /// positions 0, 10 and 20, position 15 gives insertion point 2 and so run 1.
    /// </summary>
    internal PropertyItem ItemAt(int position) {
		int index = Positions().BinarySearch((object)position);
		if (index < 0) {
			index = ~index - 1;
        }
		return (PropertyItem)items[(int)itemIndices[index]];
    }

    /// <summary>
    /// Returns the items of the runs that overlap start to end: the run containing start up to, but
    /// not including, the run beginning at or after end.
    /// </summary>
    internal PropertyItem[] ItemsInRange(long start, long end) {
		System.Collections.ArrayList result = (System.Collections.ArrayList)null;
		long first = Positions().BinarySearch((object)start);
		if (first < 0) {
			first = ~first - 1L;
        }
		long last = Positions().BinarySearch((object)end);
		if (last < 0) {
			last = ~last;
        }
		result = new System.Collections.ArrayList();
		for (long i = first; i < last; ++i) {
			result.Add(items[(int)itemIndices[(int)i]]);
		}

		return (PropertyItem[])result.ToArray(typeof(PropertyItem));
	}

    /// <summary>
    /// Unlike ItemsInRange, the loop includes index last, so the boundary at or after end is also
    /// returned.
    /// </summary>
    internal long[] PositionsInRange(long start, long end) {
		System.Collections.ArrayList result = (System.Collections.ArrayList)null;
		long first = Positions().BinarySearch((object)start);
		if (first < 0) {
			first = ~first - 1L;
        }
		long last = Positions().BinarySearch((object)end);
		if (last < 0) {
			last = ~last;
        }
		result = new System.Collections.ArrayList();
		for (long i = first; i <= last; ++i) {
			result.Add(Positions()[(int)i]);
		}

		return (long[])result.ToArray(typeof(long));
	}

	private void Clear() {
        Positions().Clear();
        this.ItemIndices().Clear();
        Items().Clear();
    }

	public System.Collections.ArrayList GetPositions() {
        return Positions();
    }

	System.Collections.ArrayList IKeyedList.Keys() {
		return this.GetPositions();
	}

	/// <summary>
	/// Compares counts, then positions, items (by Equals) and indices in order; any object that is
	/// not a FormattedPropertyTable compares unequal.
	/// </summary>
	public bool ContentEquals(object other) {
		FormattedPropertyTable table = other as FormattedPropertyTable;
		if (table != null) {
			if (Positions().Count != table.Positions().Count || Items().Count != table.Items().Count || ItemIndices().Count != table.ItemIndices().Count) {
				return false;
			}
			for (int i = 0; i < Positions().Count; ++i) {
				if (!((long)Positions()[i]).Equals(table.Positions()[i])) {
                    return false;
                }
			}

			for (int i = 0; i < Items().Count; ++i) {
				if (!Items()[i].Equals(table.Items()[i])) {
                    return false;
                }
			}

			for (int i = 0; i < this.ItemIndices().Count; ++i) {
				if (!((int)this.ItemIndices()[i]).Equals(table.ItemIndices()[i])) {
                    return false;
                }
			}

            return true;
		}

        return false;
	}

    /// <summary>
    /// Two bytes are added to the data length for each record.
    /// </summary>
    public static short RecordSize(Record record) {
        return (short)(record.Data().Length + 2);
    }

    /// <summary>
    /// One byte plus every record's size; for example, records with 3 and 1 data bytes give 1 + 5 +
    /// 3 = 9.
    /// </summary>
    public static short ItemSize(PropertyItem item) {
        short size;
        size = 1;
        foreach (Record record in item.Records()) {
            size += RecordSize(record);
        }

        return size;
    }

    internal PropertyItem LastItem() {
        return (PropertyItem)Items()[Items().Count - 1];
    }

    /// <summary>
    /// The loop does not stop at a match, so when several items are equal the last matching index
    /// is returned.
    /// </summary>
    private int IndexOfOrAdd(PropertyItem item) {
		int index = -1;
		for (int i = 0; i < Items().Count; ++i) {
			if (item.Equals(Items()[i])) {
				index = i;
			}
		}

		if (index == -1) {
			index = Items().Add(item);
		}
        return index;
	}

	/// <summary>
	/// A new position is inserted into positions and itemIndices at the same sorted slot, which
	/// keeps both lists parallel; an existing position only has its item replaced.
	/// </summary>
	public void SetItem(long position, PropertyItem item) {
        int index = Positions().BinarySearch(position);
        if (index < 0) {
            index = ~index;
            Positions().Insert(index, position);
            this.ItemIndices().Insert(index, this.IndexOfOrAdd(item));
        } else
            this.ItemIndices()[index] = this.IndexOfOrAdd(item);
    }

    /// <summary>
    /// Overwrites the final, run-closing position and needs at least one position.
    /// </summary>
    internal void SetLastPosition(long position) {
        System.Collections.IList list = Positions();
        list[list.Count - 1] = position;
    }

    public short AddString(string first, string second) {
        return (short)stringTable.Add(first, second);
    }

    public short AddFont(FontMetrics5 font) {
        return (short)stringTable.Add(font);
    }

    /// <summary>
    /// On the first call this expects item slot 0 and position slot 1 to exist already, and fills
    /// them instead of appending.
    /// </summary>
    public void Append(PropertyItem item, long position) {
		int index = -1;
        if (isFirst) {
            Items()[0] = item;
            Positions()[1] = position;
            isFirst = false;
            return;
		}

		index = this.IndexOf(item);
		if (index == -1) {
			index = Items().Add(item);
		}

		this.ItemIndices().Add(index);
		Positions().Add(position);
    }

    /// <summary>
    /// Packs runs into pages in order. Each run costs 17 bytes, plus its item's size when that item
    /// is not yet on the current page. A run that does not fit closes the page with its own file
    /// offset as the page's end boundary and is retried on a new page.
    /// </summary>
    public void Write(DocumentContext context) {
        context.WriteRecord((RecordBase2)formatHeader);
		PlcTable plc = new PlcTable(0L);
		System.Collections.Hashtable writtenOffsets = new System.Collections.Hashtable();
		System.Collections.ArrayList pageItems = new System.Collections.ArrayList();
        short used = 0;
        System.IO.MemoryStream data = new System.IO.MemoryStream();
        PageBuffer page = new PageBuffer();
        int g;
        for (g = 0; g < this.ItemIndices().Count; ++g) {
			short itemSize = 0;
			// writtenOffsets is cleared per page, so an item shared across pages is written again
			// on every page that uses it.
			if (!writtenOffsets.Contains(this.ItemIndices()[g])) {
				itemSize = ItemSize((PropertyItem)Items()[(int)this.ItemIndices()[g]]);
			}

            short needed = 17;
            if (itemSize != 0) {
                needed += itemSize;
            }

            if (used + needed + 5 <= 511) {
				if (itemSize != 0) {
					System.IO.BinaryWriter writer = new System.IO.BinaryWriter((System.IO.Stream)data);
					// A padding value is written first when the data stream sits at an odd offset,
					// because WritePage stores item offsets halved.
					if (e_IsOdd(data)) {
						StreamHelper.WriteInt16(writer, (short)0);
					}

					long offset = data.Position;
					((PropertyItem)Items()[(int)this.ItemIndices()[g]]).Write(writer);
					// Remembers where this item starts in the page data so later runs on the same
					// page can point to it.
					writtenOffsets[this.ItemIndices()[g]] = offset;
				}

				page.Offsets().Add(owner.ToFileOffset((long)Positions()[g]));
				pageItems.Add(this.ItemIndices()[g]);
				// Recomputed from the real page contents rather than added up, so padding bytes
				// are counted too.
				used = (short)(pageItems.Count * 17 + data.Length + (long)1);
                continue;
            }

            page.Offsets().Add(owner.ToFileOffset((long)Positions()[g]));
			WritePage(context.DocumentWriter(), plc, writtenOffsets, pageItems, data, page);
			pageItems.Clear();
            writtenOffsets.Clear();
			used = 0;
            data = new System.IO.MemoryStream();
            page = new PageBuffer();
            // Steps back so the loop retries the same run on the fresh page.
            g--;
        }

        // Writes the last partial page, closing it with the table's final position.
        if (used < 511) {
            page.Offsets().Add(owner.ToFileOffset((long)Positions()[Positions().Count - 1]));
            WritePage(context.DocumentWriter(), plc, writtenOffsets, pageItems, data, page);
        }
		context.WriteRecord((RecordBase2)plc);
    }

    private static bool e_IsOdd(System.IO.MemoryStream data) {
        return data.Position % 2L != 0L;
    }

    /// <summary>
    /// Lays out one page: a header of 17 bytes per run plus 4, rounded up to even, then the item
    /// data. For example, 3 runs give 55, rounded to 56, so an item at data offset 0 is stored as
    /// (0 + 56) / 2 = 28.
    /// </summary>
    private static void WritePage(System.IO.BinaryWriter writer, PlcTable plc, System.Collections.Hashtable writtenOffsets, System.Collections.ArrayList pageItems, System.IO.MemoryStream data, PageBuffer page) {
        long start = writer.BaseStream.Position;
        page.SetCount((short)pageItems.Count);
        int headerSize = pageItems.Count * 17 + 4;
        if (headerSize % 2 != 0) {
            ++headerSize;
        }

        for (int i = 0; i < pageItems.Count; ++i) {
            page.PropertyOffsets().Add((short)(((long)writtenOffsets[pageItems[i]] + (long)headerSize) / (long)2));
        }

        page.Write(writer);
        writer.BaseStream.Position = start + headerSize;
        writer.Write(data.ToArray());
        // Skips to the next 512-byte boundary so every page starts on a page number equal to its
        // byte offset divided by 512.
        writer.BaseStream.Position = start + 512L;
        PageEntry entry = new PageEntry();
        entry.SetPageNumber((int)(start >> 9));
        plc.Entries().Add(entry);
        // Only the first page adds its starting offset; after that each page adds just its end
        // offset, so the PLC holds one more position than pages.
        if (plc.Positions().Count == 0) {
            plc.Positions().Add(page.Offsets()[0]);
        }

        plc.Positions().Add(page.Offsets()[page.Offsets().Count - 1]);
    }

    /// <summary>
    /// Traces the record's sprm code as a SprmEnum name and its data as hex, each after a prefix
    /// returned by PdfNamedAction.b.
    /// </summary>
    internal static void TraceRecord(Record record) { int key = 10;
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("", key) + (SprmEnum)record.Sprm().Code());
        System.Diagnostics.Trace.WriteLine(PdfNamedAction.b("", key) + BitConverter.ToString(record.Data()));
	}

	private int IndexOf(PropertyItem item) {
        for (int i = 0; i < Items().Count; ++i) {
            if (Items()[i].Equals((object)item)) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Seeks the table stream to the header's state offset and reads a ReaderState there.
    /// </summary>
    internal void ReadState(DocumentContext context) {
        context.TableReader().BaseStream.Seek((long)context.Header().StateOffset, System.IO.SeekOrigin.Begin);
        new ReaderState().Read(context.TableReader());
    }

    /// <summary>
    /// Read must follow the header reads in order: the format header, then the string table, then
    /// the PLC. The lists are cleared before pages are parsed.
    /// </summary>
    public void Read(DocumentContext context) {
        context.TableReader().BaseStream.Position = (long)context.Header().FormatHeaderOffset;
        formatHeader.Read(context.TableReader());
        stringTable.Read(context);
        this.Clear();
        context.TableReader().BaseStream.Seek((long)context.Header().PlcOffset, System.IO.SeekOrigin.Begin);
        PlcTable plc = new PlcTable(context.Header().PlcLength);
        plc.Read(context.TableReader());
        long lastOffset = 0L;
        foreach (PageEntry entry in plc.Entries()) {
            context.DocumentReader().BaseStream.Position = (long)(entry.PageNumber() * 512);
            long current = context.DocumentReader().BaseStream.Position;
            long pageStart = current;
            PageBuffer page = new PageBuffer();
            page.Read(context.DocumentReader());
            System.Collections.Hashtable readOffsets = new System.Collections.Hashtable();
            // The last page offset only closes the page, so it gets no item of its own.
            for (int i = 0; i < page.Offsets().Count - 1; i++) {
                try {
                    Positions().Add(owner.ToCharPosition((long)page.Offsets()[i]));
                } catch (ArgumentException) {
                    continue;
                }

                // Stored property offsets count 2-byte words from the page start, mirroring the
                // halving done in WritePage.
                long itemOffset = (long)pageStart + (short)page.PropertyOffsets()[i] * (long)2;
                context.DocumentReader().BaseStream.Position = itemOffset;
                PropertyItem item = new PropertyItem();
                // Runs on one page that point at the same file offset reuse the index already
                // found, without reading the item again.
                if (readOffsets.ContainsKey(itemOffset)) {
                    this.ItemIndices().Add(readOffsets[itemOffset]);
                    continue;
                }

                item.Read(context.DocumentReader());
                // Equal items from different pages still collapse to one entry in items.
                int index = this.IndexOf(item);
                if (index == -1) {
                    index = Items().Add((object)item);
                }

                readOffsets.Add(itemOffset, index);
                this.ItemIndices().Add(index);
            }

            lastOffset = (long)page.Offsets()[page.Offsets().Count - 1];
        }

        // After all pages, the end of the last page becomes the closing position.
        Positions().Add(owner.ToCharPosition(lastOffset));
    }
}
