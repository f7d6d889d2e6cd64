/*
 * Numbers each id it is asked about in first-seen order. The same id-to-index table goes to a font
 * loader both when writing resources to a stream and when building a hashtable. Output is never
 * flagged as encrypted.
 */
using System.Collections; 
using System.IO; 
internal sealed class ObjectIndexMap : GlyphWriter
{
    #region Fields

    private readonly IndexTable picturesToSave = new IndexTable();

    #endregion

    #region Constructors

    public ObjectIndexMap(FontData parser)
        : base(parser)
    {
        GetEmbeddedResources();
    }

    #endregion

    #region Methods
    public override bool IsEncrypted
    {
        get { return false; }
    }

    public override void WriteTo(Stream stream)
    {
        FontLoader embeddedResources = new FontLoader();
        embeddedResources.LoadResources(DataAccess, ResourcesTemplate, picturesToSave, stream);
    }

    public override Hashtable BuildTable()
    {
        FontLoader embeddedResources = new FontLoader();
        return embeddedResources.LoadResources(DataAccess, picturesToSave, DataAccess.GetBaseLine());
    }

    /// <summary>
    /// The first new id gets 0, the next 1; a repeated id returns its stored index, because Count
    /// grows only on new keys.
    /// </summary>
    protected override int GetIndex(int id)
    {
        if (picturesToSave.ContainsKey(id))
        {
            return (int)picturesToSave.Get(id);
        }

        int key = picturesToSave.Count;
        picturesToSave.Set(id, key);
        return key;
    }
    #endregion
}
