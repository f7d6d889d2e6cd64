/*
 * Maps a fixed 28-byte binary record onto fields and back. Read takes an Int32, a byte, and a
 * packed byte that it splits into a two-bit Level and five flag bits. It then takes nine reserved
 * bytes and the remaining scalars, and Write emits the same sequence in the same order. The flags,
 * reserved bytes, number and tail bytes have no properties and are kept only so Write can
 * reproduce what Read saw. Write needs Read to have run first, because the reserved array is only
 * allocated there.
 */
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    internal class ExtendedHeader : RecordBase
    {

        #region Class Fields
        private int identifier;

        private byte kind;

        private byte level;

        /// <summary>
        /// The five flags come from bits 2 to 6 of the packed byte read after Kind; bit 7 is not
        /// kept, so Write always emits it as zero.
        /// </summary>
        private bool flagBit2;

        private bool flagBit3;

        private bool flagBit4;

        private bool flagBit5;

        private bool flagBit6;

        /// <summary>
        /// Nine bytes copied verbatim; null until Read runs.
        /// </summary>
        private byte[] reserved;

        private byte category;

        private int number;

        private byte mode;

        private byte status;

        private byte tailByte1;

        private byte tailByte2;

        #endregion

        #region Class Properties

        public int Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }

        public byte Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        public byte Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public byte Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }

        public byte Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        public byte Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        #endregion
        #region Class Method

        protected override void Read(BinaryReader reader)
        {
            this.identifier = reader.ReadInt32();
            this.kind = reader.ReadByte();
            byte num = reader.ReadByte();
            // Example: a packed byte of 77 (64+8+4+1) gives Level 1 and sets flagBit2, flagBit3
            // and flagBit6.
            this.level = (byte)(num & 3);
            this.flagBit2 = ((num & 4) == 4);
            this.flagBit3 = ((num & 8) == 8);
            this.flagBit4 = ((num & 16) == 16);
            this.flagBit5 = ((num & 32) == 32);
            this.flagBit6 = ((num & 64) == 64);
            this.reserved = new byte[9];

            for (int i = 0; i < this.reserved.Length; i++)
            {
                this.reserved[i] = reader.ReadByte();
            }
            this.category = reader.ReadByte();
            this.number = reader.ReadInt32();
            // A four-byte value here is read and dropped; Write puts a zero Int32 in its place, so
            // it does not survive a round trip.
            reader.ReadInt32();
            this.mode = reader.ReadByte();
            this.status = reader.ReadByte();
            this.tailByte1 = reader.ReadByte();
            this.tailByte2 = reader.ReadByte();
        }

        protected override void Write(BinaryWriter writer)
        {
            writer.Write(this.identifier);
            writer.Write(this.kind);
            // Level is ORed in unmasked as bits 0-1, so it must stay within 0-3 or it would also
            // set flag bits.
            writer.Write((byte)((int)this.level | ((this.flagBit2 ? 4 : 0) | (this.flagBit3 ? 8 : 0) | (this.flagBit4 ? 16 : 0) | (this.flagBit5 ? 32 : 0) | ((!this.flagBit6) ? 0 : 64))));
            byte[] array = this.reserved;
            for (int i = 0; i < array.Length; i++)
            {
                byte value = array[i];
                writer.Write(value);
            }
            writer.Write(this.category);
            writer.Write(this.number);
            // The literal 0 is an int, so four zero bytes are written, matching the Int32 skipped
            // in Read.
            writer.Write(0);
            writer.Write(this.mode);
            writer.Write(this.status);
            writer.Write(this.tailByte1);
            writer.Write(this.tailByte2);
        }
        #endregion
    }
}
