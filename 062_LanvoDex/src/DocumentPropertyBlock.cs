/// <summary>
/// Reads and writes a fixed sequence: a PropertyHeader, a 16-bit unsigned StructCount, then exactly
/// four PropertyTable records, each handling its own bytes through Load and Save. Reading replaces
/// every part with a new instance, and writing emits the same parts in the same order, so the two
/// methods must stay in step.
/// </summary>
internal class DocumentPropertyBlock : BinaryRecord
{
    internal const int MaxItems = 20;
    private PropertyHeader header;
    private int structCount;
    private PropertyTable firstTable;
    private PropertyTable secondTable;
    private PropertyTable thirdTable;
    private PropertyTable fourthTable;

    /// <summary>
    /// Each part is created fresh before loading, so values set earlier are discarded; if a Load
    /// throws, the parts already read stay replaced.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        this.Header = new PropertyHeader();
        this.Header.Load(reader);
        this.StructCount = BinaryHelper.ReadUInt16(reader);
        this.FirstTable = new PropertyTable();
        this.FirstTable.Load(reader);
        this.SecondTable = new PropertyTable();
        this.SecondTable.Load(reader);
        this.ThirdTable = new PropertyTable();
        this.ThirdTable.Load(reader);
        this.FourthTable = new PropertyTable();
        this.FourthTable.Load(reader);
    }

    /// <summary>
    /// Header and all four tables must be non-null, as they are after ReadContent, so a block built
    /// by hand has to set them first.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        this.Header.Save(writer);
        BinaryHelper.WriteUInt16(writer, this.StructCount);
        this.FirstTable.Save(writer);
        this.SecondTable.Save(writer);
        this.ThirdTable.Save(writer);
        this.FourthTable.Save(writer);
    }

    internal PropertyHeader Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    internal int StructCount
    {
        get { return this.structCount; }
        set { this.structCount = value; }
    }

    internal PropertyTable FirstTable
    {
        get { return this.firstTable; }
        set { this.firstTable = value; }
    }

    internal PropertyTable SecondTable
    {
        get { return this.secondTable; }
        set { this.secondTable = value; }
    }

    internal PropertyTable ThirdTable
    {
        get { return this.thirdTable; }
        set { this.thirdTable = value; }
    }

    internal PropertyTable FourthTable
    {
        get { return this.fourthTable; }
        set { this.fourthTable = value; }
    }
}
