/// <summary>
/// Wraps an attachment list, passing the three Detail lookups straight through to it, and adds a
/// height and width byte set once at construction. Width and Height return those bytes as ints from
/// 0 to 255, and IsScaled compares them.
/// </summary>
internal class BytePairWrapper: BitSource
{
    private readonly IAttachmentList source;

    private readonly byte height;

    private readonly byte width;

    public BytePairWrapper(IAttachmentList list, byte heightValue, byte widthValue)
    {
        this.source = list;
        this.height = heightValue;
        this.width = widthValue;
    }

    public OperandKind Detail()
    {
        return this.source.Detail();
    }

    public OperandKind Detail(int index)
    {
        return this.source.Detail(index);
    }

    public OperandKind DetailAt(int index)
    {
        return this.source.DetailAt(index);
    }

    public virtual int Width()
    {
        return (int) this.width & 255;
    }

    public virtual int Height()
    {
        return (int) this.height & 255;
    }

    public virtual bool IsScaled()
    {
        // True only when both bytes are equal, so 16 by 16 gives true and 16 by 32 gives false.
        return (int) this.height == (int) this.width;
    }
}
