/// <summary>
/// Places each item of a bounded element at a fixed position. Every item is converted through the
/// exporter first. The paragraph property entry the exporter context holds at that moment then gets
/// horizontal and vertical offsets from the element's bounds, plus a fixed set of paragraph flags,
/// and is converted again.
/// </summary>
internal class FrameSprmWriter {
    public void AppendFrameSprms(BoundedElement element, ContentExporter exporter) {
        FormNode node;
        foreach (FormNode obj in element.Items()) {
            node = obj;
            node.convert((IDocumentVisitor)exporter);
            PapxEntry papx = exporter.Context().property().value();
            // Both offsets come from the element's Bounds, not from the item, so every item of one
            // element gets the same Left and Top. The converted value is cast to short, so it has
            // to fit in 16 bits.
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs, (short)MathUtil2.getdxa(element.Bounds().Left)));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs, (short)MathUtil2.getdxa(element.Bounds().Top)));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPPc, new byte[] { 0xF0 }));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWidowControl, new byte[] { 0 }));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDE, new byte[] { 0 }));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDN, new byte[] { 0 }));
            papx.subs().Add(SprmFactory.make(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAdjustRight, new byte[] { 0 }));
            papx.convert();
        }
    }
}
