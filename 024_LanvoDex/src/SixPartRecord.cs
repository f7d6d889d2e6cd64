partial class SixPartRecord : RecordBase2
{
    internal SubRecord PartOne
    {
        get { return this.partOne; }
        set { this.partOne = value; }
    }

    internal SubRecord PartTwo
    {
        get { return this.partTwo; }
        set { this.partTwo = value; }
    }

    internal SubRecord PartThree
    {
        get { return this.partThree; }
        set { this.partThree = value; }
    }

    internal SubRecord PartFour
    {
        get { return this.partFour; }
        set { this.partFour = value; }
    }

    internal SubRecord PartFive
    {
        get { return this.partFive; }
        set { this.partFive = value; }
    }

    internal SubRecord PartSix
    {
        get { return this.partSix; }
        set { this.partSix = value; }
    }

    /// <summary>
    /// Requires a leading short of 24, read through BinaryCodec, then reads the six parts in a
    /// fixed order into the instances made by the constructor.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader @in)
    {
        // Selects the message for the exception thrown when the leading value is not 24.
        int messageKey = 13;

        if (BinaryCodec.ReadShort(@in) != 24)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
        }

        this.PartOne.Read(@in);

        this.PartTwo.Read(@in);

        this.PartThree.Read(@in);

        this.PartFour.Read(@in);

        this.PartFive.Read(@in);

        this.PartSix.Read(@in);
    }

    protected override void WriteBody(System.IO.BinaryWriter @out)
    {
        // Writes the same leading 24 that ReadBody checks, so the output passes its own check; the
        // parts must follow in the same order as in ReadBody.
        BinaryCodec.WriteShort(@out, (short)24);
        PartOne.Write(@out);

        PartTwo.Write(@out);

        PartThree.Write(@out);

        PartFour.Write(@out);

        PartFive.Write(@out);

        PartSix.Write(@out);
    }

    /// <summary>
    /// All six parts are created here because ReadBody and WriteBody call them without a null
    /// check; assigning null to one makes those calls throw.
    /// </summary>
    public SixPartRecord()
    {
        partOne = new SubRecord();
        partTwo = new SubRecord();
        partThree = new SubRecord();
        partFour = new SubRecord();
        partFive = new SubRecord();
        partSix = new SubRecord();
    }
}
