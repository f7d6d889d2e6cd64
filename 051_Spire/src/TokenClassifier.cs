/*
 * Holds one formula token kind fixed at construction and answers category checks by comparing it
 * to a single FormulaTokenType value each, so at most one check is true.
 */
using Spire.DataExport.XLS.Formula;

internal class TokenClassifier
{
    /// <summary>
    /// Assigned only in the constructor, so every predicate sees the same value for the object's
    /// lifetime.
    /// </summary>
    FormulaTokenType tokenType;
    public FormulaTokenType TokenType()
    {
        {
            return tokenType;
        }
    }

    public bool IsBinary()
    {
        {
            // Each check reads through TokenType() rather than the field.
            return TokenType() == FormulaTokenType.Binary;
        }
    }

    public bool IsUnary()
    {
        {
            return TokenType() == FormulaTokenType.Unary;
        }
    }

    public bool IsOperand()
    {
        {
            return TokenType() == FormulaTokenType.Operand;
        }
    }

    public bool IsFunction()
    {
        {
            return TokenType() == FormulaTokenType.Function;
        }
    }

    public bool IsControl()
    {
        {
            return TokenType() == FormulaTokenType.Control;
        }
    }

    public TokenClassifier(FormulaTokenType type)
    {
        tokenType = type;
    }
}
