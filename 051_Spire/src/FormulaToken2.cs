/*
 * Describes one formula token with an id, text, token code, token class and an optional operand
 * size, all fixed at construction and read-only afterwards. The four-argument constructor passes
 * NoOperandSize (0xFF) to the five-argument one, which marks the size as absent.
 */
using Spire.DataExport.XLS.Formula;

internal class FormulaToken2
{
    public const byte NoOperandSize = 0xFF;
    private ushort tokenId;
    private string text;
    private FormulaTokenCode tokenCode;
    private FormulaTokenClass tokenClass;
    public FormulaTokenCode TokenCode
    {
        get { return tokenCode; }
    }

    public FormulaTokenClass TokenClass
    {
        get { return tokenClass; }
    }

    public ushort TokenId
    {
        get { return tokenId; }
    }

    /// <summary>
    /// Every constructor overwrites this initializer.
    /// </summary>
    private byte operandSize = 0xFF;
    public byte OperandSize
    {
        get { return operandSize; }
    }

    public string Text
    {
        get { return text; }
    }

    public bool HasOperandSize
    {
        // 0xFF is reserved as the "none" marker, so a real operand size of 255 cannot be
        // represented.
        get { return !(OperandSize == NoOperandSize); }
    }

    public FormulaToken2(ushort nIndex, string sName, FormulaTokenCode t, FormulaTokenClass c) : this(nIndex, sName, t, c, NoOperandSize)
    {
    }

    public FormulaToken2(ushort nIndex, string sName, FormulaTokenCode t, FormulaTokenClass c, byte kind)
    {
        tokenId = nIndex;
        text = sName;
        tokenCode = t;
        tokenClass = c;
        operandSize = kind;
    }
}
