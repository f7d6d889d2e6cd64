/*
 * Plain container of public fields with no behavior; callers set and read them.
 */
using System.Windows.Controls;

internal class StateHolder
{
    public IRasterSink Parent;
    public CMapHandler Handler;
    public object Payload;
    public int Depth;
    public object Context;
    public LongRectangle Cache;
}
