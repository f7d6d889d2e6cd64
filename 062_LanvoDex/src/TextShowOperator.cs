/// <summary>
/// Pushes its stored ProcedureOperator onto the stack as an object, so the procedure is placed
/// there without being run.
/// </summary>
internal class TextShowOperator : OperationBase, IOperation
{
    private readonly ProcedureOperator procedure;

    public TextShowOperator(ProcedureOperator procedure)
    {
        this.procedure = procedure;
    }

    public override void Serialize(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(procedure);
    }

    void IOperation.Serialize(System.Collections.Generic.Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
