/*
 * Carries one Operation, a flag mask and three integer arguments as mutable fields; the three
 * helpers each test one bit of Flags (32, 64 or 128).
 */
using WelriTec.Fields.Shape;

internal class ShapeOperationState
{
    internal bool HasFlag32()
    {
        return (this.Flags & 32) != 0;
    }

    internal bool HasFlag64()
    {
        return (this.Flags & 64) != 0;
    }

    internal bool HasFlag128()
    {
        return (this.Flags & 128) != 0;
    }

    internal Operation Operation;

    internal int Flags;

    internal int Argument1;

    internal int Argument2;

    internal int Argument3;
}
