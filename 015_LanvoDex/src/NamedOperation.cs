/*
 * An operation built from a name: the constructor converts the name once, and Execute hands that
 * stored result and the stack to OperationHelper.ᜀ.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

#pragma warning disable
internal partial class NamedOperation : OperationBase, IOperation
{
    public NamedOperation(string A_0)
    {
        int num = 6;
        if ((A_0 == null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        // An empty name is rejected with the same exception type as a null one.
        if ((A_0 == string.Empty))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }

        this.ᜀ = OperationHelper.ᜀ(A_0);
    }

    public override void Execute(Stack<object> A_0)
    {
        OperationHelper.ᜀ(this.ᜀ, A_0);
    }

}
