/*
 * Writes the cells of a row to a page writer, converting each cell's width and height from points
 * to pixels. Each cell is rendered between an opening call that gets its width and current offset
 * and a closing call. The cell is then reported with the advanced offset and its running index.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TableWriter : ElementList2
{
  private PdfUnitConvertor unitConvertor = new PdfUnitConvertor();

  internal override void __n5feceb66ffc86f38d952786c(IPageWriter textRenderer)
  {
    float offset = 0.0f;
    float cellWidth1 = 0.0f;
    int cellIndex1 = 0;
    // For a TableRowElement writer the index continues from the writer's count, minus one because
    // it is incremented before each cell.
    if (textRenderer is TableRowElement)
      cellIndex1 = textRenderer.__n4e07408562bedb8b60ce05c1() - 1;
    textRenderer.__n5feceb66ffc86f38d952786c();
    foreach (ElementList2 cell in (IEnumerable) this)
    {
      ++cellIndex1;
      // The width is round-tripped through ToString and float.Parse, so it must be text that
      // parses as a float.
      cellWidth1 = this.unitConvertor.ConvertToPixels(float.Parse(cell.AttributeSet().aodv(FormatAttributeEnum.Width).ToString()), PdfGraphicsUnit.Point);
      textRenderer.__n5feceb66ffc86f38d952786c(cellWidth1.ToString(PdfNamedAction.b("_\u0006d", 12)), offset.ToString(PdfNamedAction.b("_\u0006d", 12)));
      cell.__n5feceb66ffc86f38d952786c(textRenderer);
      textRenderer.__nd4735e3a265e16eee03f5971();
      // Offset grows by the cell's height in pixels plus a fixed 25; a height that converts to 40
      // moves it by 65.
      offset += this.unitConvertor.ConvertToPixels(float.Parse(cell.AttributeSet().aodv(FormatAttributeEnum.Height).ToString()), PdfGraphicsUnit.Point);
      textRenderer.__n5feceb66ffc86f38d952786c(cell, offset, cellIndex1);
      offset += 25f;
    }
    textRenderer.Open();
    textRenderer.__n6b86b273ff34fce19d6b804e();
  }
}
