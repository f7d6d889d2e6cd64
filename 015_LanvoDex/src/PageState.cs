/// <summary>
/// ResourceHolder that also carries a depth, an offset and a RenderingOptions anchor. SetAnchor
/// replaces null with a new RenderingOptions, so GetAnchor never returns null.
/// </summary>
internal class PageState : ResourceHolder
{
    private int depth;
    private int offset;
    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        {
            depth = value;
            return;
        }
    }

    public int GetOffset()
    {
        return offset;
    }

    public void SetOffset(int value)
    {
        {
            offset = value;
            return;
        }
    }

    public RenderingOptions GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(RenderingOptions value)
    {
        {
            anchor = value == null ? new RenderingOptions() : value;
        }
    }

    private RenderingOptions anchor = new RenderingOptions();
}
