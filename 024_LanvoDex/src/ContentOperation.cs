/*
 * Holds one content-stream operator: its name, its string operands and, optionally, an attached
 * ContentStream. FormatOperands and FormatContent each build a text form by plain string
 * concatenation, using separators taken from PdfNamedAction.DecodeString. Dispose releases the
 * attached stream's DataStream and clears the reference, which changes which branch FormatContent
 * takes afterwards.
 */
using System;
using System.Diagnostics;
using LanvoDex.Actions;

[DebuggerDisplay("({OperatorName}, operands={Operands.Length})")]
internal partial class ContentOperation : IDisposable
{
    /// <summary>
    /// Operands of command.
    /// </summary>
    private string[] _operands;
    /// <summary>
    /// Name of operator.
    /// </summary>
    private string _operatorName;
    /// <summary>
    /// Attached content stream.
    /// </summary>
    private ContentStream _resource;

    /// <summary>
    /// Without a resource, _resource stays null, so Dispose does nothing and FormatContent never
    /// takes its resource branch.
    /// </summary>
    public ContentOperation(string opName, string[] operands)
    {
        _operatorName = opName;
        _operands = operands;
    }

    public ContentOperation(string opName, string[] operands, ContentStream resource)
    {
        _operatorName = opName;
        _operands = operands;
        _resource = resource;
    }

    /// <summary>
    /// Gets the operands.
    /// </summary>
    internal string[] Operands
    {
        get
        {
            return this._operands;
        }
        set
        {
            this._operands = value;
        }
    }

    /// <summary>
    /// Gets the name of the operator.
    /// </summary>
    internal string OperatorName
    {
        get
        {
            return this._operatorName;
        }
        set
        {
            this._operatorName = value;
        }
    }

    /// <summary>
    /// Gets the attached content stream.
    /// </summary>
    internal ContentStream Resource
    {
        get
        {
            return this._resource;
        }
        set
        {
            this._resource = value;
        }
    }

    #region IDisposable Members
    /// <summary>
    /// Nulling the field makes a repeated call a no-op.
    /// </summary>
    public void Dispose()
    {
        // Dispose managed resources
        if (this._resource != null)
        {
            this._resource.DataStream.Dispose();
            this._resource = null;
        }
    }

    #endregion

    /// <summary>
    /// Представление в виде строки.
    /// </summary>
    /// <returns>Строковое представление.</returns>
    internal string FormatOperands()
    {
        string result = "";
        // The operator name comes first, then each operand wrapped on both sides by the same
        // separator; with name "Tf", operands ["a","b"] and separator s, the result is
        // "Tf"+s+s+"a"+s+s+"b"+s.
        result = result + this.OperatorName + PdfNamedAction.DecodeString("", 2);
        string[] operands = this.Operands;

        // An empty operand array yields only the name plus one separator.
        foreach (string operand in operands)
        {
            result = result + PdfNamedAction.DecodeString("", 2) + operand + PdfNamedAction.DecodeString("", 2);
        }

        return result;
    }

    /// <summary>
    /// Gets the string representative.
    /// </summary>
    /// <returns></returns>
    internal virtual string FormatContent()
    {
        string[] com;

        string result = "";

        // The comparison ignores case under the current culture; the resource branch needs at
        // least one operand, since it reads Operands[0].
        if (this.OperatorName.Equals(PdfNamedAction.DecodeString("", 15), StringComparison.CurrentCultureIgnoreCase) && this.Resource != null)
        {
            result = result + PdfNamedAction.DecodeString("", 15) + this.Operands[0];
            return result;
        }
        else
        {
            com = this.Operands;
        }

        // Operands come before the operator, each followed by the separator; operands ["1","2"],
        // name "m", separator t give "1"+t+"2"+t+"m"+t.
        foreach (string command in com)
        {
            result = result + command + PdfNamedAction.DecodeString("", 15);

        }

        result = result + this.OperatorName + PdfNamedAction.DecodeString("", 15);

        return result;
    }
}
