/*
 * Parses and writes one property modifier: a descriptor, then an operand whose length depends on
 * the descriptor's Spra type. Deserialize lets Descriptor read itself and picks the operand size
 * from the type. For variable types it peeks at the length prefix and rewinds, so the prefix ends
 * up inside OperandBytes, and Operand records how many prefix bytes were taken. Serialize writes
 * the SPRM code as an Int16 and then OperandBytes. It adds a separate 16-bit length only for
 * variable types outside a fixed list when Operand is 0.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc;
using System.IO;
using WordStructures = LanvoDex.General.Paper.Word.Doc.Structures;


/// <summary>
/// Single property modifier: a descriptor naming the property to change, followed by its operand bytes.
/// </summary>
internal class Sprm : RecordBase
{
    #region Private Fields
    short operand;
    byte[] operandBytes;
    /// <summary>
    /// Operand byte count without any length prefix, set in Deserialize; a Spra type that matches
    /// no case leaves the previous value in place.
    /// </summary>
    int operandSize;
    SprmDescriptor descriptor;
    #endregion Private Fields

    #region Public Properties
    /// <summary>
    /// Number of bytes that hold the length of a variable operand.
    /// </summary>
    public short Operand
    {
        get { return operand; }
        set { operand = value; }
    }

    public byte[] OperandBytes
    {
        get { return operandBytes; }
        set { operandBytes = value; }
    }

    /// <summary>
    /// Specify the property to change and the type of its operand.
    /// </summary>
    public SprmDescriptor Descriptor
    {
        get { return descriptor; }
        // Setting the descriptor recomputes Operand: 0 for fixed-size types, 1 for variable types,
        // and 2 for sprmTDefTable, whose length prefix is two bytes wide. Deserialize updates the
        // current descriptor in place through Read, so this setter does not run there.
        set
        {
            descriptor = value;
            Operand = 0;
            if (descriptor.Spra == SprmDescriptor.SpraType.Variable)
            {
                Operand = 1;
                WordStructures.SprmEnum sprmEnum = (WordStructures.SprmEnum)descriptor.SPRM;
                if (sprmEnum == WordStructures.SprmEnum.sprmPChgTabs)
                {
                    Operand = 1;
                }
                else if (sprmEnum == WordStructures.SprmEnum.sprmTDefTable)
                {
                    Operand = 2;
                }
            }
        }
    }
    #endregion Public Properties

    internal byte[] Bytes
    {
        get { return OperandBytes; }
        set { OperandBytes = value; }
    }

    internal short Size
    {
        // Operand length plus two bytes for the 16-bit SPRM code; for example, five operand bytes
        // give 7. OperandBytes must be non-null here.
        get { return (short)(OperandBytes.Length + 2); }
    }

    internal Sprm()
    {
        descriptor = new SprmDescriptor();
        // Assigning through the property, rather than the field alone, also runs the setter, which
        // sets Operand for the new descriptor.
        Descriptor = new SprmDescriptor();
        operandBytes = null;
        operand = 0;
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        // Reads into the existing SprmDescriptor. Operand changes below only for variable types,
        // so the final read for a fixed type takes operandSize plus whatever Operand already
        // holds.
        Descriptor.Read(reader);
        SprmDescriptor.SpraType spraType = Descriptor.Spra;

        WordStructures.SprmEnum sprmEnum;

        switch (spraType)
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                {
                    operandSize = 1;
                    break;
                }
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                {
                    operandSize = 2;
                    break;
                }
            case SprmDescriptor.SpraType.Byte3:
                {
                    operandSize = 3;
                    break;
                }
            case SprmDescriptor.SpraType.Byte4:
                {
                    operandSize = 4;
                    break;
                }
            case SprmDescriptor.SpraType.Variable:
                {
                    sprmEnum = (WordStructures.SprmEnum)Descriptor.SPRM;
                    switch (sprmEnum)
                    {
                        case WordStructures.SprmEnum.sprmPChgTabs:
                        case WordStructures.SprmEnum.sprmPTIstdInfo:
                        case WordStructures.SprmEnum.sprmTCellPaddingDefault:
                        case WordStructures.SprmEnum.sprmTTableBorders:
                        case WordStructures.SprmEnum.sprmTTableBorders80:
                        case WordStructures.SprmEnum.sprmTDefTableShdRaw:
                        case WordStructures.SprmEnum.sprmTBrcTopCv:
                        case WordStructures.SprmEnum.sprmTBrcLeftCv:
                        case WordStructures.SprmEnum.sprmTBrcBottomCv:
                        case WordStructures.SprmEnum.sprmTBrcRightCv:
                            {
                                // The size comes from a 16-bit read, and the stream then steps
                                // back one byte, leaving the position one byte past the start of
                                // the prefix. The final read takes operandSize + 1 bytes from
                                // there.
                                operandSize = BinaryIO.ReadUInt16(reader);
                                reader.BaseStream.Position -= 1;
                                Operand = 1;
                                break;
                            }
                        case WordStructures.SprmEnum.sprmTDefTable:
                            {
                                // The 16-bit prefix is one more than operandSize, and stepping
                                // back two bytes keeps the prefix inside OperandBytes. For
                                // example, a prefix of 10 gives operandSize 9, and the final read
                                // takes 9 + 2 = 11 bytes starting at the prefix.
                                operandSize = BinaryIO.ReadInt16(reader) - 1;
                                reader.BaseStream.Position -= 2;
                                Operand = 2;
                                break;
                            }
                        default:
                            {
                                // A one-byte length is read and then unread, so OperandBytes
                                // begins with that length byte; for example, a length of 3 reads 4
                                // bytes.
                                operandSize = reader.ReadByte();
                                reader.BaseStream.Position -= 1;
                                Operand = 1;
                                break;
                            }
                    }
                    break;
                }
        }
        // The total read is the operand size plus the prefix bytes counted by Operand.
        OperandBytes = reader.ReadBytes(operandSize + Operand);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        WordStructures.SprmEnum sprm = (WordStructures.SprmEnum)Descriptor.SPRM;
        // The SPRM code is written as a 16-bit value, which is the two bytes Size adds on top of
        // the operand.
        BinaryIO.WriteInt16(writer, (int)sprm);
        SprmDescriptor.SpraType spraType = Descriptor.Spra;
        if (spraType == SprmDescriptor.SpraType.Variable)
        {
            // Variable SPRMs in this list already carry their length prefix at the start of
            // OperandBytes, so no extra length is written.
            switch (sprm)
            {
                case WordStructures.SprmEnum.sprmTDefTable:
                case WordStructures.SprmEnum.sprmPChgTabs:
                case WordStructures.SprmEnum.sprmTTableBorders80:
                case WordStructures.SprmEnum.sprmTTableBorders:
                case WordStructures.SprmEnum.sprmTBrcLeftCv:
                case WordStructures.SprmEnum.sprmTBrcTopCv:
                case WordStructures.SprmEnum.sprmTBrcRightCv:
                case WordStructures.SprmEnum.sprmTBrcBottomCv:
                case WordStructures.SprmEnum.sprmTCellPaddingDefault:
                case WordStructures.SprmEnum.sprmTDefTableShdRaw:
                case WordStructures.SprmEnum.sprmPTIstdInfo:
                    break;
                default:
                    if (Operand == 0)
                    {
                        // Size - 2 equals OperandBytes.Length, which goes out as a 16-bit length
                        // ahead of the bytes.
                        BinaryIO.WriteInt16(writer, Size - 2);
                    }
                    break;
            }
        }
        // When OperandBytes is null, the operand bytes are left out of the output.
        if (OperandBytes != null)
        {
            writer.Write(OperandBytes);
        }
    }

    /// <summary>
    /// Two modifiers are equal when their SPRM codes match and their operand bytes match byte for
    /// byte. Two null arrays count as equal and a single null as unequal; Operand and the Spra type
    /// are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        Sprm comparedSprm = obj as Sprm;
        if (comparedSprm == null)
            return false;
        if (this.Descriptor.SPRM != comparedSprm.Descriptor.SPRM)
            return false;
        if (this.OperandBytes == null || comparedSprm.OperandBytes == null)
        {
            if (this.OperandBytes != null)
                return false;
            return comparedSprm.OperandBytes == null;
        }
        if (this.OperandBytes.Length != comparedSprm.OperandBytes.Length)
            return false;
        for (int i = 0; i < this.OperandBytes.Length; i++)
        {
            if (this.OperandBytes[i] != comparedSprm.OperandBytes[i])
                return false;
        }
        return true;
    }
}
