/*
 * Writes each child format as a page stacked vertically: widths and heights come from point
 * attributes converted to pixels, and a running top offset places each page and its break.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Graphics;

internal class LayoutRenderer : FormatBase
{
  private PdfUnitConvertor unitConvertor = new PdfUnitConvertor();

  internal override void Visit(LayoutWriter writer)
  {
    float top = 0.0f;
    float width = 0.0f;
    int index = 0;
    writer.BeginPages();
    IEnumerator enumerator = this.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        FormatBase current = (FormatBase) enumerator.Current;
        ++index;
        width = this.unitConvertor.ConvertToPixels(float.Parse(current.GetFormat().GetAttribute(FormatAttributeEnum.Width).ToString()), PdfGraphicsUnit.Point);
        writer.BeginPage(width.ToString("##0.##"), top.ToString("##0.##"));
        current.Visit(writer);
        writer.EndPage();
        // The top offset grows by this page's pixel height and then 25 more, so the next page
        // starts 25 pixels below this page's bottom; the first page starts at 0.
        top += this.unitConvertor.ConvertToPixels(float.Parse(current.GetFormat().GetAttribute(FormatAttributeEnum.Height).ToString()), PdfGraphicsUnit.Point);
        writer.WritePageBreak(current, top, index);
        top += 25f;
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
        disposable.Dispose();
    }
    writer.EndPages();
    writer.Finish();
  }
}
