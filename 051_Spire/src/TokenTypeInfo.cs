/*
 * Wraps the FormulaTokenType a token was built with and offers one yes-or-no property per type, so
 * callers can test a token's kind without comparing enum values.
 */
using Spire.DataExport.XLS.Formula;

internal class TokenTypeInfo
{
    private FormulaTokenType m_tokenType;

    public TokenTypeInfo( FormulaTokenType type )
    {
        m_tokenType = type;
    }

    public FormulaTokenType GetTokenType()
    {
        return m_tokenType;
    }

    /// <summary>
    /// Each property compares against one enum value; for a type that none of the five names, all
    /// of them return false.
    /// </summary>
    public bool IsBinary
    {
        get
        {
            return GetTokenType() == FormulaTokenType.Binary;
        }
    }

    public bool IsUnary
    {
        get
        {
            return GetTokenType() == FormulaTokenType.Unary;
        }
    }

    public bool IsOperand
    {
        get
        {
            return GetTokenType() == FormulaTokenType.Operand;
        }
    }

    public bool IsFunction
    {
        get
        {
            return GetTokenType() == FormulaTokenType.Function;
        }
    }

    public bool IsControl
    {
        get
        {
            return GetTokenType() == FormulaTokenType.Control;
        }
    }
}
