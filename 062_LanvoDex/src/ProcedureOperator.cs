/// <summary>
/// Parses PostScript-style code once into an operation array, and Serialize runs that array against
/// the caller's stack through PostScriptParser.Execute. Null or empty code throws
/// ArgumentNullException.
/// </summary>
internal class ProcedureOperator : OperationBase, IOperation
{
    private readonly OperationBase[] operations;

    public ProcedureOperator(string code)
    {
        if (code == null || code == string.Empty)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue1ab\ue143\ue276\ue335\ue1f0\ue0e6\ue1f3\ue149\ue210\ue0ef\ue293\ue343\ue212\ue0fc\ue291\ue32f\ue351\ue1f5\ue141\ue246\ue330\ue217\ue002\ue27b\ue349\ue21a\ue051\ue27c\ue33a\ue217\ue054\ue269\ue349\ue1f9\ue141\ue247\ue318\ue21d\ue051\ue273\ue70b\ue6fd\ue633\ue79f\ue0ae\ue1f3\ue348\ue216\ue007\ue27e\ue33e\ue216\ue05a\ue27f\ue345\ue209", 13));
        }
        // Parsing happens only here, so every Serialize call reuses the same operations.
        operations = PostScriptParser.Parse(code);
    }

    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        PostScriptParser.Execute(operations, stack);
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
