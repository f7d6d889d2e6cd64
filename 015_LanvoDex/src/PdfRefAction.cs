/*
 * A reference action stores a PdfNamedAction, and emitting it pushes that action object onto the
 * stack rather than executing it.
 */
using System.Collections.Generic;

partial class PdfRefAction : OperandBase, IPdfAction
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
