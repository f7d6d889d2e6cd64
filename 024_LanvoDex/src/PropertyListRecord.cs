/*
 * Reads a DocumentHeader followed by as many BXPapx entries as the header's statistics report, and
 * keeps those entries in Entries. Serialize writes the header and then each entry in list order.
 */
using System.IO;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PropertyListRecord : FkpBase
{
    #region FIELDS
    private DocumentHeader _prcsSprm = new DocumentHeader();
    private ArrayList _bxPaps = new ArrayList();
    #endregion

    #region PROPERTIES
    public DocumentHeader Header
    {
        get { return _prcsSprm; }
        set { _prcsSprm = value; }
    }

    public ArrayList Entries
    {
        get { return _bxPaps; }
        set { _bxPaps = value; }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 反序化文件流到对象
    /// </summary>
    /// <param name="reader">保存文件流的二进制读者</param>
    protected override void Deserialize(BinaryReader reader)
    {
        _prcsSprm.fromBinReader(reader);

        // The entry count and flags come from the header body, so the header must be read first; a
        // count of zero reads no entries. Flags above zero set the BoolHolder option used to read
        // every entry from the same stream.
        ushort count = _prcsSprm.GetBody().GetStatistics().GetEntryCount();
        BoolHolder entryReader = new BoolHolder(reader.BaseStream, _prcsSprm.GetBody().GetStatistics().GetFlags() > 0);

        for (int i = 0; i < count; ++i)
        {
            BXPapx bx = new BXPapx();
            bx.fromBinReader(entryReader);
            // Entries are appended to whatever the list already holds, because it is not cleared
            // before reading.
            _bxPaps.Add(bx);
        }
    }

    /// <summary>
    /// 把对象写到文件流
    /// </summary>
    /// <param name="writer">保存文件流的二进制写者</param>
    protected override void Serialize(BinaryWriter writer)
    {
        this._prcsSprm.toBinWriter(writer);
        // Entries follow the header in list order, which matches the order Deserialize reads them.
        foreach (BXPapx bxpaPap in _bxPaps)
        {
            bxpaPap.toBinWriter(writer);
        }
    }
    #endregion
}
