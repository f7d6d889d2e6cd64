/*
 * Holds one sprm as a descriptor plus raw operand bytes and moves it to and from a binary stream.
 * Read first lets the descriptor read itself, then picks the operand length from the descriptor's
 * SpraType. For Variable sprms it peeks at the length prefix, rewinds, and records in Code how
 * many prefix bytes Payload will carry. Write emits the sprm identifier, adds a length byte only
 * for Variable records whose Payload carries no prefix, then copies Payload verbatim; Equals
 * matches descriptor identifiers and payload bytes.
 */
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    /// <summary>
    /// Sprm with raw operand data.
    /// </summary>
    internal class SprmRecord : RecordBase
    {
        private short code;
        private byte[] payload;
        private SprmDescriptor descriptor;
        /// <summary>
        /// Only used inside Read, to combine the operand length with Code when deciding how many
        /// bytes go into Payload.
        /// </summary>
        private int operandSize;

        /// <summary>
        /// Gets or sets the number of size bytes stored with the operand data.
        /// </summary>
        public short Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        /// <summary>
        /// Gets or sets the operand data.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                return payload;
            }
            set
            {
                payload = value;
            }
        }

        /// <summary>
        /// Gets or sets the sprm descriptor.
        /// </summary>
        public SprmDescriptor Descriptor
        {
            get { return descriptor; }
            // Assigning a descriptor recomputes Code from its type: 0 for non-Variable types, 1
            // for Variable, and 2 for sprmTDefTable. Assigning after Read therefore replaces the
            // prefix count Read chose.
            set
            {
                descriptor = value;
                Code = 0;

                switch (descriptor.zmr())
                {
                    case SprmDescriptor.SpraType.Variable:
                        Code = 1;

                        if ((SprmEnum)descriptor.zmo() == SprmEnum.sprmPChgTabs)
                        {
                            Code = 1;
                        }
                        else if ((SprmEnum)descriptor.zmo() == SprmEnum.sprmTDefTable)
                        {
                            Code = 2;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The last assignment leaves Code at 0 whatever the setter derived from the default
        /// descriptor, so Code stays 0 until Read or a later Descriptor assignment changes it.
        /// </summary>
        internal SprmRecord()
        {
            descriptor = new SprmDescriptor();
            Descriptor = new SprmDescriptor();
            payload = null;
            code = 0;
        }

        internal byte[] Bytes
        {
            get { return Payload; }
            set { Payload = value; }
        }

        /// <summary>
        /// Equals the payload length plus 2, so Write's Size - 2 is just the payload length; a
        /// 5-byte payload gives Size 7 and writes a length of 5.
        /// </summary>
        internal short Size
        {
            get { return (short)(this.Payload.Length + 2); }
        }

        protected override void Read(System.IO.BinaryReader reader)
        {
            // The descriptor must consume its own bytes first, because zmr and zmo below come from
            // what it just read.
            Descriptor.__n5feceb66ffc86f38d952786c(reader);
            switch (Descriptor.zmr())
            {
                case SprmDescriptor.SpraType.ToggleOperand:
                    operandSize = 1;
                    break;
                case SprmDescriptor.SpraType.Byte1:
                    operandSize = 1;
                    break;
                case SprmDescriptor.SpraType.Byte2:
                    operandSize = 2;
                    break;
                case SprmDescriptor.SpraType.Byte3:
                    operandSize = 3;
                    break;
                case SprmDescriptor.SpraType.Byte4:
                    operandSize = 4;
                    break;
                case SprmDescriptor.SpraType.Byte24:
                    operandSize = 2;
                    break;
                case SprmDescriptor.SpraType.Byte25:
                    operandSize = 2;
                    break;
                // Each Variable branch moves the stream back over the length prefix it just read,
                // so ReadBytes at the end picks up the prefix again and Payload starts with it.
                case SprmDescriptor.SpraType.Variable:
                    SprmEnum sprm = (SprmEnum)Descriptor.zmo();
                    switch (sprm)
                    {
                        case SprmEnum.sprmTDefTableShdRaw:
                        case SprmEnum.sprmTCellPaddingDefault:
                        case SprmEnum.sprmTTableBorders:
                        case SprmEnum.sprmTTableBorders80:
                        case SprmEnum.sprmTBrcTopCv:
                        case SprmEnum.sprmTBrcLeftCv:
                        case SprmEnum.sprmTBrcBottomCv:
                        case SprmEnum.sprmTBrcRightCv:
                        case SprmEnum.sprmPChgTabs:
                        case SprmEnum.sprmPTIstdInfo:
                            // After the one-byte rewind, Code 1 makes Payload the prefix byte plus
                            // operandSize operand bytes.
                            operandSize = BinaryHelper.hyf(reader);
                            reader.BaseStream.Position -= 1;
                            Code = 1;
                            break;
                        case SprmEnum.sprmTDefTable:
                            // Two bytes are rewound and Code is 2, so a prefix value of 10 gives
                            // operandSize 9 and ReadBytes(11): the two prefix bytes plus nine
                            // more.
                            operandSize = BinaryHelper.hyh(reader) - 1;
                            reader.BaseStream.Position -= 2;
                            Code = 2;
                            break;
                        default:
                            // A length byte of 4 gives operandSize 4, and with Code 1 ReadBytes(5)
                            // returns the length byte followed by four operand bytes.
                            operandSize = reader.ReadByte();
                            reader.BaseStream.Position -= 1;
                            Code = 1;
                            break;
                    }
                    break;
                default:
                    break;
            }

            // For fixed-size types Read leaves Code unchanged, so on a freshly constructed record
            // it is still 0 and only the operand bytes are read.
            Payload = reader.ReadBytes(operandSize + Code);
        }

        protected override void Write(System.IO.BinaryWriter writer)
        {
            SprmEnum sprm = (SprmEnum)Descriptor.zmo();
            // The sprm identifier always goes first, taken from the descriptor rather than from
            // any bytes in Payload.
            BinaryHelper.hyf(writer, (int)sprm);

            SprmDescriptor.SpraType type = Descriptor.zmr();
            switch (type)
            {
                case SprmDescriptor.SpraType.ToggleOperand:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte1:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte2:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte3:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte4:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte24:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Byte25:
                    //Nothing
                    break;
                case SprmDescriptor.SpraType.Variable:

                    // Code 0 means Payload has no length prefix of its own, so one is written
                    // here. The excluded sprms are the same ones Read handles specially; for a
                    // record that was read, Code is nonzero and Payload already holds its prefix,
                    // so nothing is added.
                    if (Code == 0 && sprm != SprmEnum.sprmTDefTable &&
                        sprm != SprmEnum.sprmPChgTabs &&
                        sprm != SprmEnum.sprmTTableBorders80 &&
                        sprm != SprmEnum.sprmTTableBorders &&
                        sprm != SprmEnum.sprmTBrcLeftCv &&
                        sprm != SprmEnum.sprmTBrcTopCv &&
                        sprm != SprmEnum.sprmTBrcRightCv &&
                        sprm != SprmEnum.sprmTBrcBottomCv &&
                        sprm != SprmEnum.sprmTCellPaddingDefault &&
                        sprm != SprmEnum.sprmTDefTableShdRaw &&
                        sprm != SprmEnum.sprmPTIstdInfo
                        )
                    {
                        BinaryHelper.hyf(writer, Size - 2);
                    }

                    break;

                default:
                    break;
            }

            // With a null Payload only the identifier, and for the Variable case any length byte,
            // is emitted.
            if (Payload != null)
            {
                writer.Write(Payload);
            }
        }

        /// <summary>
        /// Code and operandSize are not compared, so two records with the same identifier and
        /// identical payload bytes are equal even if their prefix counts differ; two null payloads
        /// also count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            SprmRecord prl = obj as SprmRecord;
            if (prl == null)
            {
                return false;
            }

            if (Descriptor.zmo() != prl.Descriptor.zmo())
            {
                return false;
            }

            if (this.Payload == null)
            {
                return prl.Payload == null;
            }

            if (prl.Payload == null)
            {
                return false;
            }

            if (this.Payload.Length != prl.Payload.Length)
            {
                return false;
            }

            for (int i = 0; i < this.Payload.Length; i++)
            {
                if (this.Payload[i] != prl.Payload[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
