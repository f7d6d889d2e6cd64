/*
 * Abstract base for records that carry a stored length; subclasses supply ReadFrom and WriteTo
 * over BinaryReader and BinaryWriter, and at this level IsValid returns true and GetTag returns 0.
 */
using System.IO;

internal abstract class SizedRecord : sprῧ
{
    private int storedLength;

    internal abstract void ReadFrom(BinaryReader reader);
    internal abstract void WriteTo(BinaryWriter writer);

    /// <summary>
    /// The type goes only to the base constructor; the length only seeds storedLength, which
    /// SetStoredLength can later replace.
    /// </summary>
    protected SizedRecord(int type, int length) : base(type)
    {
        storedLength = length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsValid()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetTag()
    {
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetStoredLength()
    {
        return storedLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStoredLength(int length)
    {
        storedLength = length;
    }
}
