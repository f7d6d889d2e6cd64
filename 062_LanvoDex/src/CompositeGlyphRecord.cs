/*
 * Reads and writes a TrueType-style composite glyph. It starts with a negative 16-bit value, then
 * four more 16-bit header values, then a chain of components, each holding flags, a glyph index
 * and arguments of variable size. Read fills the header fields that the base class declares.
 * ReadBody then copies each component verbatim into Trailer until one lacks the more-components
 * flag. That last component's instructions flag decides whether a length-prefixed Data block
 * follows. Write calls the base class first, then emits Trailer and then Data when HasExtra is
 * set.
 */
using System;
using System.IO;

internal class CompositeGlyphRecord : GlyphRecord
{
    private const ushort ArgsAreWordsFlag = 1;
    private const ushort ScaleFlag = 8;
    private const ushort MoreComponentsFlag = 32;
    private const ushort XYScaleFlag = 64;
    private const ushort TwoByTwoFlag = 128;
    private const ushort InstructionsFlag = 256;

    public byte[] Data;
    public byte[] Trailer;
    public bool HasExtra;

    // Methods
    public static CompositeGlyphRecord Read(BigEndianReader2 A_0)
    {
        CompositeGlyphRecord context = new CompositeGlyphRecord();
        context.Kind = A_0.ReadInt16();
        // A negative first value marks a composite glyph; any other value falls through to the
        // exception below.
        if (context.Kind < 0)
        {
            context.Offset = A_0.ReadInt16();
            context.Length = A_0.ReadInt16();
            context.Flags = A_0.ReadInt16();
            context.Extra = A_0.ReadInt16();
            context.ReadBody(A_0);
            if (!context.HasExtra)
            {
                return context;
            }
            // The instruction block carries a 16-bit unsigned length prefix, so it holds at most
            // 65535 bytes.
            context.Data = A_0.ReadByteArray(A_0.ReadUInt16());
            return context;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    public void ReadBody(BigEndianReader2 A_0)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // Each component is re-encoded into the memory stream exactly as read, so Trailer can
            // be written back unchanged.
            BigEndianWriter3 context = new BigEndianWriter3(stream);

            while (true)
            {
                ushort bits = A_0.ReadUInt16();
                ushort num2 = A_0.ReadUInt16();
                // The flags must be read first, because they alone fix how many argument bytes
                // follow the glyph index.
                byte[] buffer = A_0.ReadByteArray(CompositeGlyphRecord.GetArgumentsSize(bits));

                context.WriteUInt16(bits);
                context.WriteUInt16(num2);
                context.WriteBytes(buffer, 0, buffer.Length);

                if (HasMoreComponents(bits))
                {
                    continue;
                }

                // Only the flags of the final component decide whether instructions follow.
                this.HasExtra = CompositeGlyphRecord.HasInstructions(bits);
                this.Trailer = stream.ToArray();
                return;
            }
        }
    }

    public override void Write(BigEndianWriter3 A_0)
    {
        base.Write(A_0);
        A_0.WriteBytes(this.Trailer, 0, this.Trailer.Length);
        // Data must be non-null whenever HasExtra is true, or this block fails.
        if(HasExtra)
        {
            A_0.WriteUInt16(this.Data.Length);
            A_0.WriteBytes(this.Data, 0, this.Data.Length);
        }
    }

    private static int GetArgumentsSize(ushort A_0)
    {
        // Two byte-sized arguments take 2 bytes, or 4 with the word flag. At most one transform
        // adds to this, checked in order: one scale (2), separate x and y scales (4), or a 2x2
        // matrix (8). For example, flags 0x0041 give 4 + 4 = 8 bytes.
        int num = 2;
        if (BitZalnenor.HasAnyBit(A_0, ArgsAreWordsFlag))
        {
            num = 4;
        }
        if (BitZalnenor.HasAnyBit(A_0, ScaleFlag))
        {
            num += 2;
        }
        else if (BitZalnenor.HasAnyBit(A_0, XYScaleFlag))
        {
            num += 4;
        }
        else if (BitZalnenor.HasAnyBit(A_0, TwoByTwoFlag))
        {
            num += 8;
        }
        return num;
    }

    private static bool HasMoreComponents(ushort A_0)
    {
        return BitZalnenor.HasAnyBit(A_0, MoreComponentsFlag);
    }

    private static bool HasInstructions(ushort A_0)
    {
        return BitZalnenor.HasAnyBit(A_0, InstructionsFlag);
    }
}
