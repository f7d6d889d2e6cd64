/// <summary>
/// Visits its children as blocks stacked top to bottom. For each child it converts the Width
/// attribute from points to pixels and passes it to the visitor together with the running vertical
/// offset, both as strings formatted with FontEncoding.name. It then visits the child, adds the
/// child's Height in pixels to the offset, reports the child with the new offset and a running
/// index, and adds a 25-pixel gap. The index starts at zero, or at one less than
/// __n4e07408562bedb8b60ce05c1() when the visitor is a SectionElement, and it rises by one before
/// each child. Width and Height are parsed from their string form, so a non-numeric value makes
/// float.Parse throw.
/// </summary>
internal class LayoutSection : ElementGroup {
    private LanvoDex.Graphics.PdfUnitConvertor unitConvertor = (new LanvoDex.Graphics.PdfUnitConvertor());

    internal override void __n5feceb66ffc86f38d952786c(IDocumentVisitor visitor) {
        float precessorHeights = 0.0f;
        float width = 0.0f;
        int index = 0;
        if ((visitor is SectionElement)) {
            index = (visitor.__n4e07408562bedb8b60ce05c1() - 1);
        }
        visitor.__n5feceb66ffc86f38d952786c();
        foreach (ElementGroup child in this) {
            index = (index + 1);
            width = unitConvertor.ConvertToPixels(float.Parse(child.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point);
            visitor.__n5feceb66ffc86f38d952786c(width.ToString(LanvoDex.Utilities.FontEncoding.name), precessorHeights.ToString(LanvoDex.Utilities.FontEncoding.name));
            child.__n5feceb66ffc86f38d952786c(visitor);
            visitor.__nd4735e3a265e16eee03f5971();
            precessorHeights = (precessorHeights + unitConvertor.ConvertToPixels(float.Parse(child.GetStyleSheet().aoej(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point));
            visitor.__n5feceb66ffc86f38d952786c(child, precessorHeights, index);
            precessorHeights = (precessorHeights + 25f);
        }
        visitor.__n4b227777d4dd1fc61c6f884f();
        visitor.__n6b86b273ff34fce19d6b804e();
    }
}
