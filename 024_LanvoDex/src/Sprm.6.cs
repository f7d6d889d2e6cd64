/*
 * Holds one property modifier: an operation and its operand bytes, where the operand may begin
 * with a size prefix of zero, one or two bytes. ReadFrom reads the operation and picks the operand
 * size from its type. For variable operands it reads the size from a prefix, steps back over that
 * prefix and then reads it again, so OperandBytes keeps the prefix. WriteTo writes the identifier
 * and then the stored bytes, and adds a size only in the default variable case when no prefix
 * length is recorded. Equals compares the zah() codes and then the operand bytes one by one.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Describes the modification that a sprm causes. Also known as an SPRM (SinglePropertyModifier).
/// </summary>
internal class Sprm : RecordBase
{
    /// <summary>
    /// Number of size-prefix bytes at the start of OperandBytes: 0 for fixed types, 1 for most
    /// variable codes and 2 for sprmTDefTable.
    /// </summary>
    private short operandLength;
    private byte[] operandBytes;
    /// <summary>
    /// Operand size without the prefix; only ReadFrom sets it.
    /// </summary>
    private int operandSize;
    private SprmOperation operation;

    /// <summary>
    /// Gets the number of bytes in front of the operand data that hold its size.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public short OperandLength()
    {
        return operandLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOperandLength(short A_0)
    {
        operandLength = A_0;
    }
    
    /// <summary>
    /// Gets or sets the byte stream that represents the sprm's operand modification.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] OperandBytes()
    {
        return operandBytes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOperandBytes(byte[] A_0)
    {
        operandBytes = A_0;
    }
    
    /// <summary>
    /// Gets or sets the identifier of the sprm. 
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public SprmOperation Operation()
    {
        return operation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOperation(SprmOperation A_0)
    {
        operation = A_0;
        // Resetting to 0 first stops a fixed-size operation from keeping the prefix length of an
        // earlier one.
        SetOperandLength((short)0);
        if (operation.zak() != SprmOperation.SpraType.Variable)
        {
            return;
        }
        SetOperandLength((short)1);
        SprmEnum e = (SprmEnum)operation.zah();
        if (e == SprmEnum.sprmPChgTabs)
        {
            SetOperandLength((short)1);
        }
        else if (e == SprmEnum.sprmTDefTable)
        {
            // sprmTDefTable is the one code here whose size prefix takes two bytes.
            SetOperandLength((short)2);
        }
    }
    
    /// <summary>
    /// construction function
    /// </summary>
    internal Sprm()
    {
        operation = new SprmOperation();
        SetOperation(new SprmOperation());
        // WriteTo and Equals treat null operand bytes as having no operand.
        operandBytes = null;
        operandLength = 0;
    }

    /// <summary>
    /// Returns the operand bytes of this sprm.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetOperandBytes()
    {
        return OperandBytes();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ReplaceOperandBytes(byte[] A_0)
    {
        SetOperandBytes(A_0);
    }

    
    /// <summary>
    /// Returns the length of the buffer required to store this sprm. 
    /// </summary>
    /// <remarks>This includes the size of the identifier and the operand data.</remarks>
    [System.Runtime.CompilerServices.SpecialName]
    internal short SerializedSize()
    {
        // Adds 2 for the identifier to the operand bytes, which already hold any size prefix; for
        // example, 3 operand bytes give 5.
        return (short)(OperandBytes().Length + 2);
    }

    protected override void ReadFrom(BinaryReader A_0)
    {
        // The operation reads its own fields first, and its type then decides how many operand
        // bytes follow.
        Operation().__n5feceb66ffc86f38d952786c(A_0);
        SprmOperation.SpraType a = Operation().zak();
        switch (a)
        {
            case SprmOperation.SpraType.ToggleOperand:
            case SprmOperation.SpraType.Byte1:
                operandSize = 1;
                break;
            case SprmOperation.SpraType.Byte2:
            case SprmOperation.SpraType.Byte24:
            case SprmOperation.SpraType.Byte25:
                operandSize = 2;
                break;
            case SprmOperation.SpraType.Byte3:
                operandSize = 3;
                break;
            case SprmOperation.SpraType.Byte4:
                operandSize = 4;
                break;
            case SprmOperation.SpraType.Variable:
                SprmEnum b = (SprmEnum)Operation().zah();
                switch (b)
                {
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                        // After the size is read, the position steps back one byte so that the
                        // prefix is read again as part of OperandBytes.
                        operandSize = StreamHelper.hxy(A_0);
                        A_0.BaseStream.Position -= 1L;
                        SetOperandLength((short)1);
                        break;
                    case SprmEnum.sprmTDefTable:
                        // 1 is taken off the value read, and the step back of 2 brings the prefix
                        // into OperandBytes; for example, a value of 10 reads 9 + 2 = 11 bytes.
                        operandSize = StreamHelper.hya(A_0) - 1;
                        A_0.BaseStream.Position -= 2L;
                        SetOperandLength((short)2);
                        break;
                    default:
                        operandSize = A_0.ReadByte();
                        A_0.BaseStream.Position -= 1L;
                        SetOperandLength((short)1);
                        break;
                }
                break;
        }
        // Reads the operand and its prefix; for example, Byte2 reads 2 bytes, and a default
        // variable operand of size 5 reads 5 + 1 = 6.
        SetOperandBytes(A_0.ReadBytes(operandSize + OperandLength()));
    }

    protected override void WriteTo(BinaryWriter A_0)
    {
        // The identifier is written first, matching the order ReadFrom expects.
        SprmEnum a = (SprmEnum)Operation().zah();
        StreamHelper.hxy(A_0, (int)a);
        SprmOperation.SpraType b = Operation().zak();
        if (b == SprmOperation.SpraType.Variable)
        {
            switch (a)
            {
                case SprmEnum.sprmTDefTable:
                case SprmEnum.sprmPChgTabs:
                case SprmEnum.sprmTTableBorders80:
                case SprmEnum.sprmTTableBorders:
                case SprmEnum.sprmTBrcLeftCv:
                case SprmEnum.sprmTBrcTopCv:
                case SprmEnum.sprmTBrcRightCv:
                case SprmEnum.sprmTBrcBottomCv:
                case SprmEnum.sprmTCellPaddingDefault:
                case SprmEnum.sprmTDefTableShdRaw:
                case SprmEnum.sprmPTIstdInfo:
                    // These codes get no extra size here, so any size they need must already be in
                    // their operand bytes.
                    break;
                default:
                    // A variable operand that records no prefix gets a size written in front of
                    // its bytes.
                    if (OperandLength() == 0)
                    {
                        // SerializedSize minus 2 equals OperandBytes.Length, so a 4-byte operand
                        // gets the size 4 ahead of it.
                        StreamHelper.hxy(A_0, SerializedSize() - 2);
                    }
                    break;
            }
        }
        // With null operand bytes, nothing follows the identifier.
        if (OperandBytes() != null)
        {
            A_0.Write(OperandBytes());
        }
    }

    public override bool Equals(object A_0)
    {
        Sprm sprm = A_0 as Sprm;
        if (sprm == null)
        {
            return false;
        }
        if (Operation().zah() != sprm.Operation().zah())
        {
            return false;
        }
        // Two null operands count as equal, while one null and one set do not.
        if (OperandBytes() == null || sprm.OperandBytes() == null)
        {
            if (OperandBytes() != null)
            {
                return false;
            }
            return sprm.OperandBytes() == null;
        }
        // Arrays of different length differ before any byte is compared.
        if (OperandBytes().Length != sprm.OperandBytes().Length)
        {
            return false;
        }
        // The first differing byte makes the two sprms unequal.
        for (int num = 0; num < OperandBytes().Length; num++)
        {
            if (OperandBytes()[num] != sprm.OperandBytes()[num])
            {
                return false;
            }
        }
        return true;
    }
}
