/*
 * Accepts only ParagraphElement children, copying this list's horizontal alignment onto each added
 * paragraph and, for a non-zero left margin, adding a ColumnElement to it before storing it.
 * Drawing passes this list's format to the context, draws every child in order, then resets the
 * context.
 */
using System;

internal class WordElementList : ElementCollection
{
    internal override void Add(ElementCollection A_0)
    {
        if (!(A_0 is ParagraphElement))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("price international", 5));
        }
        if (ekr().zxy(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
        {
            A_0.ekr().zxy(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, ekr().zxz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }
        if (ekr().zxy(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
        {
            float num = (float)ekr().zxz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
            // A zero margin adds no column element.
            if (num != 0f)
            {
                ColumnElement value = new ColumnElement(num, false);
                A_0.Add(value);
            }
        }
        base.Add(A_0);
    }

    internal override void __n5feceb66ffc86f38d952786c(IGraphicsContext A_0)
    {
        A_0.Draw(ekr());
        foreach (ElementCollection element in this)
        {
            element.__n5feceb66ffc86f38d952786c(A_0);
        }
        // Reset runs after all children, so they all draw with this list's format applied.
        A_0.Reset();
    }
}
