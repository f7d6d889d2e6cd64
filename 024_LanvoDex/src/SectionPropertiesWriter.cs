/// <summary>
/// For each image in a section, the writer first visits the image, and then a new paragraph-table
/// item is created and given absolute position sprms. Those sprms take their left and top from the
/// section bounds and set a widened width. Several byte flags follow, and the item is closed with
/// Update.
/// </summary>
internal class SectionPropertiesWriter
{
    public void WriteSectionProperties(DocumentSection section, DocumentElementWriter writer)
    {
        foreach (ImageElement image in section.Images())
        {
            image.Accept(writer);
            var item = writer.Source().ParagraphTable().CreateItem();
            // Every image in the section gets the same left, top and width, because they come from
            // the section bounds rather than from the image.
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs, (short)UnitConverter.ToTwips(section.Bounds().Left)));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs, (short)UnitConverter.ToTwips(section.Bounds().Top)));
            // The width is stretched by ten percent before conversion, so a bounds width of 100
            // becomes 110.
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaWidth, (short)UnitConverter.ToTwips(section.Bounds().Width * 1.1)));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPPc, new byte[] { 0x90 }));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWidowControl, new byte[] { 0 }));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDE, new byte[] { 0x00 }));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDN, new byte[] { 0 }));
            item.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAdjustRight, new byte[] { 0 }));
            // The sprms are added to the item returned by CreateItem, and Update is called only
            // once the last one is in.
            item.Update();
        }
    }
}
