using System;


using System.Linq;


using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : RecordBase
{
    private short prefixLength;
    private byte[] operand;
    private int payloadLength;
    private SprmDescriptor sprm;

    #region UG

    /// <summary>
    /// Number of size prefix bytes held at the start of the operand.
    /// </summary>
    public short PrefixLength
    {
        get
        {
            return prefixLength;
        }
        set
        {
            prefixLength = value;
        }
    }

    /// <summary>
    /// The operand bytes, including any size prefix.
    /// </summary>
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

    internal byte[] OperandData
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

    /// <summary>
    /// The size of the operand plus the two bytes of the sprm code.
    /// </summary>
    internal short Size
    {
        get
        {
            return (short)(Operand.Length + 2);
        }
    }
    #endregion

    #region SPRM

    /// <summary>
    /// The sprm code for the operation
    /// </summary>
    public SprmDescriptor Sprm
    {
        get
        {
            return sprm;
        }
        set
        {
            sprm = value;
            PrefixLength = 0;
            if (sprm.Spra != SprmDescriptor.SpraType.Variable)
                return;

            PrefixLength = 1;
            SprmEnum operation = (SprmEnum)sprm.Operation;
            if (operation == SprmEnum.sprmPChgTabs)
                PrefixLength = 1;
            else if (operation == SprmEnum.sprmTDefTable)
                PrefixLength = 2;
        }
    }
    #endregion

    #region Grammar
    /// <summary>
    /// Creates a new SprmRecord
    /// </summary>
    internal SprmRecord()
    {
        sprm = new SprmDescriptor();
        Sprm = new SprmDescriptor();
        operand = null;
        prefixLength = 0;
    }

    /// <summary>
    /// Reads this SprmRecord from the specified reader. The reader must 
    /// be set to the position within the reader that this operation is to be performed.
    /// </summary>
    /// <param name="reader">The source of the data.</param>
    protected override void Read(BinaryReader reader)
    {
        Sprm.ReadFrom(reader);

        switch (Sprm.Spra)
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                payloadLength = 1;
                break;

            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                payloadLength = 2;
                break;

            case SprmDescriptor.SpraType.Byte3:
                payloadLength = 3;
                break;

            case SprmDescriptor.SpraType.Byte4:
                payloadLength = 4;
                break;

            case SprmDescriptor.SpraType.Variable:
                switch ((SprmEnum)Sprm.Operation)
                {
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                        payloadLength = BinaryHelper.ReadUInt8(reader);
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;

                    case SprmEnum.sprmTDefTable:                                // Contains a size prefix (int16).
                        payloadLength = BinaryHelper.ReadUInt16(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        PrefixLength = 2;
                        break;

                    default:                                                    // Contains a size prefix (byte).
                        payloadLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;
                }
                break;
        }

        Operand = reader.ReadBytes(payloadLength + PrefixLength);             // Read prefix and payload.
    }

    /// <summary>
    /// Writes all elements of this SprmRecord to the specified writer.
    /// </summary>
    /// <param name="writer">The target writer for the data.</param>
    protected override void Write(BinaryWriter writer)
    {
        SprmEnum operation = (SprmEnum)Sprm.Operation;
        BinaryHelper.Write(writer, (int)operation);

        if (Sprm.Spra == SprmDescriptor.SpraType.Variable)
        {
            switch (operation)
            {
                case SprmEnum.sprmTCellPaddingDefault:
                case SprmEnum.sprmTDefTableShdRaw:
                case SprmEnum.sprmPTIstdInfo:
                case SprmEnum.sprmPChgTabs:
                case SprmEnum.sprmTDefTable:
                case SprmEnum.sprmTBrcTopCv:
                case SprmEnum.sprmTBrcLeftCv:
                case SprmEnum.sprmTBrcBottomCv:
                case SprmEnum.sprmTBrcRightCv:
                case SprmEnum.sprmTTableBorders:
                case SprmEnum.sprmTTableBorders80:
                    break;                                                      // Does not contain a size byte.

                default:                                                        // Contains a size byte.
                    if (PrefixLength == 0)
                        BinaryHelper.Write(writer, Size - 2);
                    break;
            }
        }

        if (Operand != null)
            writer.Write(Operand);
    }

    public override bool Equals(Object obj)
    {
        SprmRecord cp = obj as SprmRecord;
        if (cp == null) return false;

        if (Sprm.Operation != cp.Sprm.Operation) return false;         // Match the sprm operations.
        if (Operand == null && cp.Operand == null) return true;
        if (Operand == null || cp.Operand == null) return false;
        if (Operand.Length != cp.Operand.Length) return false;

        for (int i = 0; i < Operand.Length; i++)                       // Match each byte of the operand
            if (Operand[i] != cp.Operand[i]) return false;             // return false on mismatch

        return true;                                                   // Otherwise, equal.
    }

    #endregion
}
