/*
 * Holds a single formula token kind, fixed by the constructor, and answers which kind it is
 * through one boolean property per category, each a comparison of TokenType with one
 * FormulaTokenType value.
 */
using Spire.DataExport.XLS.Formula;

internal class FormulaToken
{
    // Fields
    private FormulaTokenType tokenType;

    // Properties
    public FormulaTokenType TokenType
    {
        get
        {
            return this.tokenType;
        }
    }

    public bool IsBinary
    {
        get
        {
            return this.TokenType == FormulaTokenType.Binary;
        }
    }

    public bool IsUnary
    {
        get
        {
            return this.TokenType == FormulaTokenType.Unary;
        }
    }

    public bool IsOperand
    {
        get
        {
            return this.TokenType == FormulaTokenType.Operand;
        }
    }

    public bool IsFunction
    {
        get
        {
            return this.TokenType == FormulaTokenType.Function;
        }
    }

    public bool IsControl
    {
        get
        {
            return this.TokenType == FormulaTokenType.Control;
        }
    }

    // Constructors
    public FormulaToken(FormulaTokenType tokenType)
    {
        // The kind is set only here and never changes, so each predicate's answer holds for the
        // token's whole life.
        this.tokenType = tokenType;
    }
}
