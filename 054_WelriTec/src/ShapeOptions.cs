/// <summary>
/// Holds a pending shape operation with integer index, length and order values, plus a flag word
/// whose bits 32, 64 and 128 are tested individually.
/// </summary>
internal class ShapeOptions
{
    internal WelriTec.Fields.Shape.Operation PendingOperation;
    internal int Flags;
    internal int Index;
    internal int Length;
    internal int Order;
    internal bool HasBit32()
    {
        return (this.Flags & 32) != 0;
    }
    internal bool HasBit64()
    {
        return (this.Flags & 64) != 0;
    }
    internal bool HasBit128()
    {
        return (this.Flags & 128) != 0;
    }
}
