/*
 * Holds one property modifier as a descriptor, an operand byte array and the size of the operand's
 * length prefix. Read parses the descriptor in place, chooses the operand length from its operand
 * type and, for variable-length kinds, rewinds over the length prefix so the stored operand
 * carries those prefix bytes too. Write emits the descriptor code, adds a length byte only when
 * the operand lacks one, then writes the operand as stored. SetSprm derives the prefix size from
 * the descriptor, and Read overrides it for the variable kinds it recognises.
 */
using System;
using System.IO;
using Structures = LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : RecordBase
{
    /// <summary>
    /// Two records are equal when their descriptor codes match and their operands are equal byte by
    /// byte or both null; prefix size plays no part.
    /// </summary>
    public override bool Equals(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other == null)
        {
            return false;
        }
        if (Sprm().rmc() != other.Sprm().rmc())
        {
            return false;
        }
        if (Operand() != null)
        {
            if (other.Operand() == null)
            {
                return false;
            }
            if (Operand().Length != other.Operand().Length)
            {
                return false;
            }
            for (int i = 0; i < Operand().Length; i++)
            {
                if (Operand()[i] != other.Operand()[i])
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return other.Operand() == null;
        }
    }

    /// <summary>
    /// Gets or sets the size of the operand length prefix.
    /// </summary>
    public Int16 PrefixSize()
    {
        return prefixSize;
    }
    public void SetPrefixSize(Int16 value)
    {
        prefixSize = value;
    }

    /// <summary>
    /// Gets or sets the operand.
    /// </summary>
    public byte[] Operand()
    {
        return operandBytes;
    }
    public void SetOperand(byte[] value)
    {
        operandBytes = value;
    }

    /// <summary>
    /// Gets or sets the sprm type.
    /// </summary>
    public SprmDescriptor Sprm()
    {
        return sprmDescriptor;
    }
    public void SetSprm(SprmDescriptor value)
    {
        sprmDescriptor = value;
        // The prefix size starts at 0, so fixed-size types keep it; Variable types get 1, and
        // sprmTDefTable gets 2 because its length is a two-byte value.
        SetPrefixSize(0);
        switch (sprmDescriptor.rmf())
        {
            case SprmDescriptor.SpraType.Variable:
                SetPrefixSize(1);
                switch ((Structures.SprmEnum)sprmDescriptor.rmc())
                {
                    case Structures.SprmEnum.sprmPChgTabs:
                        SetPrefixSize(1);
                        break;
                    case Structures.SprmEnum.sprmTDefTable:
                        SetPrefixSize(2);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Инициализация объекта.
    /// </summary>
    internal SprmRecord()
    {
        sprmDescriptor = new SprmDescriptor();
        // Going through SetSprm computes a prefix size for the default descriptor, but the
        // assignment below leaves it at 0.
        SetSprm(new SprmDescriptor());
        operandBytes = null;
        prefixSize = 0;
    }

    /// <summary>
    /// Gets the operand.
    /// </summary>
    internal byte[] Payload()
    {
        return Operand();
    }
    internal void SetPayload(byte[] value)
    {
        SetOperand(value);
    }

    /// <summary>
    /// Gets the exactly size of prm array.
    /// </summary>
    internal Int16 ComputeSize()
    {
        // Adds 2 to the operand length, so a 3-byte operand gives 5; the operand must be set
        // before calling.
        return (Int16)(Operand().Length + 2);
    }

    /// <summary>
    /// Чтение параметров из потока.
    /// </summary>
    /// <param name="reader">Поток для чтения</param>
    protected override void Read(BinaryReader reader)
    {
        Sprm().__n19581e27de7ced00ff1ce50b(reader);
        // The operand type fixes the length for non-variable kinds; Byte24 and Byte25 both take 2
        // bytes, like Byte2.
        switch (Sprm().rmf())
        {
            case SprmDescriptor.SpraType.Byte1:
            case SprmDescriptor.SpraType.ToggleOperand:
                operandLength = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
                operandLength = 2;
                break;
            case SprmDescriptor.SpraType.Byte3:
                operandLength = 3;
                break;
            case SprmDescriptor.SpraType.Byte4:
                operandLength = 4;
                break;
            case SprmDescriptor.SpraType.Byte24:
                operandLength = 2;
                break;
            case SprmDescriptor.SpraType.Byte25:
                operandLength = 2;
                break;
            case SprmDescriptor.SpraType.Variable:
                {
                    Structures.SprmEnum sprm = (Structures.SprmEnum)Sprm().rmc();
                    switch (sprm)
                    {
                        case Structures.SprmEnum.sprmPTIstdInfo:
                        case Structures.SprmEnum.sprmPChgTabs:
                        case Structures.SprmEnum.sprmTTableBorders:
                        case Structures.SprmEnum.sprmTTableBorders80:
                        case Structures.SprmEnum.sprmTDefTableShdRaw:
                        case Structures.SprmEnum.sprmTBrcTopCv:
                        case Structures.SprmEnum.sprmTBrcLeftCv:
                        case Structures.SprmEnum.sprmTBrcBottomCv:
                        case Structures.SprmEnum.sprmTBrcRightCv:
                        case Structures.SprmEnum.sprmTCellPaddingDefault:
                            // For these kinds the length is read with StreamIO.fiq and the stream
                            // is moved back, so the final ReadBytes takes operandLength + 1 bytes;
                            // a length of 4 yields a 5-byte operand starting with its length byte.
                            operandLength = StreamIO.fiq(reader);
                            // step back so the length byte is read with the operand
                            reader.BaseStream.Position -= 1;
                            // the variable length is stored as 1 byte
                            SetPrefixSize(1);
                            break;
                        case Structures.SprmEnum.sprmTDefTable:
                            // The two-byte value is reduced by 1 and the stream rewound by 2, so
                            // ReadBytes takes (value - 1) + 2 bytes; a stored 10 gives
                            // operandLength 9 and an 11-byte operand that includes both prefix
                            // bytes.
                            operandLength = (StreamIO.fis(reader)) - 1;
                            // step back so the length is read with the operand
                            reader.BaseStream.Position -= 2;
                            // sprmTDefTable - the variable length is stored as 2 bytes
                            SetPrefixSize(2);
                            break;
                        default:
                            // Any other variable kind reads a single length byte directly and
                            // keeps it in the operand the same way.
                            operandLength = reader.ReadByte();
                            reader.BaseStream.Position -= 1;
                            SetPrefixSize(1);
                            break;
                    }
                }
                break;
        }

        // The operand holds operandLength plus PrefixSize bytes; for fixed-size types the prefix
        // size is whatever was set earlier, 0 after construction.
        SetOperand(reader.ReadBytes(operandLength + PrefixSize()));
    }

    /// <summary>
    /// Запись параметров в поток.
    /// </summary>
    /// <param name="writer">Поток для записи</param>
    protected override void Write(BinaryWriter writer)
    {
        Structures.SprmEnum sprm = (Structures.SprmEnum)Sprm().rmc();
        // The descriptor code is written first, which is the order Read expects when it parses the
        // descriptor before the operand.
        StreamIO.fiq(writer, (int)sprm);

        switch (Sprm().rmf())
        {
            case SprmDescriptor.SpraType.Variable:
                switch (sprm)
                {
                    case Structures.SprmEnum.sprmPTIstdInfo:
                    case Structures.SprmEnum.sprmPChgTabs:
                    case Structures.SprmEnum.sprmTDefTable:
                    case Structures.SprmEnum.sprmTTableBorders:
                    case Structures.SprmEnum.sprmTTableBorders80:
                    case Structures.SprmEnum.sprmTDefTableShdRaw:
                    case Structures.SprmEnum.sprmTBrcTopCv:
                    case Structures.SprmEnum.sprmTBrcLeftCv:
                    case Structures.SprmEnum.sprmTBrcBottomCv:
                    case Structures.SprmEnum.sprmTBrcRightCv:
                    case Structures.SprmEnum.sprmTCellPaddingDefault:
                        // These kinds already hold their length prefix inside the operand, so only
                        // the operand bytes follow the code.
                        break;
                    default:
                        // A zero prefix size means the operand has no length byte, so one is
                        // written: ComputeSize() - 2 is the operand length, e.g. 3 for a 3-byte
                        // operand.
                        if (PrefixSize() == 0)
                        {
                            StreamIO.fiq(writer, ComputeSize() - 2);
                        }
                        break;
                }
                break;
        }

        // The operand is written exactly as stored, including any length prefix that Read captured
        // with it.
        if (Operand() != null)
        {
            writer.Write(Operand());
        }
    }
}
