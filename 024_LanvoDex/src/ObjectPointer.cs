/*
 * Reads and writes a record made of a marker byte 2, a stored position and the ObjectData that
 * follows it. WriteTo writes these three in the same order that ReadFrom reads them, so a change
 * to one must be made in the other too.
 */
using System;
using System.IO;

internal class ObjectPointer : RecordBase
{
    private long offset;
    private ObjectData data;

    #region Properties
    
    /// <summary>
    /// Position of the referenced data.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal long Offset()
    {
        return offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOffset(long A_0)
    {
        offset = A_0;
    }

    /// <summary>
    /// Referenced data.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ObjectData Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetData(ObjectData A_0)
    {
        data = A_0;
    }
    
    #endregion Properties

    /// <summary>
    /// Construct function
    /// </summary>
    public ObjectPointer()
    {
        data = new ObjectData();
    }

    protected override void ReadFrom(BinaryReader A_0)
    {
        int num = 16;
        // Any first byte other than 2 rejects the record before the offset is read.
        if (2 != A_0.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("_dc(E>F oRvZ&R~`v\"]ucj)Tnd2J`f;TqeJErq", num));
        }
        SetOffset(StreamHelper.hxz(A_0));
        // A new ObjectData built from the offset replaces the one made in the constructor, and it
        // then reads its own fields from the same reader.
        SetData(new ObjectData(Offset()));
        Data().__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void WriteTo(BinaryWriter A_0)
    {
        int num = 4;
        // The constructor always sets data, so this throws only after SetData(null).
        if (Data() == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("_GcIB=;.F/B|G'WumahSxrda.Eoe-QxN*MbWAf0K{rXoc", num));
        }
        // Writes the same marker byte 2 that ReadFrom checks for.
        A_0.Write((byte)2);
        StreamHelper.hxy(A_0, Offset());
        Data().__n06de973bb45531d52cdbd483(A_0);
    }
}
