/*
 * Groups two LengthPrefixedRecord parts, always loading and saving the header before the footer so
 * the stream order matches in both directions.
 */
using System.IO;

internal class PairRecord : RecordBase
{
    #region Fields
    private LengthPrefixedRecord m_header;
    private LengthPrefixedRecord m_footer;
    #endregion

    #region Constructors
    /// <summary>
    /// Both parts exist from construction, so Read loads straight into them; assigning a new part
    /// through a property makes Read fill that object instead.
    /// </summary>
    public PairRecord()
    {
        m_header = new LengthPrefixedRecord();
        m_footer = new LengthPrefixedRecord();
    }
    #endregion

    #region Properties
    public LengthPrefixedRecord Header
    {
        get { return m_header; }
        set { m_header = value; }
    }

    public LengthPrefixedRecord Footer
    {
        get { return m_footer; }
        set { m_footer = value; }
    }
    #endregion

    #region Methods
    protected override void Read(BinaryReader reader)
    {
        m_header.Load(reader);
        m_footer.Load(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        m_header.Save(writer);
        m_footer.Save(writer);
    }
    #endregion
}
