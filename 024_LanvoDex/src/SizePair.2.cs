internal partial class SizePair : RecordBase
{
    internal int Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }
    internal int Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
        }
    }
    /// <summary>
    /// Width is read before Height and Write emits them in that order, both through BinaryHelper's
    /// int read and write, so changing the order on one side breaks round trips.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        this.Width = BinaryHelper.iqj(reader);
        this.Height = BinaryHelper.iqj(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer)
    {
        BinaryHelper.iqh(writer, this.Width);
        BinaryHelper.iqh(writer, this.Height);
    }
}
