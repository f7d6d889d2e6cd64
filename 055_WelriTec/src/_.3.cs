/*
 * Holds small internal helpers for a document model. RangeRecord is a fixed 12-byte record that
 * reads and writes one unsigned and two signed 32-bit fields. ShortRecordCodec tunes a RecordCodec
 * with 2-byte elements and random access. MathFractionObject tests whether an object sits in a
 * fraction's numerator or denominator. DocumentObjectList clones items and finds where paragraphs
 * start. IntArrayBuffer keeps int offsets that split a string into pieces.
 */
using System;
using System.Runtime.InteropServices;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

/// <summary>
/// Explicit field offsets 0, 4 and 8 lay the three 4-byte fields end to end, so the record is
/// exactly RecordSize bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit), CLSCompliant(false)]
internal class RangeRecord : BinaryCodec
{
    private const int RecordSize = 12;
    [FieldOffset(0)]
    internal uint Signature;
    [FieldOffset(4)]
    internal int StartOffset;
    [FieldOffset(8)]
    internal int EndOffset;
    internal override int GetSize() { return RecordSize; }
    /// <summary>
    /// Fields are read in layout order, with offset advanced by reference after each one;
    /// WriteFields must keep the same order for a round trip to match.
    /// </summary>
    internal override void ReadFields(byte[] data, int offset)
    {
        Signature = BinaryCodec.ᜀ(data, ref offset);
        StartOffset = BinaryCodec.ᜃ(data, ref offset);
        EndOffset = BinaryCodec.ᜃ(data, ref offset);
    }
    /// <summary>
    /// Always returns the fixed RecordSize, so callers advance by 12 bytes per record.
    /// </summary>
    internal override int WriteFields(byte[] data, int offset)
    {
        BinaryCodec.ᜀ(data, ref offset, Signature);
        BinaryCodec.ᜀ(data, ref offset, StartOffset);
        BinaryCodec.ᜀ(data, ref offset, EndOffset);
        return RecordSize;
    }
}

internal class ShortRecordCodec : RecordCodec
{
    /// <summary>
    /// Builds a fresh codec for each call, so no state is shared between runs.
    /// </summary>
    internal static void Run(RecordSource source)
    {
        new ShortRecordCodec().ᜃ(source);
    }
    protected override sprᤲ[] SplitRecords(sprᤲ record)
    {
        return RecordSplitter.ᜃ(record);
    }
    protected override bool SupportsRandomAccess()
    {
        return true;
    }
    protected override int ElementWidth()
    {
        return 2;
    }
}

internal class MathFractionObject : MathElement
{
    /// <summary>
    /// Returns false for anything that is not an OfficeMath object; otherwise the object's inner
    /// element must be a Numerator or Denominator to count as part of a fraction.
    /// </summary>
    internal override bool IsInFractionPart(DocumentObject obj)
    {
        if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return false;
        }
        MathElement element = ((MathFractionHost)obj).ᜄ();
        if (element.ObjectKind() == MathObjectType.Numerator)
        {
            return true;
        }
        return element.ObjectKind() == MathObjectType.Denominator;
    }
    internal override MathObjectType ObjectKind()
    {
        return MathObjectType.Fraction;
    }
    internal MathFractionType FractionKind() { return ((MathFractionType)ᜎ(15460)); }
    /// <summary>
    /// The third argument is false only when the value is Bar.
    /// </summary>
    internal void SetFractionKind(MathFractionType value) { SetAttr(15460, value, value != MathFractionType.Bar); }
}

internal class DocumentObjectList : CollectionEx
{
    internal System.Collections.IList Items() { return InnerList; }
    internal DocumentObjectList(Document document, OwnerHolder owner) : base(document, owner) { }
    /// <summary>
    /// Appends clones to target and keeps what target already holds; items whose Clone returns null
    /// are skipped.
    /// </summary>
    internal void CloneInto(DocumentObjectList target)
    {
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            DocumentObject clone = (InnerList[i] as DocumentObject).Clone();
            if (clone != null)
            {
                target.Items().Add(clone);
            }
        }
    }
    internal bool HasParagraph()
    {
        foreach (DocumentObject item in Items())
        {
            // A Table counts as a paragraph here as well.
            if (item is Paragraph || item is WelriTec.Table)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the index of the last item before the first Paragraph or Table, or 0 if the list is
    /// empty or starts with one; for items [A, B, Paragraph] it returns 1.
    /// </summary>
    internal int FindParagraphIndex()
    {
        int index = 0;
        foreach (DocumentObject item in Items())
        {
            if (item is Paragraph || item is WelriTec.Table)
            {
                break;
            }
            index = Items().IndexOf(item);
        }
        return index;
    }
}

[CLSCompliant(false)]
internal class IntArrayBuffer : sprᶐ
{
    private int[] values;

    internal IntArrayBuffer() : base() { }
    internal IntArrayBuffer(byte[] data) : base(data) { }
    internal IntArrayBuffer(byte[] data, int offset) : base(data, offset) { }
    internal IntArrayBuffer(byte[] data, int offset, int count) : base(data, offset, count) { }
    internal IntArrayBuffer(System.IO.Stream stream, int count) : base(stream, count) { }
    internal int[] Values() { return values; }
    internal void SetValues(int[] value) { values = value; }
    internal override int ByteSize() { return values.Length * 4; }

    /// <summary>
    /// Each value is the start of a piece and the next value ends it, with the last piece running
    /// to the end of text; for values {0, 5, 9} and an 11-character text, index 1 gives
    /// Substring(5, 4) and index 2 gives Substring(9, 2).
    /// </summary>
    internal string ExtractString(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("\xc4ﻃ", 16));
        }
        if (text.Length == 0)
        {
            throw new ArgumentException(ColumnCollection.b("吗兡", 16));
        }
        int lastIndex = (Values().Length - 1);
        if (index < 0 || index > lastIndex)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("\x6464\x6462\x6460﹥", 16), ColumnCollection.b("\x1c90ၒ", 16) + lastIndex.ToString());
        }
        int start = Values()[index];
        int length;
        if (index + 1 >= Values().Length)
        {
            length = (text.Length - start);
        }
        else
        {
            length = (Values()[(index + 1)] - start);
        }
        return text.Substring(start, length);
    }
    internal override void ReadFromBytes(byte[] data, int offset, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("ͷᾹ\x2df7헻퀽Ᾱ\x2df7헻퀽퉿捁", 1));
        }
        if (offset < 0 || offset > data.Length - 1)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("脷㚥蜧", 1), ColumnCollection.b("脷㚥蜧", 1));
        }
        if (count < 0 || offset + count > data.Length)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("蛷㚥蚧", 1));
        }
        // Integer division drops trailing bytes, so a count of 10 gives 2 values built from 8
        // bytes.
        int length = (count / 4);
        values = new int[length];
        System.Buffer.BlockCopy(data, 0, values, 0, (length * 4));
    }
    internal override int WriteToBytes(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("脱脰\x2dfa踼僲", 2));
        }
        if (offset < 0 || offset > data.Length - 1)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("\u1e80ᖂ\u1e84", 2), ColumnCollection.b("\u1e80ᖂ\u1e84", 2));
        }
        // Copies ByteSize bytes, four per stored int, so data must hold at least that many.
        System.Buffer.BlockCopy(values, 0, data, 0, ByteSize());
        return data.Length;
    }
}

internal class PropertyBag
{
    internal ValueNode Primary = new ValueNode();
    internal ValueNode Secondary = new ValueNode();
    internal ValueNode Tertiary = new ValueNode();
    internal ValueNode Quaternary = new ValueNode();
}
