/*
 * Lays out a node's child rows through an element visitor, one below another. For each child, the
 * visitor gets a size and the running vertical offset, and then the child writes itself. The
 * offset then grows by the child's Height in pixels plus a fixed 25-pixel gap.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ChildrenWriter : FormatComparerBase
{
    PdfUnitConvertor unitConvertor = new PdfUnitConvertor();
    internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
    {
        int stringId = 8;
        float offsetY = 0;
        float singleRowHeight = 0;
        int rowIndex = 0;
        if (visitor is PdfTableElement)
        {
            // For a table element, row numbering continues from the visitor's value. If it returns
            // 3, rowIndex starts at 2, and the increment in the loop gives the first row index 3.
            rowIndex = visitor.__n4e07408562bedb8b60ce05c1() - 1;
        }
        visitor.__n5feceb66ffc86f38d952786c();

        foreach (FormatComparerBase rowBuilder in this)
        {
            rowIndex++;
            singleRowHeight = unitConvertor.ConvertToPixels(float.Parse(rowBuilder.imh().aoez(FormatAttributeEnum.Width).ToString()), PdfGraphicsUnit.Point);
            visitor.__n5feceb66ffc86f38d952786c(singleRowHeight.ToString(PdfNamedAction.b("", stringId)), offsetY.ToString(PdfNamedAction.b("", stringId)));
            rowBuilder.__n5feceb66ffc86f38d952786c(visitor);
            visitor.__nd4735e3a265e16eee03f5971();
            // The Height attribute is read in points. For example, 12 points become 16 pixels, and
            // the 25 added afterwards puts the next row 41 pixels lower.
            offsetY += unitConvertor.ConvertToPixels(float.Parse(rowBuilder.imh().aoez(FormatAttributeEnum.Height).ToString()), PdfGraphicsUnit.Point);

            visitor.__n5feceb66ffc86f38d952786c(rowBuilder, offsetY, rowIndex);
            offsetY += 25;
        }
        visitor.__n4b227777d4dd1fc61c6f884f();
        visitor.__n6b86b273ff34fce19d6b804e();
    }
}
