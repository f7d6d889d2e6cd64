using System.Collections.Generic;

partial class PdfRefAction : OperandBase, BrilaLioAction
{
    public PdfRefAction(PdfNamedAction action)
    {
        m_action = action;
    }

    public override void EmitTo(Stack<object> resources)
    {
        resources.Push(m_action);
    }
}
