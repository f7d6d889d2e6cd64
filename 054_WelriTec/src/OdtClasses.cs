/*
 * Reads and writes two shape records. OdtShapeRecord holds three 16-bit values read from a stream
 * that the resource source supplies, and writes them back in the same order. BinaryPayloadRecord
 * reads a block of raw bytes whose length comes from lej() and writes the block back unchanged.
 */
#pragma warning disable 1591

using System.IO;
using WelriTec.Fields.Shape;
using Spire.CompoundFile.Doc;

class OdtShapeRecord : IShapePersistence
{
    #region Field

    readonly OdtPersist1 m_Pers1;
    readonly OdtPersist2 m_Pers2;
    readonly OdtClipboardFormat m_Clip;

    #endregion

    #region Constructor

    internal OdtShapeRecord(OdtPersist1 p1, OdtPersist2 p2, OdtClipboardFormat clip)
    {
        m_Pers1 = p1;
        m_Pers2 = p2;
        m_Clip = clip;
    }

    internal OdtShapeRecord(IResourceSource source)
    {
        // When the source gives no stream, all three fields keep their default zero values.
        MemoryStream ms = source.__nd4735e3a265e16eee03f5971(ClipboardData.b("", 5));
        if (ms != null)
        {
            // Do the reading.
            BinaryReader reader = new BinaryReader(ms);
            m_Pers1 = (OdtPersist1)reader.ReadUInt16();
            m_Clip = (OdtClipboardFormat)reader.ReadUInt16();
            // The third value is read only when this check on the reader passes, and only its low
            // four bits are kept.
            if (StringUtil.__n5feceb66ffc86f38d952786c(reader, 2))
            {
                m_Pers2 = (OdtPersist2)(reader.ReadUInt16() & 0x000F);
            }
        }
    }

    #endregion

    #region Method

    void IShapePersistence.Serialize(BinaryWriter writer)
    {
        writer.Write((ushort)(int)m_Pers1);
        writer.Write((ushort)(int)m_Clip);
        // This value is always written, so a record read without the third value writes zero here.
        writer.Write((ushort)(int)m_Pers2);
    }

    string IShapePersistence.DocInterfaceName
    {
        get { return ClipboardData.b("", 10); }
    }

    #endregion

    #region Property

    internal OdtPersist1 PrimaryPersist
    {
        get { return this.m_Pers1; }
    }

    internal OdtPersist2 SecondaryPersist
    {
        get { return this.m_Pers2; }
    }

    internal OdtClipboardFormat ClipboardFormat
    {
        get { return this.m_Clip; }
    }

    /// <summary>
    /// Save icon or not.
    /// </summary>
    internal bool HasIcon
    {
        // True when the Icon bit of the primary value is set.
        get { return ((this.PrimaryPersist & OdtPersist1.Icon) != 0); }
    }

    #endregion
}

class BinaryPayloadRecord : BinaryFieldBase
{
    #region Field

    byte[] m_Data;

    #endregion

    #region Constructor

    internal BinaryPayloadRecord(int skip, int id)
        : base(skip, id)
    {

    }

    #endregion

    #region Method

    internal override void SerializeContent(BinaryReader reader)
    {
        m_Data = reader.ReadBytes(lej());
    }

    internal override void SerializeContent(BinaryWriter writer)
    {
        writer.Write(m_Data);
    }

    #endregion
}
