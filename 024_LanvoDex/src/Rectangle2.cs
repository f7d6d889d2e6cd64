/*
 * Stores a rectangle as four 32-bit integers, 16 bytes in all, using the little-endian encoding of
 * BinaryReader and BinaryWriter.
 */
using System.IO;

/************************ Rectangle2.cs ************************/

internal partial class Rectangle2 : RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName] internal int Left()
    {
        return left;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Left(int A_0)
    {
        left = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal int Top()
    {
        return top;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Top(int A_0)
    {
        top = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal int Right()
    {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Right(int A_0)
    {
        right = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal int Bottom()
    {
        return bottom;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Bottom(int A_0)
    {
        bottom = A_0;
    }

    /// <summary>
    /// The stream order is Top, Bottom, Right, Left, not the order the accessors are declared in.
    /// Write uses the same order, so Read and Write must change together.
    /// </summary>
    protected override void Read(BinaryReader A_0)
    {
        Top(A_0.ReadInt32());
        Bottom(A_0.ReadInt32());
        Right(A_0.ReadInt32());
        Left(A_0.ReadInt32());
    }

    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(Top());
        A_0.Write(Bottom());
        A_0.Write(Right());
        A_0.Write(Left());
    }

    public Rectangle2()
    {
    }
}
