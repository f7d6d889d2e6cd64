using System.Collections;

internal class ReadContext
{
    internal double DefaultSize;

    internal Workbook3 Book;

    internal Hashtable Fonts;

    internal Hashtable Formats;

    internal Hashtable Entries;

    internal Hashtable Borders;

    internal Hashtable Fills;

    internal Hashtable Names;

    internal Hashtable Links;

    internal Hashtable Comments;

    internal PackageArchive Archive;

    internal Hashtable Sheets;

    internal Hashtable Ranges;

    internal ArrayList Pending;

#if MELLARIO_UNSETTLED_READERSTATE // the reader state type is held nowhere; nothing reads State
    internal ReaderState State;
#endif

    internal string Prefix;

    internal Hashtable Relations;

    internal string Find(string key)
    {
        CacheEntry2 entry = (CacheEntry2)this.Entries[key];
        if (entry == null)
        {
            return null;
        }
        return entry.afeq(this.Entries);
    }

    internal void Register(string key, string value, ArrayList items)
    {
        this.Entries.Add(key, new CacheEntry2(value, items));
    }

    internal ReadContext(Workbook3 book)
    {
        int key = 8;
        this.Prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        this.Book = book;
        this.DefaultSize = this.Book.acym().rfs();
        this.Fonts = new Hashtable();
        this.Formats = new Hashtable();
        this.Borders = new Hashtable();
        this.Entries = new Hashtable();
        this.Names = new Hashtable();
        this.Links = new Hashtable();
        this.Comments = new Hashtable();
        this.Sheets = new Hashtable();
        this.Fills = new Hashtable();
        this.Ranges = new Hashtable();
        this.Pending = new ArrayList();
#if MELLARIO_UNSETTLED_READERSTATE
        this.State = new ReaderState();
#endif
        this.Relations = new Hashtable();
    }
}
