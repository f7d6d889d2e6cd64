/// <summary>
/// Holds a data source and reports Length from a value reached through it.
/// </summary>
class ByteStreamSource : spr167
{

    protected spr4760 dataSource;

    internal ByteStreamSource(spr4760 A_0)
    {
        dataSource = A_0;
    }

    public virtual long Length
    {
        get { return this.dataSource.__n349c41201b62db851192665c().xxo().hvf.Length; }
    }
}
