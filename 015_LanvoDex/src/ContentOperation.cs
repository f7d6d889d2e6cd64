/// <summary>
/// Holds an operator name and its operand strings. The constructor and setters store the given
/// references unchanged, and the debugger shows the name with the operand count.
/// </summary>
[System.Diagnostics.DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal class ContentOperation
{
    private string operatorName;
    private string[] operands;

    internal string OperatorName
    {
        get { return operatorName; }
        set { operatorName = value; }
    }

    internal string[] Operands
    {
        get { return operands; }
        set { operands = value; }
    }

    public ContentOperation(string A_0, string[] A_1)
    {
        operatorName = A_0;
        operands = A_1;
    }
}
