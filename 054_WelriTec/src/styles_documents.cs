/*
 * Reads and writes a tree of list attribute nodes, plus a table of per-style values, as a run of
 * records stored at an offset and byte length held in the context's record pair. Each record
 * starts with an int32 length, which is patched in after writing, and an int32 kind. The reader
 * discards the length and switches on the kind, using a stack of parent nodes for nesting push and
 * pop records. The writer stores the start offset, emits the root's records depth first followed
 * by the table, then stores the total byte count.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Holds only static members, and the private constructor prevents instances.
/// </summary>
internal class ListStyleSerializer2
{
    /// <summary>
    /// Inclusive bounds for the value in the kind 5 formatting record; a value outside them, such
    /// as 40000, is written as 0.
    /// </summary>
    private const int RangeLowerBound = 0;
    private const int RangeUpperBound = 31680;

    private ListStyleSerializer2()
    {
    }

    /// <summary>
    /// Returns null when the stored length is zero, without moving the stream; otherwise returns
    /// the root built from the kind 0 record, or null if none appears.
    /// </summary>
    internal static AttributeMap2 ReadStyleTree(DocumentContext5 context, BinaryReader reader, ListStyleCollection styles)
    {
        IntPairRecord2 record = context.rdl.adqo;
        if (record.afff == 0)
        {
            return null;
        }

        // affe is the absolute start offset and afff the byte count, matching what WriteStyleTree
        // stores.
        reader.BaseStream.Position = (long)record.affe;
        Stack stack = new Stack();
        AttributeMap2 root = null;
        AttributeMap2 current = null;

        // Stops once the bytes consumed reach the stored length; for offset 100 and length 40,
        // reading ends at position 140 or later.
        while (reader.BaseStream.Position - record.affe < record.afff)
        {
            // Discards the record length written by PatchRecordLength, so each case must consume
            // exactly its own fields.
            reader.ReadInt32();
            PropertyKind kind = (PropertyKind)reader.ReadInt32();
            switch (kind)
            {
                // A kind 0 record starts a new root and makes it the target for the records that
                // follow it.
                case (PropertyKind)0:
                    root = new AttributeMap2();
                    current = root;
                    break;

                case (PropertyKind)1:
                    {
                        // With a parent on the stack, each properties record creates a child under
                        // the top parent; without one, it fills the current node, or a detached
                        // node if no root exists yet.
                        if (stack.Count > 0)
                        {
                            current = new AttributeMap2();
                            ((AttributeMap2)stack.Peek()).nei().Add(current);
                        }
                        else if (current == null)
                        {
                            current = new AttributeMap2();
                        }
                        current.ncs((IndentKind)reader.ReadInt32());
                        current.ncz(reader.ReadInt32());
                        current.ncs((AlignKind)reader.ReadInt32());
                        // Skips the has-children marker (1 or 2) that WritePropertiesRecord emits.
                        reader.ReadInt32();
                        current.ndc(reader.ReadInt32());
                        current.ndg(reader.ReadInt32());
                        current.ncs((NumberingKind)reader.ReadInt32());
                        // Bit 1 and bit 2 carry two boolean properties, mirroring the flags built
                        // in WritePropertiesRecord.
                        int flags = reader.ReadInt32();
                        current.ncz((flags & 1) != 0);
                        current.ncw((flags & 2) != 0);
                        // Skips the trailing constant 6 written after the flags.
                        reader.ReadInt32();
                        break;
                    }

                case (PropertyKind)2:
                    {
                        // Bit 1 set means push: the current node becomes the parent for the
                        // children that follow. Otherwise pop, which makes the parent current
                        // again.
                        bool push = (reader.ReadInt32() & 1) != 0;
                        if (push)
                        {
                            if (current != null)
                            {
                                stack.Push(current);
                            }
                        }
                        else if (stack.Count > 0)
                        {
                            current = (AttributeMap2)stack.Pop();
                        }
                        break;
                    }

                case (PropertyKind)3:
                    {
                        // The string is always read so the stream stays aligned, but it is dropped
                        // when there is no current node.
                        string text = StringCodec2.urk(reader, true, true);
                        if (current != null)
                        {
                            current.ncu(text);
                        }
                        break;
                    }

                case (PropertyKind)4:
                    {
                        string text = StringCodec2.urk(reader, true, true);
                        if (current != null)
                        {
                            current.ncw(text);
                        }
                        break;
                    }

                case (PropertyKind)5:
                    {
                        // Without a root, the three fields are still consumed to keep later
                        // records aligned.
                        if (root == null)
                        {
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();
                            break;
                        }
                        root.nee(reader.ReadInt32());
                        root.ncs(ColorPalette3.FromPackedArgb(reader.ReadInt32()));
                        // Bit 1 takes precedence: flags 3 gives PatternKind 0, flags 2 gives 2,
                        // and flags 0 gives 1, the inverse of WriteFormattingRecord's switch.
                        int flags = reader.ReadInt32();
                        if ((flags & 1) != 0)
                        {
                            root.ncs((PatternKind)0);
                        }
                        else if ((flags & 2) != 0)
                        {
                            root.ncs((PatternKind)2);
                        }
                        else
                        {
                            root.ncs((PatternKind)1);
                        }
                        break;
                    }

                case (PropertyKind)6:
                    {
                        // Each entry is a 16-bit one-based index followed by a 16-bit value, of
                        // which only the low 12 bits are kept; for example, 0x1005 yields 5.
                        int count = reader.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            int index = reader.ReadInt16();
                            int istd = reader.ReadUInt16() & 4095;
                            // Entries whose index is outside 1 to styles.Count are skipped without
                            // error.
                            if (index < 1 || index > styles.Count)
                            {
                                continue;
                            }
                            ListStyle listStyle = styles[index - 1];
                            listStyle.ListStyleIstd = istd;
                        }
                        break;
                    }
            }
        }

        return root;
    }

    /// <summary>
    /// Writes nothing and leaves the context untouched when there is neither a root nor any styles.
    /// </summary>
    internal static void WriteStyleTree(DocumentContext5 context, BinaryWriter writer, ListStyleCollection styles, AttributeMap2 root)
    {
        if (root == null && styles.Count == 0)
        {
            return;
        }

        // The start offset is recorded before any record is written, so ReadStyleTree can seek
        // straight back to it.
        context.rdl.adqo.affe = (int)writer.BaseStream.Position;

        // The root and its subtree are written only when neh() is true, the same test
        // WriteNodeRecord uses before writing children.
        if (root != null && root.neh())
        {
            WriteNodeRecord(writer, root, true);
        }

        if (styles.chx != null && styles.chx.Count > 0)
        {
            WriteIstdTable(writer, styles);
        }

        // The length spans every record written since the offset was stored; for example, an
        // offset of 100 and an end position of 164 give 64.
        context.rdl.adqo.afff = (int)(writer.BaseStream.Position - context.rdl.adqo.affe);
    }

    /// <summary>
    /// Writes one kind 6 record: length, kind, count, then four bytes per entry. Three entries give
    /// 8 + 4 + 12 = 24 bytes.
    /// </summary>
    private static void WriteIstdTable(BinaryWriter writer, ListStyleCollection styles)
    {
        long start = writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, 6);
        WriteInt32(writer, styles.chx.Count);
        for (int i = 0; i < styles.chx.Count; i++)
        {
            ListStyle listStyle = styles.chx[i];
            // Writes the one-based position, which the reader turns back into a zero-based index.
            writer.Write((short)(i + 1));
            int istd = listStyle.ListStyleIstd;
            writer.Write((short)istd);
        }
        PatchRecordLength(writer, start);
    }

    /// <summary>
    /// For the root, the order is an empty kind 0 record, properties, the two strings, then
    /// formatting. Any node with children then gets push, its children recursively, and pop, which
    /// is the order ReadStyleTree needs to rebuild parent links.
    /// </summary>
    private static void WriteNodeRecord(BinaryWriter writer, AttributeMap2 node, bool isRoot)
    {
        if (isRoot)
        {
            WriteEmptyRecord(writer);
        }

        WritePropertiesRecord(writer, node);
        WriteStringRecord(writer, (PropertyKind)3, node.nct());
        WriteStringRecord(writer, (PropertyKind)4, node.ncv());

        if (isRoot)
        {
            WriteFormattingRecord(writer, node);
        }

        if (!node.neh())
        {
            return;
        }

        WriteNestingRecord(writer, true);
        foreach (AttributeMap2 child in node.nei())
        {
            WriteNodeRecord(writer, child, false);
        }
        WriteNestingRecord(writer, false);
    }

    private static void WriteInt32(BinaryWriter writer, int value)
    {
        writer.Write(value);
    }

    /// <summary>
    /// The length counts the length field itself; an empty record started at 0 and ending at 8 gets
    /// 8. The position is restored to the end so writing continues after the record.
    /// </summary>
    private static void PatchRecordLength(BinaryWriter writer, long start)
    {
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        WriteInt32(writer, (int)(end - start));
        writer.BaseStream.Position = end;
    }

    private static void WriteEmptyRecord(BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, 0);
        PatchRecordLength(writer, start);
    }

    private static void WriteStringRecord(BinaryWriter writer, PropertyKind kind, string text)
    {
        // A null or empty string produces no record, so the reader leaves that property unset.
        if (!Utilities.IsNonEmptyString(text))
        {
            return;
        }

        long start = writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, (int)kind);
        StringCodec2.urk(text, int.MaxValue, writer, true, true);
        PatchRecordLength(writer, start);
    }

    private static void WritePropertiesRecord(BinaryWriter writer, AttributeMap2 node)
    {
        long start = writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, 1);
        WriteInt32(writer, (int)node.ncx());
        WriteInt32(writer, node.ncy());
        WriteInt32(writer, (int)node.nda());
        // The reader skips this marker: 1 means the node has children, 2 means it has none.
        WriteInt32(writer, node.neh() ? 1 : 2);
        WriteInt32(writer, node.ndb());
        WriteInt32(writer, node.ndf());
        WriteInt32(writer, (int)node.nee());
        int flags = 0;
        flags |= node.nef() ? 1 : 0;
        flags |= node.neg() ? 2 : 0;
        WriteInt32(writer, flags);
        WriteInt32(writer, 6);
        PatchRecordLength(writer, start);
    }

    private static void WriteFormattingRecord(BinaryWriter writer, AttributeMap2 node)
    {
        Color color = node.nek();
        // The record is omitted when all three values are at their defaults, so the reader keeps
        // the root's defaults.
        if (color.IsEmpty && node.nel() == 0 && node.nej() == (PatternKind)1)
        {
            return;
        }

        int start = (int)writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, 5);
        WriteInt32(writer, IsInRange(node.nel(), RangeLowerBound, RangeUpperBound) ? node.nel() : 0);
        WriteInt32(writer, ColorPalette3.ToPackedArgb(node.nek()));

        PatternKind pattern = node.nej();
        // PatternKind 0 is written as bit 1 and PatternKind 2 as bit 2; all others are written as
        // 0, which the reader maps back to PatternKind 1.
        switch (pattern)
        {
            case (PatternKind)0:
                WriteInt32(writer, 1);
                break;
            case (PatternKind)2:
                WriteInt32(writer, 2);
                break;
            default:
                WriteInt32(writer, 0);
                break;
        }

        PatchRecordLength(writer, (long)start);
    }

    private static void WriteNestingRecord(BinaryWriter writer, bool push)
    {
        long start = writer.BaseStream.Position;
        WriteInt32(writer, 0);
        WriteInt32(writer, 2);
        WriteInt32(writer, push ? 1 : 0);
        PatchRecordLength(writer, start);
    }

    /// <summary>
    /// Both bounds are inclusive, so min and max themselves count as in range.
    /// </summary>
    private static bool IsInRange(int value, int min, int max)
    {
        if (min <= value)
        {
            return value <= max;
        }
        return false;
    }
}

/// <summary>
/// Named integer constants from 1 to 29 with no entries for 18 or 25; the private constructor
/// prevents instances.
/// </summary>
internal class RecordCodes
{
    public const int RecordCode1 = 1;
    public const int RecordCode2 = 2;
    public const int RecordCode3 = 3;
    public const int RecordCode4 = 4;
    public const int RecordCode5 = 5;
    public const int RecordCode6 = 6;
    public const int RecordCode7 = 7;
    public const int RecordCode8 = 8;
    public const int RecordCode9 = 9;
    public const int RecordCode10 = 10;
    public const int RecordCode11 = 11;
    public const int RecordCode12 = 12;
    public const int RecordCode13 = 13;
    public const int RecordCode14 = 14;
    public const int RecordCode15 = 15;
    public const int RecordCode16 = 16;
    public const int RecordCode17 = 17;
    public const int RecordCode19 = 19;
    public const int RecordCode20 = 20;
    public const int RecordCode21 = 21;
    public const int RecordCode22 = 22;
    public const int RecordCode23 = 23;
    public const int RecordCode24 = 24;
    public const int RecordCode26 = 26;
    public const int RecordCode27 = 27;
    public const int RecordCode28 = 28;
    public const int RecordCode29 = 29;

    private RecordCodes()
    {
    }
}
