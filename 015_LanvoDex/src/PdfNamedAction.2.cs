/*
 * A named PDF action is built from a non-empty type name, which is resolved once into m_type.
 * EmitTo then hands that resolved type and the caller's stack to
 * XpsConformanceException.ExcutePdfNamedAction.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Exporting.XPS.Resources;

partial class PdfNamedAction : OperandBase, IPdfAction
{
    public PdfNamedAction(string type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(StringResources.ArgParamNull("type"));
        }
        else if (type == string.Empty)
        {
            throw new ArgumentNullException(StringResources.ArgParamNull("type"));
        }

        // The mapping runs only after both checks pass.
        m_type = XpsConformanceException.GetPdfNamedActionType(type);
    }

    public override void EmitTo(Stack<object> resources)
    {
        XpsConformanceException.ExcutePdfNamedAction(m_type, resources);
    }
}
