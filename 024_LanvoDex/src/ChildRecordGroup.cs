internal partial class ChildRecordGroup : RecordBase
{
    internal ChildRecord GetFirst()
    {
        return this.First;
    }

    internal void SetFirst(ChildRecord value)
    {
        this.First = value;
    }

    internal ChildRecord GetSecond()
    {
        return this.Second;
    }

    internal void SetSecond(ChildRecord value)
    {
        this.Second = value;
    }

    internal ChildRecord GetThird()
    {
        return this.Third;
    }

    internal void SetThird(ChildRecord value)
    {
        this.Third = value;
    }

    internal ChildRecord GetFourth()
    {
        return this.Fourth;
    }

    internal void SetFourth(ChildRecord value)
    {
        this.Fourth = value;
    }

    internal ChildRecord GetFifth()
    {
        return this.Fifth;
    }

    internal void SetFifth(ChildRecord value)
    {
        this.Fifth = value;
    }

    internal ChildRecord GetSixth()
    {
        return this.Sixth;
    }

    internal void SetSixth(ChildRecord value)
    {
        this.Sixth = value;
    }

    /// <summary>
    /// Reads a 16-bit marker that must equal 24, or throws. It then reads the six children in
    /// place, into the instances the constructor created. A child that was set to null makes its
    /// Read call throw a NullReferenceException.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        if (BinaryHelper.ReadInt16(reader) != 24)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.GetText("", 8));
        }
        // The order First through Sixth must match WriteContent exactly. Swapping two lines here
        // without swapping them there would put each child's bytes into a different slot.
        this.GetFirst().Read(reader);
        this.GetSecond().Read(reader);
        this.GetThird().Read(reader);
        this.GetFourth().Read(reader);
        this.GetFifth().Read(reader);
        this.GetSixth().Read(reader);
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        // Writes the same 24 that ReadContent checks, so a group written here reads back without
        // throwing.
        BinaryHelper.WriteInt16(writer, (short)24);
        this.GetFirst().Write(writer);
        this.GetSecond().Write(writer);
        this.GetThird().Write(writer);
        this.GetFourth().Write(writer);
        this.GetFifth().Write(writer);
        this.GetSixth().Write(writer);
    }

    /// <summary>
    /// Creates all six children up front, so ReadContent and WriteContent can call them without
    /// null checks.
    /// </summary>
    public ChildRecordGroup()
    {
        this.First = new ChildRecord();
        this.Second = new ChildRecord();
        this.Third = new ChildRecord();
        this.Fourth = new ChildRecord();
        this.Fifth = new ChildRecord();
        this.Sixth = new ChildRecord();
    }
}
