/*
 * Declares what a data source must provide: a stream, a size and a completion flag.
 */
using System.IO;

internal abstract class DataSourceBase
{
    public abstract Stream
                GetStream();
    public abstract int
                GetSize();
    public abstract bool IsComplete
    ();

    protected DataSourceBase()
    {
    }
}
