/// <summary>
/// Writes each line of a text frame and places it absolutely. Every line is first visited by the
/// builder. It then gets its own paragraph properties, which position it at the frame's left and
/// top converted to twips and switch off widow control, automatic spacing and right adjustment.
/// </summary>
class FrameFormatter
{
    public void Apply(TextFrame A_0, ContentVisitor A_1)
    {
        foreach (TextLine m in A_0.Lines())
        {
            // The visitor must be a DocumentBuilder; any other type makes this cast throw
            // InvalidCastException.
            m.ApplyVisitor((DocumentBuilder)A_1);

            ParagraphProperties props = A_1.Loader().ParagraphTable().CreateProperties();
            props.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs, (short)UnitConverter.ToTwips(A_0.Bounds().Left)));
            props.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs, (short)UnitConverter.ToTwips(A_0.Bounds().Top)));
            props.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPPc, new byte[] { 0xF0 }));
            props.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWidowControl, new byte[] { 0x00 }));
            props.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDE, new byte[] { 0x00 }));
            props.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDN, new byte[] { 0x00 }));
            props.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAdjustRight, new byte[] { 0x00 }));

            props.Commit();
        }
    }
}
