/*
 * Holds one fixed-layout font record: Read fills every field from a stream in a set order, Write
 * emits the same fields in the same order, and Clone copies the record with its own signature
 * array. Read and Write must stay in step field for field, or later data in the stream is misread.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class FontTableEntry : BinaryStreamHelper
{
    public const int SignatureLength = 16;
    /// <summary>
    /// Fixed byte count of one record: 14 plus the 16 signature bytes, so 30.
    /// </summary>
    public const int RecordSize = 14 + SignatureLength;

    internal int PitchAndFamily;
    internal int Charset;
    internal byte[] Signature;
    internal int Weight;
    internal int RangeFlags1;
    internal int RangeFlags2;
    internal int RangeFlags3;
    internal int Family;
    internal int ExtraFlags;
    internal int Reserved1;
    internal int Reserved2;


    #region Load

    public void Read(Stream stream)
    {
        PitchAndFamily = stream.ReadByte();
        Charset = stream.ReadByte();
        Signature = base.ᜂ(stream, SignatureLength);
        Weight = BinaryStreamHelper.ᜂ(stream);
        RangeFlags1 = BinaryStreamHelper.ᜁ(stream);
        RangeFlags2 = BinaryStreamHelper.ᜁ(stream);
        RangeFlags3 = BinaryStreamHelper.ᜁ(stream);
        Family = stream.ReadByte();
        ExtraFlags = stream.ReadByte();
        Reserved1 = stream.ReadByte();
        Reserved2 = stream.ReadByte();

        // The check runs only after all fields have been read, so the stream is already past the
        // record when this throws.
        if (ExtraFlags > 0)
        {
            throw new NotImplementedException("Unexpected field is present.");
        }
    }


    #endregion Load
    #region Save

    public void Write(Stream stream)
    {
        // Each int is cast down, so only its low byte reaches the stream.
        stream.WriteByte((byte)PitchAndFamily);
        stream.WriteByte((byte)Charset);
        // Signature must hold at least SignatureLength bytes.
        stream.Write(Signature, 0, SignatureLength);
        BinaryStreamHelper.ᜀ(stream, (short)Weight);
        BinaryStreamHelper.ᜁ(stream, RangeFlags1);
        BinaryStreamHelper.ᜁ(stream, RangeFlags2);
        BinaryStreamHelper.ᜁ(stream, RangeFlags3);
        stream.WriteByte((byte)Family);
        stream.WriteByte((byte)ExtraFlags);
        stream.WriteByte((byte)Reserved1);
        stream.WriteByte((byte)Reserved2);
    }

    #endregion Save

    public FontTableEntry Clone()
    {
        // MemberwiseClone shares the array reference, so the signature is copied by hand.
        // Signature must already be set, for example by Read, or this throws.
        FontTableEntry obj = (FontTableEntry)this.MemberwiseClone();
        obj.Signature = new byte[this.Signature.Length];
        this.Signature.CopyTo(obj.Signature, 0);
        return obj;
    }
}
