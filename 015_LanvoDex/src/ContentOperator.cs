/*
 * Holds one content-stream operator as a name plus an ordered array of operand strings, optionally
 * tied to a PdfStream, and turns it back into text. RenderOperator writes the operands first and
 * the name last, each followed by a separator string obtained from PdfNamedAction.b.
 * FormatOperator writes the name first and wraps each operand in that kind of separator on both
 * sides. Dispose releases the attached stream's buffer.
 */
using System;
using LanvoDex.Actions;

[System.Diagnostics.DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal class ContentOperator : System.IDisposable
{
    private string[] operands;
    private string operatorName;
    private PdfStream state;

    public ContentOperator(string name, string[] operandList)
    {
        operatorName = name;
        operands = operandList;
    }

    public ContentOperator(string name, string[] operandList, PdfStream stream)
    {
        operatorName = name;
        operands = operandList;
        state = stream;
    }

    internal string[] Operands
    {
        get
        {
            return operands;
        }
        set
        {
            operands = value;
        }
    }

    internal string OperatorName
    {
        get
        {
            return operatorName;
        }
        set
        {
            operatorName = value;
        }
    }

    internal PdfStream State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    /// <summary>
    /// Disposes the stream's Buffer and then clears the reference, so a second call does nothing
    /// because state is already null.
    /// </summary>
    public void Dispose()
    {
        if (state != null)
        {
            state.Buffer.Dispose();
            state = null;
        }
    }

    internal string FormatOperator()
    {
        int d_ = 13;
        string result = string.Empty;
        result = result + OperatorName + PdfNamedAction.b(string.Empty, d_);
        string[] operandList = Operands;
        for (int i = 0; i < operandList.Length; i++)
        {
            string operand = operandList[i];
            result = result + PdfNamedAction.b(string.Empty, d_) + operand + PdfNamedAction.b(string.Empty, d_);
        }
        return result;
    }

    internal virtual string RenderOperator()
    {
        int f_ = 10;
        string result = "";
        // When the name matches the string for key 10 and a stream is attached, only that string
        // and the first operand are emitted, so Operands must hold at least one entry in that
        // case.
        if (OperatorName.Equals(PdfNamedAction.b(string.Empty, f_), StringComparison.CurrentCultureIgnoreCase) && state != null)
        {
            result = result + PdfNamedAction.b(string.Empty, f_) + Operands[0];
            return result;
        }
        string[] operandList = Operands;
        for (int i = 0; i < operandList.Length; i++)
        {
            string operand = operandList[i];
            result = result + operand + PdfNamedAction.b(string.Empty, f_);
        }
        result = result + OperatorName + PdfNamedAction.b(string.Empty, f_);
        return result;
    }
}
