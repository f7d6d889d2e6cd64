/*
 * Plugs an LzwEncoder into the StreamFilter base by wrapping the given stream, and reports
 * "PALETTE" as the filter name.
 */
using System.IO;

internal class LzwStreamFilter: StreamFilter
{
    protected override DelegatingStream CreateStream (Stream stream)
    {
        return new LzwEncoder (stream);
    }

    protected override string FilterName
    {
        get
        {
            return "PALETTE";
        }
    }
}
