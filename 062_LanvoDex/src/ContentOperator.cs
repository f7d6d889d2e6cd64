/*
 * Holds one content operator as a name plus its string operands, read and written through get/set
 * method pairs; the constructor stores both values as given, with no copying or null checks.
 */
using System.Diagnostics;

[DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal class ContentOperator
{
    private string operatorName;

    private string[] operands;

    internal string GetOperatorName()
    {
        return operatorName;
    }

    internal void SetOperatorName(string value)
    {
        operatorName = value;
    }

    internal string[] GetOperands()
    {
        return operands;
    }

    internal void SetOperands(string[] value)
    {
        operands = value;
    }

    public ContentOperator(string operatorName, string[] operands)
    {
        this.operatorName = operatorName;
        this.operands = operands;
    }
}
