/*
 * Parses a toolbar customization block to learn its length and where flagged 32-bit offset fields
 * sit, then returns a copy of the block's bytes with those offsets rebased. Each entry point sets
 * the shared reader field and walks the structure through ReadCustomizations and its helpers. The
 * helpers skip most values and collect stream positions into offsetPositions, and RebaseOffsets
 * then patches the copied buffer. Positions are recorded in the parsing stream's coordinates, so
 * the rebase subtracts the block start from each position before patching.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class ToolbarDataReader
{
    private BinaryReader reader;
    /// <summary>
    /// Stream positions, in the parsing stream, of Int32 fields that ReadEntry marked for rebasing.
    /// </summary>
    private readonly ArrayList offsetPositions = new ArrayList();

    public ToolbarDataReader()
    {
    }

    internal byte[] ReadBlock(BinaryReader A_0)
    {
        this.reader = A_0;
        // Parsing first measures the block: the distance the reader moves is its byte count, then
        // the stream is rewound to copy exactly those bytes.
        int num = (int) this.reader.BaseStream.Position;
        this.ReadCustomizations();
        int count = ((int) this.reader.BaseStream.Position) - num;
        this.reader.BaseStream.Position = num;
        byte[] buffer = this.reader.ReadBytes(count);
        // Offsets become relative to the block start: if the block starts at 1000 and a field at
        // 1020 holds 1500, buffer position 20 is rewritten to 500.
        this.RebaseOffsets(buffer, num, 0);
        return buffer;
    }

    internal byte[] ReadBlockFromBytes(byte[] A_0, int A_1)
    {
        // Null or empty input yields null without parsing.
        if (A_0 == null || A_0.Length == 0)
        {
            return null;
        }
        this.reader = new BinaryReader(new MemoryStream(A_0));
        this.ReadCustomizations();
        // The whole input is copied, not just the parsed part, so any trailing bytes stay in the
        // result.
        byte[] buffer = new byte[A_0.Length];
        for (int i = 0; i < A_0.Length; i++)
        {
            buffer[i] = A_0[i];
        }
        // Positions here already start at 0, so each offset only gains A_1: a stored 40 with A_1
        // of 200 becomes 240.
        this.RebaseOffsets(buffer, 0, A_1);
        return buffer;
    }

    /// <summary>
    /// Each recorded position minus A_1 indexes into A_0, and the Int32 there is rewritten as value
    /// minus A_1 plus A_2, patching the buffer in place through a MemoryStream over it.
    /// </summary>
    private void RebaseOffsets(byte[] A_0, int A_1, int A_2)
    {
        if (this.offsetPositions.Count != 0)
        {
            MemoryStream stream = new MemoryStream(A_0);
            BinaryReader reader = new BinaryReader(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (int num in this.offsetPositions)
            {
                int num2 = num - A_1;
                reader.BaseStream.Position = num2;
                int num3 = reader.ReadInt32();
                int num4 = (num3 - A_1) + A_2;
                // Rewinding makes the write overwrite the same four bytes just read, since reader
                // and writer share one stream.
                reader.BaseStream.Position = num2;
                writer.Write(num4);
            }
        }
    }

    private void ReadCustomizations()
    {
        this.reader.ReadByte();
        this.reader.ReadInt16();
        this.reader.ReadByte();
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        // Number of customizations parsed below.
        int num = this.reader.ReadInt16();
        // Byte count of a run that is skipped before the customizations.
        int count = this.reader.ReadInt32();
        this.ReadStoredBytes(count);
        for (int i = 0; i < num; i++)
        {
            this.ReadCustomization();
        }
    }

    private void ReadCustomization()
    {
        int num = this.reader.ReadInt32();
        this.reader.ReadInt16();
        int num2 = this.reader.ReadInt16();
        // A nonzero first Int32 means num2 entries follow; zero means a single toolbar.
        if (num != 0)
        {
            for (int i = 0; i < num2; i++)
            {
                this.ReadEntry();
            }
        }
        else
        {
            this.ReadToolbar();
        }
    }

    private void ReadEntry()
    {
        this.reader.ReadByte();
        this.reader.ReadByte();
        this.reader.ReadInt32();
        this.reader.ReadInt32();
        // Position of the Int32 that may need rebasing, captured before it is read.
        int num = (int) this.reader.BaseStream.Position;
        this.reader.ReadInt32();
        int num2 = this.reader.ReadUInt16();
        this.reader.ReadUInt16();
        // That Int32 is treated as an offset only when the low bit of the following UInt16 is set.
        bool flag = (num2 & 1) != 0;
        if (flag)
        {
            this.offsetPositions.Add(num);
        }
    }

    private void ReadToolbar()
    {
        BinaryStreamHelper.ᜀ(this.reader, true, false);
        int num = this.reader.ReadInt32();
        // Skips as many bytes as the Int32 just read, less 4, then reads a control count.
        this.ReadStoredBytes(num - 4);
        int num2 = this.reader.ReadInt32();
        for (int i = 0; i < num2; i++)
        {
            this.ReadControl();
        }
    }

    private void ReadControl()
    {
        ControlDescriptor descriptor = new ControlDescriptor(this.reader);
        // An extra Int32 is skipped unless descriptor.ᜂ is 1 or 4177.
        if ((descriptor.ᜂ != 1) && (descriptor.ᜂ != 4177))
        {
            this.reader.ReadInt32();
        }
        // For ActiveX nothing more is read for this control.
        if (descriptor.ᜁ == ControlType.ActiveX)
        {
            return;
        }
        this.ReadGeneralInfo();
        switch (descriptor.ᜁ)
        {
            case ControlType.Button:
            case ControlType.ExpandingGrid:
                this.ReadButtonSpecific();
                break;

            case ControlType.Edit:
            case ControlType.DropDown:
            case ControlType.ComboBox:
            case ControlType.SplitDropDown:
            case ControlType.GraphicDropDown:
            case ControlType.GraphicCombo:
                // These kinds carry extra data only when descriptor.ᜂ is 1.
                if (descriptor.ᜂ == 1)
                {
                    this.ReadComboDropDownSpecific();
                }
                break;

            case ControlType.Popup:
            case ControlType.ButtonPopup:
            case ControlType.SplitButtonPopup:
            case ControlType.SplitButtonMRUPopup:
                this.ReadMenuSpecific();
                break;
        }
    }

    private void ReadGeneralInfo()
    {
        TBCGIFlags flags = (TBCGIFlags) this.reader.ReadByte();
        // Each set flag adds its fields in this fixed order; a clear flag means the fields are
        // absent from the stream.
        if ((flags & TBCGIFlags.SaveText) != 0)
        {
            this.ReadString();
        }
        if ((flags & TBCGIFlags.SaveMiscUIStrings) != 0)
        {
            this.ReadString();
            this.ReadString();
        }
        if ((flags & TBCGIFlags.SaveMiscCustom) != 0)
        {
            this.ReadExtraInfo();
        }
    }

    private void ReadExtraInfo()
    {
        this.ReadString();
        this.reader.ReadInt32();
        this.ReadString();
        this.ReadString();
        this.ReadString();
        this.reader.ReadByte();
        this.reader.ReadByte();
    }

    private void ReadButtonSpecific()
    {
        TBCBSFlags flags = (TBCBSFlags) this.reader.ReadByte();
        if ((flags & TBCBSFlags.CustomBitmap) != 0)
        {
            // A custom bitmap flag is followed by two bitmaps back to back.
            this.ReadBitmap();
            this.ReadBitmap();
        }
        if ((flags & TBCBSFlags.CustomBtnFace) != 0)
        {
            this.reader.ReadUInt16();
        }
        if ((flags & TBCBSFlags.Accelerator) != 0)
        {
            this.ReadString();
        }
    }

    private void ReadBitmap()
    {
        int num = this.reader.ReadInt32();
        // Skips the Int32 just read less 10 bytes; a result below 0 throws through
        // ReadStoredBytes.
        this.ReadStoredBytes(num - 10);
    }

    private byte[] ReadStoredBytes(int count)
    {
        // Negative counts throw; positive counts are clamped to the bytes left, so a short stream
        // gives a short read rather than an error. Callers discard the result and use this only to
        // skip.
        if (count < 0)
        {
            throw new EndOfStreamException();
        }
        Stream stream = this.reader.BaseStream;
        long remaining = Math.Max(stream.Length - stream.Position, 0L);
        return this.reader.ReadBytes((int) Math.Min((long) count, remaining));
    }

    private void ReadMenuSpecific()
    {
        int num = this.reader.ReadInt32();
        // Only the value 1 is followed by a string.
        if (num == 1)
        {
            this.ReadString();
        }
    }

    private void ReadComboDropDownSpecific()
    {
        // An Int16 item count, then that many strings, four Int16 values and one more string.
        int num = this.reader.ReadInt16();
        for (int i = 0; i < num; i++)
        {
            this.ReadString();
        }
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        this.ReadString();
    }

    private string ReadString()
    {
        // A one-byte character count, then two bytes per character in UTF-16 little-endian: a
        // count of 3 reads 6 bytes, so a string holds at most 255 characters.
        int num = this.reader.ReadByte();
        byte[] bytes = this.reader.ReadBytes(num * 2);
        return Encoding.Unicode.GetString(bytes);
    }
}
