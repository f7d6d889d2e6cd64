/*
 * Accepts only ParagraphMarker children. Before storing each one, it copies the container's
 * horizontal alignment onto the paragraph and adds a nonzero left margin to it as an indent cell.
 * When visited, it hands its style sheet to the visitor, visits the children in insertion order,
 * then makes the closing visitor call.
 */
using System;

internal class FormattedContainer : ElementGroup {
    internal override void Add(ElementGroup element) {
        // Any other element type throws ArgumentException before the element or its style sheet is
        // touched.
        if (!(element is ParagraphMarker)) {
            throw new ArgumentException(LanvoDex.Utilities.FontEncoding.name);
        }
        if (GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment)) {
            element.GetStyleSheet().aoeh(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }
        if (GetStyleSheet().aoei(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin)) {
            float paddinBottom = (float)GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
            // A zero margin adds no indent cell; a margin of 12, for example, adds a CellElement2
            // built from 12 to the paragraph ahead of base.Add.
            if ((paddinBottom != 0.0f)) {
                CellElement2 indent = (new CellElement2(paddinBottom, false));
                element.Add(indent);
            }
        }
        base.Add(element);
    }

    internal override void __n5feceb66ffc86f38d952786c(IDocumentVisitor visitor) {
        visitor.__n6b86b273ff34fce19d6b804e(GetStyleSheet());
        foreach (ElementGroup child in this) {
            child.__n5feceb66ffc86f38d952786c(visitor);
        }
        visitor.__n19581e27de7ced00ff1ce50b();
    }
}
