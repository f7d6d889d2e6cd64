/*
 * Abstract base for property items that are read and written through BinaryReader and
 * BinaryWriter; subclasses supply Read and Write. It keeps a settable depth given at construction
 * and always reports itself valid with kind 0.
 */
using System.IO;

internal abstract class SerializableRecord : PropertyItem
{
    private int depth;

    internal abstract void Read(BinaryReader A_0);

    internal abstract void Write(BinaryWriter A_0);

    protected SerializableRecord(int A_0, int A_1) : base(A_0)
    {
        depth = A_1;
    }

    internal override bool IsValid()
    {
        return true;
    }

    internal override int GetKind()
    {
        return 0;
    }

    internal int GetDepth()
    {
        return depth;
    }

    internal void SetDepth(int A_0)
    {
        depth = A_0;
    }
}
