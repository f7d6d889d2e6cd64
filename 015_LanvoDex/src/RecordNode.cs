/// <summary>
/// Holds a record of a 16-bit code followed by RecordEntry children, read and written through the
/// base Record's overrides. Read needs DataSize set first, because it stops loading entries once
/// DataSize bytes past its start are consumed; UpdateSize recomputes that size from the children.
/// </summary>
internal class RecordNode : Record
{
    private System.Collections.ArrayList children = new System.Collections.ArrayList();

    internal bool IncludeChildren;

    private int code;

    private int dataSize;

    public RecordNode()
    {
    }

    internal System.Collections.ArrayList Children
    {
        get { return this.children; }
    }

    internal int Code
    {
        get { return this.code; }
        set { this.code = value; }
    }

    internal int DataSize
    {
        get { return this.dataSize; }
        set { this.dataSize = value; }
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        // DataSize counts the 2-byte code too; with DataSize 0 the code is still read and no
        // entries follow.
        long end = A_0.BaseStream.Position + this.DataSize;
        this.Code = BinaryHelper.ReadInt16(A_0);
        while (A_0.BaseStream.Position < end)
        {
            RecordEntry entry = new RecordEntry();
            entry.Load(A_0);
            this.Children.Add(entry);
        }
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        // With IncludeChildren true the code is skipped and only the entries are written.
        if (!this.IncludeChildren)
        {
            BinaryHelper.WriteInt16(A_0, this.Code);
        }

        foreach (RecordEntry entry in this.Children)
        {
            entry.Save(A_0);
        }
    }

    public override bool Equals2(object A_0)
    {
        RecordNode other = A_0 as RecordNode;
        if (other == null)
        {
            return false;
        }

        if (this.Code != other.Code)
        {
            return false;
        }

        if (this.DataSize != other.DataSize)
        {
            return false;
        }

        if (this.Children.Count != other.Children.Count)
        {
            return false;
        }

        for (int i = 0; i < this.Children.Count; i++)
        {
            // Order matters: the same entries in another order make the nodes unequal.
            if (!this.Children[i].Equals(other.Children[i]))
            {
                return false;
            }
        }

        return true;
    }

    internal void UpdateSize()
    {
        // 2 covers the Int16 code; entries sized 6 and 4 give 12.
        this.DataSize = 2;
        foreach (RecordEntry entry in this.Children)
        {
            this.DataSize = this.DataSize + entry.GetTotalSize();
        }
    }
}
