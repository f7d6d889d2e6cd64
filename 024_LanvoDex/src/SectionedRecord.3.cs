/*
 * Reads and writes a record made of a 16-bit marker followed by six sub-records. The marker must
 * equal 24, and the sub-records come in a fixed order, one through six. The constructor creates
 * all six sub-records, so both methods call Read or Write on them without checking for null.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class SectionedRecord : RecordBase2
{
    internal SubRecord SectionOne
    {
        get { return this.sectionOne; }
        set { this.sectionOne = value; }
    }

    internal SubRecord SectionTwo
    {
        get { return this.sectionTwo; }
        set { this.sectionTwo = value; }
    }

    internal SubRecord SectionThree
    {
        get { return this.sectionThree; }
        set { this.sectionThree = value; }
    }

    internal SubRecord SectionFour
    {
        get { return this.sectionFour; }
        set { this.sectionFour = value; }
    }

    internal SubRecord SectionFive
    {
        get { return this.sectionFive; }
        set { this.sectionFive = value; }
    }

    internal SubRecord SectionSix
    {
        get { return this.sectionSix; }
        set { this.sectionSix = value; }
    }

    /// <summary>
    /// Reading fails with an exception as soon as the marker is not 24, before any section is read.
    /// </summary>
    protected override void ReadSections(BinaryReader reader)
    {
        if (BinaryHelper.ReadInt16(reader) != 24)
        {
            throw new Exception(PdfNamedAction.Decode("", 4));
        }
        // Each section reads the part of the stream that follows the previous one, so the order
        // here must match WriteSections exactly. If one section reads the wrong number of bytes,
        // every later section is misaligned.
        this.SectionOne.Read(reader);
        this.SectionTwo.Read(reader);
        this.SectionThree.Read(reader);
        this.SectionFour.Read(reader);
        this.SectionFive.Read(reader);
        this.SectionSix.Read(reader);
    }

    protected override void WriteSections(BinaryWriter writer)
    {
        // The marker written here is the value ReadSections demands, so a record written by this
        // method passes the check when read back.
        BinaryHelper.Write(writer, (short)24);
        this.SectionOne.Write(writer);
        this.SectionTwo.Write(writer);
        this.SectionThree.Write(writer);
        this.SectionFour.Write(writer);
        this.SectionFive.Write(writer);
        this.SectionSix.Write(writer);
    }

    /// <summary>
    /// Replacing a section with null through its setter would make ReadSections or WriteSections
    /// throw a NullReferenceException.
    /// </summary>
    public SectionedRecord()
    {
        this.sectionOne = new SubRecord();
        this.sectionTwo = new SubRecord();
        this.sectionThree = new SubRecord();
        this.sectionFour = new SubRecord();
        this.sectionFive = new SubRecord();
        this.sectionSix = new SubRecord();
    }
}
