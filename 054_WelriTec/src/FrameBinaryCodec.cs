/*
 * Reads and writes a frameset tree and per-list style-sheet indices as a run of length-prefixed
 * records, stored in the document section whose offset and length are Slot6.mtt and Slot6.mtu.
 * Each record starts with a 32-bit length and a 32-bit type code. ReadFrames walks the records
 * until the section length is used up, keeping a stack so that push and pop records nest frames
 * under their parent. WriteFrames emits the same shape depth first, reserving a zero length slot
 * per record and patching it afterwards with WriteLength, then stores the section offset and
 * length back into Slot6.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.Dofr;

internal class FrameBinaryCodec
{
    /// <summary>
    /// Inclusive bounds for a frameset border width, the same 0 to 31680 range that
    /// WriteFramesetProperties checks with literals.
    /// </summary>
    private const int MinBorderWidth = 0;
    private const int MaxBorderWidth = 31680;

    /// <summary>
    /// Only static members are used, and the private constructor keeps the class from being
    /// instantiated elsewhere.
    /// </summary>
    private FrameBinaryCodec()
    {

    }

    internal static Frame2 ReadFrames(FileInformationBlock info, System.IO.BinaryReader reader, WelriTec.Collections.ListStyleCollection listStyles)
    {
        Stack stack;
        DataSection header;
        Frame2 result;
        Frame2 frame;
        bool pushFrame;
        bool noBorder;
        bool raisedBorder;
        int sizeOfLsts;
        int list_index;
        int paragraphStyleNameIndex;
        int additionalMechanism;
        int styleSheetDescriptorIstd;
        ListStyle listStyle;
        int flags;
        int value;
        Dofrt recordType;
        long recordStart;
        int recordLength;
        long sectionEnd;

        header = info.DocumentProperties.Slot6;

        // An empty section means the document has no frames, so null is returned and the stream
        // position is left unchanged.
        if (header.mtu == 0)
        {
            return null;
        }

        reader.BaseStream.Position = header.mtt;
        // Absolute end of the section, used to keep list entries and skipped records from reading
        // past it; for example mtt 512 and mtu 96 give 608.
        sectionEnd = (long)header.mtt + header.mtu;

        stack = new Stack();
        result = null;
        frame = null;

        while (reader.BaseStream.Position - header.mtt < header.mtu)
        {
            recordStart = reader.BaseStream.Position;
            recordLength = reader.ReadInt32(); // record length
            recordType = (Dofrt)reader.ReadInt32();

            switch (recordType)
            {
                // Starts the root frameset. Later frame records fill this object until a push
                // record moves nesting down a level.
                case Dofrt.DofrtFs:
                    result = new Frame2();
                    frame = result;
                    break;

                case Dofrt.DofrtFsnp:
                    // Bit 0 set means push: the current frame becomes the parent for following
                    // frame records. Clear means pop back to the saved parent. A pop on an empty
                    // stack is ignored.
                    pushFrame = ((reader.ReadInt32() & 0x0001) != 0);

                    if (pushFrame)
                    {
                        stack.Push(frame);
                    }
                    else if (stack.Count > 0)
                    {
                        frame = (Frame2)stack.Pop();
                    }
                    break;

                case Dofrt.DofrtRglstsf:
                    sizeOfLsts = reader.ReadInt32();
                    list_index = 0;

                    //ListStyleSheetDescriptor
                    while (list_index < sizeOfLsts && reader.BaseStream.Position + 4 <= sectionEnd)
                    {
                        paragraphStyleNameIndex = reader.ReadInt16(); //The list index in the lst 
                        additionalMechanism = reader.ReadUInt16();
                        // Only the low 12 bits hold the style-sheet index; for example 0x3005
                        // yields 5.
                        styleSheetDescriptorIstd = additionalMechanism & 0x0FFF;

                        // Out-of-range list indices are skipped, so the loop still advances over
                        // their four bytes without changing any list style.
                        if (paragraphStyleNameIndex >= 0 && paragraphStyleNameIndex < listStyles.Count)
                        {
                            listStyle = listStyles[paragraphStyleNameIndex];
                            listStyle.ListStyleIstd = styleSheetDescriptorIstd;
                        }

                        list_index++;
                    }
                    break;

                case Dofrt.DofrtFsn:
                    // Inside a push, each frame record creates a new child under the frame on top
                    // of the stack. Outside any push, the record fills the current frame, which is
                    // the root.
                    if (stack.Count > 0)
                    {
                        //FramesetNested
                        frame = new Frame2();
                        ((Frame2)stack.Peek()).qkc().dij(frame);
                    }

                    frame.qjv((FrameDividerPositionType)reader.ReadInt32());
                    frame.qjt(reader.ReadInt32());

                    frame.qjv((FrameLayoutType)reader.ReadInt32());
                    reader.ReadInt32(); // _reserved1
                    frame.qka(reader.ReadInt32());
                    frame.qjr(reader.ReadInt32());
                    frame.qjv((FrameScrollType)(reader.ReadInt32()));

                    flags = reader.ReadInt32();
                    // Bit 0 and bit 1 of the flags word are passed to separate setters, in the
                    // same layout WriteFrameRecord builds.
                    frame.qjv((flags & 0x0001) != 0);
                    frame.qkr((flags & 0x0002) != 0);
                    reader.ReadInt32(); // _reserved2
                    break;

                case Dofrt.DofrtFsnName:
                    frame.qjt(BitFieldHelper.oqu(reader, true, true));
                    break;

                case Dofrt.DofrtFsnFnm:
                    frame.qjv(BitFieldHelper.oqu(reader, true, true));
                    break;

                case Dofrt.DofrtFsnSpbd:
                    // Frameset-wide border settings always apply to the root, whatever frame is
                    // current.
                    result.qkr(reader.ReadInt32());
                    result.qjv(BorderTypeCodec.addi(reader.ReadInt32()));

                    value = reader.ReadInt32();
                    noBorder = ((value & 0x0001) != 0);
                    raisedBorder = ((value & 0x0002) != 0);

                    // No-border takes precedence over raised; a value of 3 gives None, 2 gives
                    // Raised and 0 gives Simple.
                    if (noBorder)
                    {
                        result.qjv(FramesetBorderType.None);
                    }
                    else if (raisedBorder)
                    {
                        result.qjv(FramesetBorderType.Raised);
                    }
                    else
                    {
                        result.qjv(FramesetBorderType.Simple);
                    }
                    break;

                default:
                    // Unknown records are skipped by their declared length, but only when it
                    // exceeds the 8-byte header and stays inside the section. Otherwise reading
                    // continues straight after the header.
                    if (recordLength > 8 && recordStart + recordLength <= sectionEnd)
                    {
                        reader.BaseStream.Position = recordStart + recordLength;
                    }
                    break;
            }
        }

        return result;
    }

    internal static void WriteFrames(FileInformationBlock info, System.IO.BinaryWriter writer, WelriTec.Collections.ListStyleCollection listStyles, Frame2 frameset)
    {
        // With nothing to write, the function returns before touching Slot6, so the section keeps
        // its previous offset and length.
        if (frameset == null && listStyles.Count == 0)
        {
            return;
        }

        // The section starts at the current writer position. Its length is computed after all
        // records are written, as the distance from that position.
        info.DocumentProperties.Slot6.mtt = (int)(writer.BaseStream.Position);

        // The tree is written only when qlh() is true for the root.
        if (frameset != null && frameset.qlh())
        {
            WriteFrameTree(writer, frameset, true);
        }

        if (listStyles.ahzi != null && listStyles.ahzi.Count > 0)
        {
            WriteListStyleDescriptors(writer, listStyles);
        }

        info.DocumentProperties.Slot6.mtu = (int)(writer.BaseStream.Position - info.DocumentProperties.Slot6.mtt);
    }

    private static void WriteListStyleDescriptors(BinaryWriter writer, ListStyleCollection listStyles)
    {
        long pos;
        int items_in_list;
        ListStyle res;
        int list_id;

        pos = writer.BaseStream.Position;
        WriteInt(writer, 0); //Length Record

        // Type code 6 is followed by the entry count and then one pair of 16-bit values per entry.
        WriteInt(writer, 6);
        WriteInt(writer, listStyles.ahzi.Count);

        items_in_list = 0;

        while (items_in_list < listStyles.ahzi.Count)
        {
            res = listStyles.ahzi[items_in_list];

            // Entries are written with a 1-based list number, such as 1 for the first entry in
            // ahzi, followed by its ListStyleIstd.
            writer.Write((short)(items_in_list + 1));
            list_id = res.ListStyleIstd;
            writer.Write((short)list_id);

            items_in_list++;
        }

        WriteLength(writer, pos); //Write Length
        return;
    }

    private static void WriteFrameTree(BinaryWriter writer, Frame2 frame, bool isRoot)
    {
        // Only the root is preceded by an 8-byte record with type code 0.
        if (isRoot)
        {
            WriteFramesetRecord(writer);
        }

        WriteFrameRecord(writer, frame);
        WriteStringRecord(writer, Dofrt.DofrtFsnName, frame.qjs());
        WriteStringRecord(writer, Dofrt.DofrtFsnFnm, frame.qju());

        if (isRoot)
        {
            WriteFramesetProperties(writer, frame);
        }

        // Children are wrapped in a push record and a pop record, so ReadFrames attaches them to
        // this frame and then returns to it.
        if (frame.qlh())
        {
            WriteNestingRecord(writer, true);

            foreach (Frame2 child in frame.qkc())
            {
                WriteFrameTree(writer, child, false);
            }

            WriteNestingRecord(writer, false);
        }
    }

    private static void WriteInt(BinaryWriter writer, int value)
    {
        writer.Write(value);
    }

    /// <summary>
    /// Back-patches a record's length placeholder and restores the position. For example, start 100
    /// and current 136 write 36 at offset 100, then seek back to 136.
    /// </summary>
    private static void WriteLength(BinaryWriter writer, long start)
    {
        long pos1;

        pos1 = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        WriteInt(writer, (int)(pos1 - start));
        writer.BaseStream.Position = pos1;
    }

    private static void WriteFramesetRecord(BinaryWriter writer)
    {
        long pos;

        pos = writer.BaseStream.Position;
        WriteInt(writer, 0);
        WriteInt(writer, 0);
        WriteLength(writer, pos);
    }

    private static void WriteStringRecord(BinaryWriter writer, Dofrt recordType, string text)
    {
        long pos1;

        // Nothing is written when gnq returns false, so the reader sees no record and leaves that
        // frame value unset.
        if (!StringHelper.gnq(text))
        {
            return;
        }

        pos1 = writer.BaseStream.Position;
        WriteInt(writer, 0);
        WriteInt(writer, (int)recordType);
        BitFieldHelper.oqu(text, int.MaxValue, writer, true, true);
        WriteLength(writer, pos1);
    }

    private static void WriteFrameRecord(System.IO.BinaryWriter writer, Frame2 frame)
    {
        long pos1;
        int flags;

        pos1 = writer.BaseStream.Position;
        WriteInt(writer, 0);

        WriteInt(writer, 1);
        WriteInt(writer, (int)(frame.qjw()));
        WriteInt(writer, frame.qjx());
        WriteInt(writer, (int)frame.qjy());
        // This value lands in the slot ReadFrames discards as _reserved1.
        WriteInt(writer, frame.qlh() ? 1 : 2);
        WriteInt(writer, frame.qjz());
        WriteInt(writer, frame.qke());
        WriteInt(writer, (int)frame.qlf());

        flags = 0;

        // Bit 0 comes from qlg() and bit 1 from qkr(), in the order ReadFrames decodes them.
        flags |= frame.qlg() ? 0x0001 : 0;
        flags |= frame.qkr() ? 0x0002 : 0;

        WriteInt(writer, flags);
        WriteInt(writer, 6);

        WriteLength(writer, pos1);
    }

    private static void WriteFramesetProperties(System.IO.BinaryWriter writer, Frame2 frame)
    {
        int intPos1;
        long location;
        FramesetBorderType border;
        Color color;

        color = frame.qlj();

        // All-default settings (empty color, zero width, Simple border) are omitted, and
        // ReadFrames then leaves the root's settings as constructed.
        if (color.IsEmpty && frame.qlk() == 0 && frame.qli() == FramesetBorderType.Simple)
        {
            return;
        }

        intPos1 = (int)writer.BaseStream.Position;

        WriteInt(writer, 0);
        WriteInt(writer, 5);

        // Widths outside 0 to 31680 are stored as 0; for example 31681 becomes 0.
        if (IsInRange(frame.qlk(), 0, 31680))
        {
            location = frame.qlk();
        }
        else
        {
            location = 0;
        }

        WriteInt(writer, (int)location);
        WriteInt(writer, BorderTypeCodec.addi(frame.qlj()));
        
        border = frame.qli();

        // The codes mirror the bits ReadFrames tests: 1 sets bit 0 for None, 2 sets bit 1 for
        // Raised, and 0 means Simple. Unlisted values also fall back to 0.
        switch (border)
        {
            case FramesetBorderType.None:
                WriteInt(writer, 1);
                break;

            case FramesetBorderType.Simple:
                WriteInt(writer, 0);
                break;

            case FramesetBorderType.Raised:
                WriteInt(writer, 2);
                break;

            default:
                WriteInt(writer, 0);
                break;
        }

        WriteLength(writer, intPos1);
    }

    private static void WriteNestingRecord(BinaryWriter writer, bool push)
    {
        long pos1;

        pos1 = writer.BaseStream.Position;
        WriteInt(writer, 0);
        WriteInt(writer, 2);
        // Writes 1 to open a nesting level and 0 to close it, matching bit 0 of the push flag that
        // ReadFrames reads.
        WriteInt(writer, push ? 1 : 0);
        WriteLength(writer, pos1);
    }

    private static bool IsInRange(int value, int min, int max)
    {
        if (min <= value)
        {
            return value <= max;
        }

        return false;
    }
}
