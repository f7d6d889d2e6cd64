/// <summary>
/// Converts a form node's children through the exporter and can end the text at the exporter's
/// position. It then builds a new paragraph property entry from the node's indents, spacing, line
/// spacing and alignment, and registers that entry at the context cursor's position. The sprms are
/// added in a fixed order, and papx.convert() runs after the last one, before the entry is
/// registered.
/// </summary>
internal class ParagraphSprmWriter {
    public void AppendParagraphSprms(FormNode node, ContentExporter exporter) {
        foreach (ElementBase2 obj in node.children()) {
            obj.convert(exporter);
        }
        // When the node starts a new paragraph, the cursor moves to the exporter's current
        // position and the text is broken there. Otherwise the cursor stays where it was, and the
        // entry is later registered at that earlier position.
        if (node.startsNewParagraph) {
            exporter.Context().cursor().moveTo(exporter.position());
            exporter.Context().text().breakAt(exporter.Context().cursor().position());
        }
        PapxEntry papx = new PapxEntry();
        papx.convert(0);
        int firstIndent;
        if (node.firstIndent() != 0.0f) {
            firstIndent = (int)MathUtil2.getdxa(node.firstIndent());
        } else {
            firstIndent = 0;
        }
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft180, (short)firstIndent));
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaRight, node.rightIndent() != 0.0f ? (short)MathUtil2.getdxa(node.rightIndent()) : (short)0));
        int dxa;
        // Left indents at or below 1.0 are written as zero, so 0.5 gives 0. The first and right
        // indents convert any non-zero value, including negatives.
        if (node.leftIndent() > 1.0f) {
            dxa = (int)MathUtil2.getdxa(node.leftIndent());
        } else {
            dxa = 0;
        }
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft, (short)dxa));
        // Space before only counts when positive, so a negative value writes 0. Space after
        // converts any non-zero value.
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore, node.spaceBefore() > 0.0f ? (short)MathUtil2.getdxa(node.spaceBefore()) : (short)0));
        int lineSpacing;
        // Values above 1.0 are stored as 65536 minus the converted amount, so if getdxa gave 240
        // the result would be 65296. Values up to 1.0 are converted directly, and a zero spacing
        // writes 0.
        if (node.lineSpacing() > 1.0f) {
            lineSpacing = 65536 - (short)MathUtil2.getdxa(node.lineSpacing());
        } else {
            lineSpacing = (short)MathUtil2.getdxa(node.lineSpacing());
        }
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine, node.lineSpacing() != 0.0f ? lineSpacing : 0));
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter, node.spaceAfter() != 0.0f ? (short)MathUtil2.getdxa(node.spaceAfter()) : (short)0));
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[] { 32, 75, 221, 0 }));
        byte alignType = 0;
        // Center maps to 1 and Right to 2; Left and any other value map to 0.
        switch (node.alignment()) {
            case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left:
                alignType = 0;
                break;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center:
                alignType = 1;
                break;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Right:
                alignType = 2;
                break;
            default:
                alignType = 0;
                break;
        }
        papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc, new byte[] { alignType }));
        papx.convert();
        // The cursor position used here only moved above when the node starts a new paragraph.
        exporter.Context().property().add(papx, exporter.Context().cursor().position());
    }
}
