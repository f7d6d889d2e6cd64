/*
 * Serializes up to three sub-records in fixed order (primary, secondary, third), with version
 * deciding how many. The default version 3 includes all three. SetVersion must be called before
 * Read or Write so that both sides use the same count.
 */
using System.IO;

class CompositeRecord4 : SerializableBase, IShortVisitor
{
    #region Members and constructor

    public ChildListRecord PrimaryRecord
    {
        get => primaryRecord;
        set
        {
            primaryRecord = value;
        }
    }

    public BodyRecord SecondaryRecord
    {
        get => secondaryRecord;
        set
        {
            secondaryRecord = value;
        }
    }

    private short version = 3;
    private ChildListRecord primaryRecord;
    private BodyRecord secondaryRecord;
    /// <summary>
    /// The third record has no public accessor.
    /// </summary>
    private ThirdRecord thirdRecord;

    public CompositeRecord4()
    {
        primaryRecord = new ChildListRecord();
        secondaryRecord = new BodyRecord();
        thirdRecord = new ThirdRecord();
    }
    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        // Version 1 covers only the primary record and 2 adds the secondary. Zero or below reads
        // nothing.
        if (version > 0)
            primaryRecord.Read(reader);
        if (version > 1)
            secondaryRecord.Read(reader);
        if (version > 2)
            thirdRecord.Read(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        if (version > 0)
            primaryRecord.Write(writer);
        if (version > 1)
            secondaryRecord.Write(writer);
        if (version > 2)
            thirdRecord.Write(writer);
    }

    public void SetVersion(short value)
    {
        version = value;
    }
}
