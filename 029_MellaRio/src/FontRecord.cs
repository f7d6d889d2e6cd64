/*
 * Reads one font record from an EndianReader as a fixed sequence of fields, and maps its flag bits
 * onto a System.Drawing FontStyle. The constructor's read order is the record layout. The last
 * seven fields are read inside a catch-all, so a record that ends early keeps whatever was read
 * and leaves the rest at zero.
 */
using System.Drawing;

    internal class FontRecord
    {
        /// <summary>
        /// Only FontFlags bits 1 (italic), 2 (underline), 16 (strikeout) and 32 (bold) are used;
        /// the other bits are ignored. Example: flags 33 give Bold | Italic. The separate Underline
        /// field is not consulted.
        /// </summary>
        internal FontStyle ComputeStyle
        {
            get
            {
                FontStyle style = FontStyle.Regular;
                if ((FontFlags & 1) != 0)
                {
                    style |= FontStyle.Italic;
                }
                if ((FontFlags & 2) != 0)
                {
                    style |= FontStyle.Underline;
                }
                if ((FontFlags & 16) != 0)
                {
                    style |= FontStyle.Strikeout;
                }
                if ((FontFlags & 32) != 0)
                {
                    style |= FontStyle.Bold;
                }
                return style;
            }
        }

        /// <summary>
        /// Each call advances the reader, so every field depends on the ones before it. Inserting,
        /// removing or reordering a read shifts all later fields. An exception before the try block
        /// propagates to the caller.
        /// </summary>
        internal FontRecord(EndianReader reader)
        {
            Height = reader.ReadUShort();
            Angle = reader.ReadShort();
            Weight = reader.ReadUShort();
            ColorIndex = reader.ReadUShort();
            Underline = reader.ReadUShort();
            Left = reader.ReadShort();
            Top = reader.ReadShort();
            Right = reader.ReadShort();
            Bottom = reader.ReadShort();
            Spacing = reader.ReadShort();
            Indent = reader.ReadShort();
            LeftMargin = reader.ReadShort();
            RightMargin = reader.ReadShort();
            TopMargin = reader.ReadShort();
            BottomMargin = reader.ReadShort();
            Offset = reader.ReadShort();
            // PanoseBytes and ReservedBytes take fixed lengths of 10 and 4.
            PanoseBytes = reader.ReadBytes(10);
            Ascent = reader.ReadUInt();
            Descent = reader.ReadUInt();
            LineGap = reader.ReadUInt();
            Checksum = reader.ReadUInt();
            ReservedBytes = reader.ReadBytes(4);
            FontFlags = reader.ReadUShort();
            SubscriptSize = reader.ReadUShort();
            SuperscriptSize = reader.ReadUShort();
            Kerning = reader.ReadShort();
            Hinting = reader.ReadShort();
            Leading = reader.ReadShort();
            OutlineWeight = reader.ReadUShort();
            ShadowWeight = reader.ReadUShort();
            // Any exception here is swallowed, of any type. Fields already assigned keep their
            // values, and those after the failing read stay zero.
            try
            {
                MaxWidth = reader.ReadUInt();
                MaxHeight = reader.ReadUInt();
                Baseline = reader.ReadShort();
                Descender = reader.ReadShort();
                Code = reader.ReadUShort();
                CodePage = reader.ReadUShort();
                FallbackCode = reader.ReadUShort();
            }
            catch
            {
            }
        }

        internal ushort Height;

        internal short Angle;

        internal ushort Weight;

        internal ushort ColorIndex;

        internal ushort Underline;

        internal short Left;

        internal short Top;

        internal short Right;

        internal short Bottom;

        internal short Spacing;

        internal short Indent;

        internal short LeftMargin;

        internal short RightMargin;

        internal short TopMargin;

        internal short BottomMargin;

        internal short Offset;

        internal byte[] PanoseBytes;

        internal uint Ascent;

        internal uint Descent;

        internal uint LineGap;

        internal uint Checksum;

        internal byte[] ReservedBytes;

        /// <summary>
        /// FontFlags is the only field that ComputeStyle reads.
        /// </summary>
        internal ushort FontFlags;

        internal ushort SubscriptSize;

        internal ushort SuperscriptSize;

        internal short Kerning;

        internal short Hinting;

        internal short Leading;

        internal ushort OutlineWeight;

        internal ushort ShadowWeight;

        internal uint MaxWidth;

        internal uint MaxHeight;

        internal short Baseline;

        internal short Descender;

        internal ushort Code;

        internal ushort CodePage;

        internal ushort FallbackCode;
    }
