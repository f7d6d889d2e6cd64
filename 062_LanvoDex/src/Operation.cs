/*
 * Holds an operator name, its operand strings and an optional content stream, and can join the
 * name and operands into one string.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal class Operation : IDisposable
{
    private string[] operands;

    private string operatorName;

    private ContentStream target;

    /// <summary>
    /// Without a target, Dispose has nothing to release.
    /// </summary>
    public Operation(string operatorName, string[] operands)
    {

        this.operatorName = operatorName;
        this.operands = operands;



    }

    public Operation(string operatorName, string[] operands, ContentStream target)
    {

        this.operatorName = operatorName;
        this.operands = operands;

        this.target = target;

    }

    internal string[] Operands
    {
        get
        {
            return this.operands;
        }
        set
        {
            this.operands = value;
        }
    }

    internal string OperatorName
    {
        get
        {
            return this.operatorName;
        }
        set
        {
            this.operatorName = value;
        }
    }

    internal ContentStream Target
    {
        get
        {
            return this.target;
        }
        set
        {
            this.target = value;
        }
    }

    /// <summary>
    /// Disposes the target's buffer and then clears the reference, so a second call, or a call when
    /// there is no target, does nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.target != null)
        {
            this.target.GetBuffer().Dispose();
            this.target = null;
        }
    }

    internal string BuildExpression()
    {
        string text = "";
        // The operator comes first and is followed by one separator. Each operand is then wrapped
        // between two copies of the same separator, which comes from the same DecryptString call.
        text = text + this.OperatorName + LanvoDex.Actions.PdfNamedAction.DecryptString("", 6);
        string[] items = this.Operands;
        // A null Operands array throws here. An empty array returns only the operator and one
        // separator.
        for (int i = 0; i < items.Length; i++)
        {
            string operand = items[i];
            text = text + LanvoDex.Actions.PdfNamedAction.DecryptString("", 6) + operand + LanvoDex.Actions.PdfNamedAction.DecryptString("", 6);
        }
        return text;
	}
}
