/*
 * Holds a paragraph's style index and its property bytes, filled from a byte array, a stream or a
 * record and written back to a stream. Parse checks the range, takes a two-byte style index unless
 * propertiesOnly is set, then hands the rest to the ByteSource. Serialize writes the style index
 * followed by the properties. The typed properties below read and write single entries in that
 * ByteSource by numeric key.
 */
using System;
using System.IO;
using WelriTec.Core.Biff_Records;

/// <summary>
/// List Data for Paragraph Records.
/// </summary>
[CLSCompliant(false)]
internal class ParagraphListData : sprᴘ
{
    #region Fields
    /// <summary>
    ///  Index of the paragraph style.
    /// </summary>
    protected ushort styleIndex;
    /// <summary>
    /// Created up front so parsing can fill it; the setter may replace it or set it to null, which
    /// Serialize and WriteProperties check for.
    /// </summary>
    protected ByteSource properties = new ByteSource();
    /// <summary>
    /// Set only by the stream constructor; when true, Parse treats every byte as property data and
    /// leaves styleIndex as it was.
    /// </summary>
    private bool propertiesOnly;
    #endregion

    #region Constructors

    internal ParagraphListData()
    {
    }
    internal ParagraphListData(byte[] data)
    {
        this.ᜂ(data);
    }
    internal ParagraphListData(byte[] data, Int32 offset)
    {
        this.ᜁ(data, offset);
    }
    //---------------------------------------------------------
    /// <summary>
    /// read directly from a byte buffer
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="length"></param>
    internal ParagraphListData(byte[] data, Int32 offset, Int32 length)
    {
        this.Parse(data, offset, length);
    }
    //---------------------------------------------------------
    internal ParagraphListData(Stream stream, Int32 offset, bool propertiesOnly)
    {
        this.propertiesOnly = propertiesOnly;
        this.ᜀ(stream, offset);
    }

    /// <summary>
    /// The whole record payload is parsed from offset 0, so it must hold at least two bytes or
    /// Parse throws.
    /// </summary>
    internal ParagraphListData(BinaryDataRecord record)
    {
        byte[] arr = record.Data();
        this.Parse(arr, 0, arr.Length);
    }
    #endregion

    #region Methods
    internal override void Parse(byte[] data, Int32 offset, Int32 length)
    {
        if (data == null)
        {
            throw(new System.ArgumentNullException());
        }

        if (offset < 0)
        {
            throw( new System.ArgumentOutOfRangeException());
        }

        // At least two bytes are required even when propertiesOnly skips the style index.
        if (length < 2)
        {
            throw( new System.ArgumentOutOfRangeException()); 
        }

        if ((offset > data.Length))
        {
            throw (new System.ArgumentOutOfRangeException());
        }

        // With 10 bytes, offset 4 and length 6 pass, but length 7 throws.
        if ((length + offset) > data.Length)
        {
            throw( new System.ArgumentOutOfRangeException()); 
        }

        if (!propertiesOnly)
        {
            // read the style index
            styleIndex = BitConverter.ToUInt16(data, offset);

            // BitConverter reads the index in the platform's byte order; the remaining length can
            // reach zero, so a length of 2 leaves no property bytes.
            offset += 2;
            length -= 2;
        }

        // parse the property list
        properties.ᜀ(data, offset, length);
    }

    internal override int Serialize(Stream stream)
    {
        int length = 0;

        // The style index is written even for data parsed with propertiesOnly, so the result is 2
        // plus what the properties write, or just 2 when properties is null.
        length += 2;

        // write data
        stream.Write(BitConverter.GetBytes(styleIndex), 0, 2);
        if (properties != null)
            length += properties.ᜄ(stream);

        return length;
    }
    /// <summary>
    /// Writes only the property bytes, without the style index, and returns 0 when properties is
    /// null.
    /// </summary>
    internal int WriteProperties(Stream stream)
    {
        int length = 0;

        // write data
        if (properties != null)
            length += properties.ᜄ(stream);

        return length;
    }

    internal ushort StyleIndex
    {
        get {return styleIndex;}
        set { styleIndex = value;}
    }
    internal ByteSource Properties
    {
        get { return properties; }
        set { properties = value; }
    }
    internal Int32 PropertyBytes
    {
        get { return (int)this.properties.ᜈ(); }
    }

    internal override Int32 Size
    {
        // Counts 2 bytes for the style index plus the value properties.ᜇ() returns.
        get { return (int) 2 + this.properties.ᜇ(); }
    }
    internal ushort ListOverrideIndex
    {
        get {return this.properties.ᜁ(17920,(ushort)0);}
        set {
            // Writes only when the value differs from what the getter reads, so assigning the
            // current value leaves the property bytes untouched.
            if(ListOverrideIndex != value)
                this.properties.ᜀ(17920,value);
        }
    }

    internal ParagraphJustify Justification
    {
        // The stored byte is cast straight to ParagraphJustify, so the enum values must match the
        // stored bytes.
        get { return (ParagraphJustify) this.properties.ᜀ(9219,(byte)0);}
        set { this.properties.ᜁ(9219,(byte)value);}
    }

    private ParagraphJustify RegularJustification
    {
        get { return (ParagraphJustify)this.properties.ᜀ(9313, (byte)0); }
        set { this.properties.ᜁ(9313, (byte)value); }
    }

    internal bool FirstBoolFlag
    {
        get { return this.properties.ᜀ(9221,false);}
        set { this.properties.ᜁ(9221,value);}
    }

    internal bool SecondBoolFlag
    {
        get { return this.properties.ᜀ(9222,false);}
        set { this.properties.ᜁ(9222,value);}
    }

    internal bool ThirdBoolFlag
    {
        get { return this.properties.ᜀ(9222, false); }
        set { this.properties.ᜁ(9222, value); }
    }
    #endregion
}
