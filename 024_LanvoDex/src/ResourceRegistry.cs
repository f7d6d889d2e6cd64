/*
 * Keeps a name table and an object list, and maps names to name-table indices. Load seeks to the
 * name table, and then to the object list only when the header gives it a non-zero length. Save
 * writes the name table first, so the current offset is where the object list begins. ResolveIndex
 * and ImportImage share a one-entry cache of the last key and its index.
 */
using LanvoDex.Actions;
using System.IO;

internal class ResourceRegistry
{
    #region property

    public ObjectList Objects
    {
        get
        {
            return _objects;
        }
    }

    #endregion

    #region Method

    public void Load( FileContext context )
    {
        context.Reader.BaseStream.Seek(context.Header.NameTableOffset, SeekOrigin.Begin);
        nameTable.ReadFrom(context.Reader);

        // When the length is zero, nothing is read and _objects keeps its initial contents.
        if ( context.Header.ObjectListLength != 0L )
        {
            context.Reader.BaseStream.Seek(context.Header.ObjectListOffset, SeekOrigin.Begin);
            _objects.ReadFrom(context.Reader);
        }
    }

    public bool Contains( string key )
    {
        // Only the cached key is compared, so a key that is in the table but was not looked up
        // last returns false.
        return _lastKey == key;
    }

    public int ResolveIndex( string key, string value )
    {
        //the last lookup is cached
        if ( Contains(key) )
        {
            return _lastIndex;
        }

        int index = nameTable.IndexOfKey(key);

        if ( index != -1 )
        {
            _lastKey = key;
            _lastIndex = index;
            return index;
        }

        // A key that is not found is added and the index from Add is returned, but the cache is
        // left unchanged.
        KeyedEntry entry = KeyedEntry.Create();
        entry.Value = value;
        entry.Key = key;
        return nameTable.Items.Add(entry);
    }

    public int ImportImage( FontMetrics metrics )
    {
        string name = metrics.Font.Name;

        if ( Contains(name) )
        {
            return _lastIndex;
        }

        int index = nameTable.IndexOfKey(name);

        if ( index == -1 )
        {
            Stream output = new MemoryStream();

            using ( Stream input = metrics.Font.FileData.GetStream() )
            {
                FontFileData data = FontFileParser.Parse(input, (uint)input.Length);

                if ( data == null )
                {
                    // When parsing fails, the call falls back to resolving this fixed name with an
                    // empty value, and the font name is not cached.
                    return ResolveIndex(PdfNamedAction.GetString("0", 18), "");
                }

                index = nameTable.AddEntry(data);

                ImageObject image = new ImageObject();
                image.IsItalic = data.Style == 1;
                // Weights above 500 count as bold: 700 sets IsBold, while 500 does not.
                image.IsBold = data.Weight > 500u;
                image.Reference = 4294967295L;
                image.EntryIndex = (short)index;

                BinaryWriter writer = new BinaryWriter(output);
                data.Write(writer);

                // Rewinding makes the copy start at the file's first byte, wherever parsing left
                // the stream. The output then holds the parsed data followed by the whole raw
                // file.
                input.Seek(0L, SeekOrigin.Begin);
                StreamHelper.CopyTo(input, output);
                // The output is rewound so that whoever reads image.Data starts at its beginning.
                output.Seek(0L, SeekOrigin.Begin);

                image.Data = output;
                _objects.Items.Add(image);
            }
        }

        // The cache is updated whether the name was already in the table or was just added.
        _lastKey = name;
        _lastIndex = index;
        return index;
    }

    public void Save( FileContext context )
    {
        context.WriteRecord(nameTable);
        _objects.UpdateOffset(context.CurrentOffset);
        context.WriteRecord(_objects);
    }

    #endregion

    #region Field

    internal EntryCollection nameTable = new EntryCollection();
    private ObjectList _objects = new ObjectList();
    private string _lastKey = "";
    private int _lastIndex = -1;

    #endregion
}
