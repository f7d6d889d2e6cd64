/*
 * Serializes a marker followed by a flag. Before loading the flag, ReadContent copies a value from
 * the reader into it.
 */
using System.IO;

internal class FlaggedBlock : BinaryRecord
{
    internal Marker2 GetMarker()
    {
        return marker;
    }
    internal void SetMarker(Marker2 A_0)
    {
        marker = A_0;
    }
    internal Flag GetFlag()
    {
        return flag;
    }
    internal void SetFlag(Flag A_0)
    {
        flag = A_0;
    }
    protected override void ReadContent(BinaryReader A_0)
    {
        GetMarker().Load(A_0);
        // The reader must be a BoolHolder; otherwise a is null and the next line throws.
        BoolHolder a = A_0 as BoolHolder;
        GetFlag().SetValue(a.GetValue());
        GetFlag().Load(A_0);
    }
    protected override void WriteContent(BinaryWriter A_0)
    {
        GetMarker().Save(A_0);
        GetFlag().Save(A_0);
    }
    private Marker2 marker = new Marker2();
    private Flag flag = new Flag();
}
