/*
 * Reads and writes a fixed 28-byte header: a 32-bit identifier, a kind byte, a packed bit-field
 * byte, a 9-byte operand array, a level byte, two 32-bit values and four single bytes. Write emits
 * the fields in exactly the order Read consumes them, so a header that was read round-trips except
 * for the one 32-bit value Read discards. The shdOperand array and the five flags are only set by
 * Read, so Write expects Read to have run first on the same instance.
 */
using System;
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    internal class ObjectHeader : RecordBase
    {
        private int identifier;
        private byte kind;
        private byte mode;
        private bool fSkipJc;
        private bool fSpare20;
        private bool fSpare30;
        private bool fSpare40;
        private bool fSpare50;
        private byte[] shdOperand;
        private byte level;
        private int unknown1;
        private byte flags;
        private byte extra;
        private byte unknown0;
        private byte fpropmod;

        public int Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
        public byte Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        public byte Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        public byte Level
        {
            get { return level; }
            set { level = value; }
        }
        public byte Flags
        {
            get { return flags; }
            set { flags = value; }
        }
        public byte Extra
        {
            get { return extra; }
            set { extra = value; }
        }

        protected override void Read(BinaryReader reader)
        {
            int i = 0;
            identifier = reader.ReadInt32();
            kind = reader.ReadByte();

            // The low two bits become mode and bits 2 to 6 become one flag each, while bit 7 is
            // dropped; for example 0x2D yields mode 1 with fSkipJc, fSpare20 and fSpare40 set and
            // the other two flags clear.
            byte b = reader.ReadByte();
            mode = (byte)(b & 0x3);
            fSkipJc = ((b & 0x4) == 0x4);
            fSpare20 = ((b & 0x8) == 0x8);
            fSpare30 = ((b & 0x10) == 0x10);
            fSpare40 = ((b & 0x20) == 0x20);
            fSpare50 = ((b & 0x40) == 0x40);
            shdOperand = new byte[9];

            // Exactly nine bytes are read into the freshly allocated array, matching the nine
            // bytes Write copies back.
            for (; i < shdOperand.Length; i++)
            {
                shdOperand[i] = reader.ReadByte();
            }
            level = reader.ReadByte();
            unknown1 = reader.ReadInt32();
            // This 32-bit value is read only to advance the stream and is not stored; Write puts 0
            // in its place.
            reader.ReadInt32();
            flags = reader.ReadByte();
            extra = reader.ReadByte();
            unknown0 = reader.ReadByte();
            fpropmod = reader.ReadByte();
        }

        protected override void Write(BinaryWriter writer)
        {
            writer.Write(identifier);
            writer.Write(kind);

            // The flags are repacked into bits 2 to 6 with bit 7 always 0; mode is ORed in
            // unmasked, so it must stay within 0 to 3 or it overwrites flag bits.
            writer.Write((byte)(mode | (fSkipJc ? 4 : 0) | (fSpare20 ? 8 : 0)
                | (fSpare30 ? 16 : 0) | (fSpare40 ? 32 : 0) | (fSpare50 ? 64 : 0)));

            byte[] value = shdOperand;
            for (int i = 0; i < value.Length; i++)
            {
                byte b = value[i];
                writer.Write(b);
            }

            writer.Write(level);
            writer.Write(unknown1);
            writer.Write((int)0);
            writer.Write(flags);
            writer.Write(extra);
            writer.Write(unknown0);
            writer.Write(fpropmod);
        }

        public ObjectHeader()
        {
        }
    }
}
