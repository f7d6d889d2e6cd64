/*
 * Turns a paragraph's formatting into a list of Word paragraph sprms and hands it to the context.
 * Each action in paragraph.asbz() runs against the context first. Then the indents, spacing before
 * and after, line spacing, a fixed four-byte sprmPRsid value and justification are built into a
 * PropertyBag. The bag is passed to context.agbp().agcm() together with
 * context.agbp().agco().agbc(). Measurements pass through AngleConverter.alec, and a value that
 * fails its check is written as 0.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Ecma376;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphPropertiesWriter
{
    // Methods
    public void WriteParagraphFormat(ParagraphInfo paragraph, WordWriterContext context)
    {
        PropertyBag properties;
        int lineSpacing;
        // Actions run in list order before the bag is built.
        for (var i = 0; i < paragraph.asbz().Count; i++)
        {
            var action = (ActionLinkBase) (paragraph.asbz()[i]);
            action.__n5feceb66ffc86f38d952786c(context);
        }

        if (paragraph.asbr)
        {
            context.agbp().agco().agbe(context.agbr());
            context.agbp().agcl().alwl(context.agbp().agco().agbc());
        }

        properties = new PropertyBag();
        properties.alvz(0);
        
        // Left180 and right indents are written whenever nonzero, but the left indent only above 1
        // and space before only above 0, so a negative space before becomes 0.
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDxaLeft180, paragraph.asbx() != 0f ? (short) AngleConverter.alec(paragraph.asbx()) : (short)0));
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDxaRight, paragraph.asbw() != 0f ? (short)AngleConverter.alec(paragraph.asbw()) : (short)0));
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDxaLeft, paragraph.asbu() > 1f ? (short)AngleConverter.alec(paragraph.asbu()) : (short)0));
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDyaBefore, paragraph.asby() > 0f ? (short)AngleConverter.alec(paragraph.asby()) : (short)0));
        int y;

        // Line spacing above 1 is stored as 65536 minus the converted value; for example a
        // converted 240 gives 65296, while a value of 1 or less is stored as converted.
        if (paragraph.asbv() > 1f)
        {
            y = 65536 - (short)AngleConverter.alec(paragraph.asbv());
        }
        else
        {
            y = (short)AngleConverter.alec(paragraph.asbv());
        }

        lineSpacing = y;
        // Zero line spacing is written as 0 rather than the computed value.
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDyaLine, paragraph.asbv() != 0f ? lineSpacing : 0));

        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPDyaAfter, paragraph.asca() != 0f ? (short)AngleConverter.alec(paragraph.asca()) : (short)0));
        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPRsid, new byte[] { 0x20, 0x4b, 0xdd, 0x0 }));

        byte justification = 0;
        var format = paragraph.ascb();
        // Any alignment other than Left, Center or Right keeps 0, the same code as Left.
        switch (format)
        {
            case HorizontalAlignmentEnum.Left:
                justification = 0;
                break;
            case HorizontalAlignmentEnum.Center:
                justification = 1;
                break;
            case HorizontalAlignmentEnum.Right:
                justification = 2;
                break;
        }

        properties.alvx().Add(Sprm2.Build(SprmEnum.sprmPJc, new byte[] { justification }));
        properties.alvz();

        context.agbp().agcm().__n5feceb66ffc86f38d952786c(properties, context.agbp().agco().agbc());
    }
}
