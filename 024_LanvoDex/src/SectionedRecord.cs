/// <summary>
/// Holds six BorderSpec sections and moves them to and from a binary stream as one record.
/// Serialize writes the value 24 as a short, then has each section write itself from first to
/// sixth. Deserialize reads a value through BinaryHelper.iqh, throws unless it equals 24, then has
/// each section read itself in the same order. The constructor gives every field its own
/// BorderSpec, which Deserialize fills through the properties rather than replacing.
/// </summary>
internal class SectionedRecord : RecordBase
{
    private BorderSpec firstSection;
    private BorderSpec secondSection;
    private BorderSpec thirdSection;
    private BorderSpec fourthSection;
    private BorderSpec fifthSection;
    private BorderSpec sixthSection;

    internal BorderSpec FirstSection
    {
        get
        {
            return firstSection;
        }
        set
        {
            firstSection = value;
        }
    }

    internal BorderSpec SecondSection
    {
        get
        {
            return secondSection;
        }
        set
        {
            secondSection = value;
        }
    }

    internal BorderSpec ThirdSection
    {
        get
        {
            return thirdSection;
        }
        set
        {
            thirdSection = value;
        }
    }

    internal BorderSpec FourthSection
    {
        get
        {
            return fourthSection;
        }
        set
        {
            fourthSection = value;
        }
    }

    internal BorderSpec FifthSection
    {
        get
        {
            return fifthSection;
        }
        set
        {
            fifthSection = value;
        }
    }

    internal BorderSpec SixthSection
    {
        get
        {
            return sixthSection;
        }
        set
        {
            sixthSection = value;
        }
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        // Any value other than 24 stops reading with an exception before any section consumes
        // bytes from the stream.
        if (BinaryHelper.iqh(reader) != 24)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\u23ae\u333a\u6b7c\ua65e\u36f0\u0151\u183a\u2de8\u437a\u08b7\u72f0\u4fee\u733b\u2ef0\u63bf\u65ec\u00f0\u18ec\u0084\u433b", 3));
        // Sections are read through the properties, so a section set to null raises
        // NullReferenceException here. This order must match Serialize, or each section would read
        // another's bytes.
        FirstSection.__n5feceb66ffc86f38d952786c(reader);
        SecondSection.__n5feceb66ffc86f38d952786c(reader);
        ThirdSection.__n5feceb66ffc86f38d952786c(reader);
        FourthSection.__n5feceb66ffc86f38d952786c(reader);
        FifthSection.__n5feceb66ffc86f38d952786c(reader);
        SixthSection.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        // Writes the header value 24 that Deserialize checks before it reads any section.
        BinaryHelper.iqh(writer, (short)24);
        FirstSection.__n06de973bb45531d52cdbd483(writer);
        SecondSection.__n06de973bb45531d52cdbd483(writer);
        ThirdSection.__n06de973bb45531d52cdbd483(writer);
        FourthSection.__n06de973bb45531d52cdbd483(writer);
        FifthSection.__n06de973bb45531d52cdbd483(writer);
        SixthSection.__n06de973bb45531d52cdbd483(writer);
    }

    /// <summary>
    /// Every section starts as a new BorderSpec, so Serialize and Deserialize can call into all six
    /// right after construction.
    /// </summary>
    public SectionedRecord()
    {
        firstSection = new BorderSpec();
        secondSection = new BorderSpec();
        thirdSection = new BorderSpec();
        fourthSection = new BorderSpec();
        fifthSection = new BorderSpec();
        sixthSection = new BorderSpec();
    }
}
