/*
 * Holds one property-modifier record: a descriptor plus raw operand bytes. Read lets the
 * descriptor consume its own bytes, then sizes the operand from the type ztx() reports: a fixed 1
 * to 4 bytes, or for Variable types a length taken from the stream. Opcode is used as the count of
 * length-prefix bytes folded into Operand (0, 1 or 2); both Read and the Descriptor setter set it.
 * Write emits the ztu() value through BinaryHelper.idf and then the operand, and Equals compares
 * ztu() and the operand bytes.
 */
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    internal class Sprm : RecordBase
    {

        #region Class Fields
        private short opcode;

        private byte[] operand;

        private int operandLength;

        private SprmDescriptor descriptor;
        #endregion
        #region Class Properties

        public short Opcode
        {
            get
            {
                return opcode;
            }
            set
            {
                opcode = value;
            }
        }

        public byte[] Operand
        {
            get
            {
                return operand;
            }
            set
            {
                operand = value;
            }
        }

        #endregion
        #region Class Methods
        public SprmDescriptor Descriptor
        {
            get
            {
                return descriptor;
            }
            set
            {
                descriptor = value;
                // Assigning a descriptor resets Opcode to 0 for non-Variable types, to 2 for
                // sprmTDefTable, and to 1 for other Variable ones.
                Opcode = 0;
                if (value.ztx() == SprmDescriptor.SpraType.Variable)
                {
                    Opcode = 1;
                    if (value.ztu() == (int)SprmEnum.sprmPChgTabs)
                    {
                        Opcode = 1;
                    }
                    else
                    {
                        if (value.ztu() == (int)SprmEnum.sprmTDefTable)
                        {
                            Opcode = 2;
                        }
                    }
                }
            }
        }

        internal Sprm()
        {
            this.descriptor = new SprmDescriptor();
            // Going through the setter runs its Opcode logic, and opcode is then forced back to 0
            // two lines below.
            this.Descriptor = new SprmDescriptor();
            this.operand = null;
            this.opcode = 0;
        }


        internal byte[] Payload
        {
            get
            {
                return Operand;
            }
            set
            {
                Operand = value;
            }
        }

        internal short ComputeSize
        {
            get
            {
                // Operand length plus two; Write subtracts the two again, so the length it writes
                // equals Operand.Length.
                return (short)(Operand.Length + 2);
            }
        }

        protected override void Read(BinaryReader reader)
        {
            // The descriptor is filled in place rather than through the setter, so for fixed-size
            // types Opcode keeps its prior value (0 after construction); for Variable types it is
            // set below.
            this.Descriptor.__n5feceb66ffc86f38d952786c(reader);
            SprmDescriptor.SpraType operandType = this.Descriptor.ztx();

            if (operandType == SprmDescriptor.SpraType.ToggleOperand
                || operandType == SprmDescriptor.SpraType.Byte1)
            {
                this.operandLength = 1;
            }
            else if (operandType == SprmDescriptor.SpraType.Byte2
                || operandType == SprmDescriptor.SpraType.Byte24
                || operandType == SprmDescriptor.SpraType.Byte25)
            {
                this.operandLength = 2;
            }
            else if (operandType == SprmDescriptor.SpraType.Byte4)
            {
                this.operandLength = 4;
            }
            else if (operandType == SprmDescriptor.SpraType.Byte3)
            {
                this.operandLength = 3;
            }
            else if (operandType == SprmDescriptor.SpraType.Variable)
            {
                SprmEnum sprm = (SprmEnum)Descriptor.ztu();
                if (sprm == SprmEnum.sprmPChgTabs || sprm == SprmEnum.sprmPTIstdInfo
                    || sprm == SprmEnum.sprmTTableBorders80 || sprm == SprmEnum.sprmTTableBorders
                    || sprm == SprmEnum.sprmTBrcTopCv || sprm == SprmEnum.sprmTBrcLeftCv
                    || sprm == SprmEnum.sprmTBrcBottomCv || sprm == SprmEnum.sprmTBrcRightCv
                    || sprm == SprmEnum.sprmTCellPaddingDefault || sprm == SprmEnum.sprmTDefTableShdRaw)
                {
                    // For these sprms the length comes from BinaryHelper.idf. The stream then
                    // moves back one byte, and Opcode 1 is added to the read count, so Operand
                    // also takes the byte just before the old position.
                    this.operandLength = BinaryHelper.idf(reader);
                    reader.BaseStream.Position -= 1;
                    this.Opcode = (short)1;
                }
                else
                {
                    if (sprm == SprmEnum.sprmTDefTable)
                    {

                        // Example: if idh returns 10, operandLength is 9, the stream moves back
                        // two bytes, and Opcode 2 makes Read take 11 bytes starting there.
                        this.operandLength = (BinaryHelper.idh(reader) - 1);
                        reader.BaseStream.Position -= 2;
                        this.Opcode = (short)2;
                    }
                    else
                    {
                        // Other Variable sprms use a single length byte, which is re-read as the
                        // first operand byte.
                        this.operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        this.Opcode = (short)1;
                    }
                }
            }
            // For Variable types the extra Opcode bytes keep the length prefix inside Operand.
            this.Operand = reader.ReadBytes((operandLength + Opcode));
        }
        protected override void Write(BinaryWriter writer)
        {
            SprmEnum sprm = (SprmEnum)this.Descriptor.ztu();

            BinaryHelper.idf(writer, (int)sprm);

            SprmDescriptor.SpraType operandType = this.Descriptor.ztx();

            // A separate length is written only for Variable sprms outside this list whose Opcode
            // is 0, that is, whose Operand does not already hold its length prefix.
            if (operandType == SprmDescriptor.SpraType.Variable && this.Opcode == 0
                && !(sprm == SprmEnum.sprmTDefTable || sprm == SprmEnum.sprmPChgTabs
                    || sprm == SprmEnum.sprmTTableBorders80 || sprm == SprmEnum.sprmTTableBorders
                    || sprm == SprmEnum.sprmTBrcLeftCv || sprm == SprmEnum.sprmTBrcTopCv
                    || sprm == SprmEnum.sprmTBrcRightCv || sprm == SprmEnum.sprmTBrcBottomCv
                    || sprm == SprmEnum.sprmTCellPaddingDefault || sprm == SprmEnum.sprmTDefTableShdRaw
                    || sprm == SprmEnum.sprmPTIstdInfo))
            {
                BinaryHelper.idf(writer, this.ComputeSize - 2);
            }
            // A null Operand writes nothing after the sprm id.
            if (this.Operand != null)
            {
                writer.Write(this.Operand);
            }

        }

        public override bool Equals(object obj)
        {

            int i;
            Sprm other = obj as Sprm;
            if (other == null)
            {
                return false;
            }
            // Equality uses only the ztu() value and the operand bytes; Opcode and operandLength
            // are ignored.
            if (this.Descriptor.ztu() != other.Descriptor.ztu())
            {
                return false;
            }
            if (this.Operand != null && other.Operand != null)
            {
                if (this.Operand.Length != other.Operand.Length)
                {
                    return false;
                }
                i = 0;
                while (i < this.Operand.Length)
                {
                    if (this.Operand[i] != other.Operand[i])
                    {
                        return false;
                    }
                    i++;
                }
                return true;
            }
            // Two null operands count as equal; one null and one non-null do not.
            return this.Operand == null && other.Operand == null;

        }
        #endregion
    }
}
