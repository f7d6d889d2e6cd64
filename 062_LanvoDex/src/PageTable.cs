/*
 * Maps stream positions to PageEntry objects through two parallel lists, in which Keys holds one
 * more element than Values so that each entry spans from its key to the next. FindEntry finds the
 * entry covering a position and Insert appends one. WriteTo and ReadFrom save and restore both
 * lists through a DocumentStorage: entries go in its table stream, while keys and entry offsets go
 * in an ObjectListRecord. The constructor registers the table with a TextPositionMap.
 */
using System.Collections;
using System.IO;


internal class PageTable : IItemProvider
{
    private ArrayList keys;

    private ArrayList values;

    private bool merged;

    public PageTable(TextPositionMap map)
    {
        this.Keys = new ArrayList();
        this.Values = new ArrayList();
        map.GetChildren().Add(this);
    }

    public ArrayList Values
    {
        get
        {
            return this.values;
        }
        set
        {
            this.values = value;
        }
    }

    public ArrayList Keys
    {
        get
        {
            return this.keys;
        }
        set
        {
            this.keys = value;
        }
    }

    /// <summary>
    /// Compares the key and value counts first, then each key as a long and each value with Equals,
    /// in order.
    /// </summary>
    public bool Equals2(object obj)
    {
        PageTable other = obj as PageTable;
        if (other == null)
        {
            return false;
        }
        if ((other.Keys.Count != this.Keys.Count) || (other.Values.Count != this.Values.Count))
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
        for (int j = 0; j < this.Values.Count; j++)
        {
            if (!this.Values[j].Equals(other.Values[j]))
            {
                return false;
            }
        }
        return true;
    }

    private void Clear()
    {
        this.Keys.Clear();
        this.Values.Clear();
    }

    /// <summary>
    /// Returns the live Keys list itself, so a caller that changes it changes the table.
    /// </summary>
    public ArrayList CopyKeys()
    {
        return this.Keys;
    }

    ArrayList IItemProvider.Items()
    {
        return this.CopyKeys();
    }

    /// <summary>
    /// Keys must be sorted in ascending order, and position must be at or above the first key. An
    /// exact hit returns that entry; otherwise ~index is the insertion point, and one less than it
    /// is the entry whose range holds position. Example: keys [0, 100, 250] and position 120 give
    /// ~2, so the result is index 1.
    /// </summary>
    internal PageEntry FindEntry(long position)
    {
        long index = this.Keys.BinarySearch(position);
        if (index >= 0)
        {
            return (PageEntry)this.Values[(int)index];
        }
        index = ~index - 1;
        return (PageEntry)this.Values[(int)index];
    }

    /// <summary>
    /// Only once, when keys are exactly [k, 1], that 1 and the first value are dropped. Example:
    /// keys [0, 1] and values [A]; Insert(B, 500) leaves keys [0, 500] and values [B].
    /// </summary>
    public void Insert(PageEntry entry, long position)
    {
        this.Values.Add(entry);
        if (!this.merged)
        {
            if ((this.Keys.Count == 2) && ((long)this.Keys[1] == 1L))
            {
                this.Keys.RemoveAt(1);
                this.Values.RemoveAt(0);
                this.merged = true;
            }
        }
        this.Keys.Add(position);
    }

    public void WriteTo(DocumentStorage storage)
    {
        ObjectListRecord record = new ObjectListRecord(0L);
        for (int i = 0; i < this.Values.Count; i++)
        {
            record.Items().Add(this.Keys[i]);
            // The position is taken before Save, so the offset points at the start of this entry's
            // bytes.
            long position = storage.TableWriter().BaseStream.Position;
            ((PageEntry)this.Values[i]).Save(storage.TableWriter());
            OffsetEntry offset = new OffsetEntry();
            offset.SetCount((int)position);
            record.Attachments().Add(offset);
        }
        // The final key closes the last range, so Items ends up one longer than Attachments.
        record.Items().Add(this.Keys[this.Keys.Count - 1]);
        storage.WriteRecord(record);
    }

    public void ReadFrom(DocumentStorage storage)
    {
        this.Clear();
        storage.WordReader().BaseStream.Seek(storage.CurrentFileTable().TableOffset, SeekOrigin.Begin);
        ObjectListRecord record = new ObjectListRecord(storage.CurrentFileTable().TableLength);
        record.Load(storage.WordReader());
        // The last item is only a closing key with no entry behind it, so the loop stops one
        // short.
        for (int i = 0; i < (record.Items().Count - 1); i++)
        {
            storage.TableReader().BaseStream.Position = ((OffsetEntry)record.Attachments()[i]).GetCount();
            PageEntry entry = new PageEntry();
            entry.Load(storage.TableReader());
            this.Values.Add(entry);
            this.Keys.Add(record.Items()[i]);
        }
        this.Keys.Add(record.Items()[record.Items().Count - 1]);
    }
}
