/*
 * Abstract data element with a settable length that reports itself as an array with ArrayLength 0.
 * Subclasses read and write their own payload through a BinaryReader and BinaryWriter.
 */
using System.IO;

internal abstract class SizedDataBlock : DataElement
{
    private int length;


    protected SizedDataBlock(int elementType, int length)
        : base(elementType)
    {
        this.length = length;
    }

    internal override bool IsArray
    {
        get { return true; }
    }

    internal override int ArrayLength
    {
        get { return 0; }
    }

    /// <summary>
    /// Length
    /// </summary>
    internal int Length
    {
        get { return length; }
        set { length = value; }
    }

    internal abstract void ReadFrom(BinaryReader reader);

    internal abstract void WriteTo(BinaryWriter writer);
}
