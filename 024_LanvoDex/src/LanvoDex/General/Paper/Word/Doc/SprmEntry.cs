using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;


namespace LanvoDex.General.Paper.Word.Doc
{
    internal class SprmEntry : RecordBase
    {

        #region Data members

        short operandSize;
        byte[] payload;
        int valueSize;
        SprmDescriptor descriptor;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the operand size.
        /// </summary>
        public short GetOperandSize()
        {
            return operandSize;
        }

        /// <summary>
        /// Sets the operand size.
        /// </summary>
        public void SetOperandSize(short value)
        {
            operandSize = value;
        }

        public byte[] GetPayload()
        {
            return payload;
        }

        public void SetPayload(byte[] value)
        {
            payload = value;
        }

        /// <summary>
        /// Gets the SPRA (SPRM attributes) instance.
        /// </summary>
        public SprmDescriptor GetDescriptor()
        {
            return descriptor;
        }

        /// <summary>
        /// Sets the SPRA (SPRM attributes) instance.
        /// </summary>
        public void SetDescriptor(SprmDescriptor value)
        {
            SprmEnum opcode;

            descriptor = value;

            // Set correct operand size.
            SetOperandSize((short)0);

            // Only variable-length types carry a size prefix; every other type keeps operand size
            // 0, so the payload holds just the value bytes.
            if (descriptor.xny() != SprmDescriptor.SpraType.Variable)
                return;

            SetOperandSize((short)1);
            opcode = (SprmEnum)descriptor.xnv();

            if (opcode == SprmEnum.sprmPChgTabs)
            {
                SetOperandSize((short)1);
                return;
            }

            // sprmTDefTable stores a two-byte length, so its prefix is 2 bytes; other variable
            // opcodes keep the one-byte prefix set above.
            if (opcode == SprmEnum.sprmTDefTable)
                SetOperandSize((short)2);
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal SprmEntry()
        {
            descriptor = new SprmDescriptor();
            // SetDescriptor replaces the descriptor made above and resets operand size for the new
            // one.
            SetDescriptor(new SprmDescriptor());
            payload = null;
            operandSize = 0;
        }

        #region Internals

        internal byte[] GetPayloadBytes()
        {
            return GetPayload();
        }

        internal void AssignPayload(byte[] value)
        {
            SetPayload(value);
        }

        internal short GetTotalSize()
        {
            // Adds 2 for the opcode word written before the payload, e.g. a 3-byte payload gives
            // 5.
            return (short)(GetPayload().Length + 2);
        }

        #endregion



        #region Implementation of RecordBase

        protected override void Read(BinaryReader reader)
        {
            SprmEnum opcode;

            // The descriptor must be read first because its type and opcode decide how many value
            // bytes follow.
            GetDescriptor().__n5feceb66ffc86f38d952786c(reader);

            switch (GetDescriptor().xny())
            {
                // Fixed size operands with size-extensions?
                case SprmDescriptor.SpraType.ToggleOperand:
                case SprmDescriptor.SpraType.Byte1:
                    valueSize = 1;                           // SPRM value is 1 byte long.
                    break;

                case SprmDescriptor.SpraType.Byte2:
                case SprmDescriptor.SpraType.Byte24:
                case SprmDescriptor.SpraType.Byte25:
                    valueSize = 2;                           // SPRM value is 2 bytes long.
                    break;

                case SprmDescriptor.SpraType.Byte4:
                    valueSize = 4;                           // SPRM value is 4 bytes long.
                    break;

                case SprmDescriptor.SpraType.Byte3:
                    valueSize = 3;                           // SPRM value is 3 bytes long.
                    break;

                case SprmDescriptor.SpraType.Variable:
                    // Get sprm as a 2-byte unsigned short.
                    opcode = (SprmEnum)GetDescriptor().xnv();

                    // Get the size of the operand which is stored in the following byte.
                    switch (opcode)
                    {
                        // Inline stored prls.
                        case SprmEnum.sprmTBrcTopCv:
                        case SprmEnum.sprmTBrcLeftCv:
                        case SprmEnum.sprmTBrcBottomCv:
                        case SprmEnum.sprmTBrcRightCv:
                        case SprmEnum.sprmPChgTabs:
                        case SprmEnum.sprmPTIstdInfo:
                        case SprmEnum.sprmTTableBorders:
                        case SprmEnum.sprmTTableBorders80:
                        case SprmEnum.sprmTDefTableShdRaw:
                        case SprmEnum.sprmTCellPaddingDefault:
                            // The payload read below is valueSize plus operand size, so stepping
                            // back one byte makes the stored payload begin with its own length
                            // byte.
                            valueSize = BinaryFieldIO.hsi(reader);                 // Variable length prl contains 
                                                                                    // the size in it's first byte.
                            reader.BaseStream.Position -= 1;                        // Move 1 byte back in stream 
                                                                                    // because the var. byte has to be 
                                                                                    // part of the value.
                            SetOperandSize((short)1);
                            break;

                        case SprmEnum.sprmTDefTable:
                            /* The size of the var. length prl is 2 bytes large and placed behind 
                             * w-type-byte (second var. byte)
                             */
                            valueSize = (BinaryFieldIO.hsk(reader) - 1);
                            // Steps back two bytes so the payload read below starts at the
                            // two-byte size field and keeps it; the operand size of 2 counts those
                            // bytes.
                            reader.BaseStream.Position -= 2;                        // Move back to n-w-byte.
                            SetOperandSize((short)2);
                            break;

                        default:
                            // Any other variable opcode also keeps its one-byte length at the
                            // start of the payload; a length byte of 0 yields a one-byte payload.
                            valueSize = reader.ReadByte();
                            reader.BaseStream.Position -= 1;
                            SetOperandSize((short)1);
                            break;
                    }
                    break;

                // For an unrecognised type valueSize is not reset, so the value left by the
                // previous Read on this instance is used.
                default:
                    break;
            }

            // Read value.
            SetPayload(reader.ReadBytes(valueSize + GetOperandSize()));
        }

        protected override void Write(BinaryWriter writer)
        {
            SprmEnum opcode;
            SprmDescriptor.SpraType type;

            opcode = (SprmEnum)GetDescriptor().xnv();
            // The opcode is always written first, before any length or payload.
            BinaryFieldIO.hsi(writer, (int)opcode);
            type = GetDescriptor().xny();

            if (type == SprmDescriptor.SpraType.Variable)
            {
                switch (opcode)
                {
                    case SprmEnum.sprmTBrcTopCv:        // PRL
                    case SprmEnum.sprmTBrcLeftCv:       // PRL
                    case SprmEnum.sprmTBrcBottomCv:     // PRL
                    case SprmEnum.sprmTBrcRightCv:      // PRL
                    case SprmEnum.sprmPChgTabs:         // PRL
                    case SprmEnum.sprmPTIstdInfo:       // Start PAP information.
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTable:
                        // These opcodes kept their length bytes inside the payload on read, so
                        // writing the payload alone restores them.
                        break;

                    default:
                        // Writes the payload length, which is the total size minus the 2-byte
                        // opcode, only when the payload does not already hold its own length byte.
                        if (GetOperandSize() == 0)
                            BinaryFieldIO.hsi(writer, GetTotalSize() - 2);     // -2 = SPRM size.
                        break;
                }
            }

            // Write contents of value.
            if (GetPayload() != null)
                writer.Write(GetPayload());
        }

        /// <summary>
        /// Equal when opcodes match and payloads match byte for byte; operand size and type are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            SprmEntry other = obj as SprmEntry;

            if (other == null)
                return false;

            if (GetDescriptor().xnv() != other.GetDescriptor().xnv())
                return false;

            // Two null payloads count as equal; one null and one non-null do not.
            if (GetPayload() == null || other.GetPayload() == null)
            {
                if (GetPayload() != null)
                    return false;

                return other.GetPayload() == null;
            }

            if (GetPayload().Length != other.GetPayload().Length)
                return false;

            for (int i = 0; i < GetPayload().Length; i++)
            {
                if (GetPayload()[i] != other.GetPayload()[i])
                    return false;
            }

            return true;
        }

        #endregion
    }
}
