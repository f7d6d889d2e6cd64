/*
 * Draws one fixed page by walking its items in array order and handing each canvas, glyph run or
 * path to the parser supplied at construction. Render builds its draw delegate on the first call
 * and reuses it on later calls. Dispose drops the references to the page, parser, converter and
 * delegate.
 */
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;

internal class XpsPageRenderer : IDisposable
{
  private PathDataParser visitor;
  private FixedPage page;
  private PdfUnitConvertor unitConvertor;
  private XpsPageRenderer.RenderAction renderAction;

  internal PathDataParser GetVisitor()
  {
    return this.visitor;
  }

  public XpsPageRenderer(FixedPage page, PathDataParser visitor)
  {
    this.page = page;
    this.visitor = visitor;
    this.unitConvertor = new PdfUnitConvertor();
  }

  public void Render()
  {
    // The delegate is created once and kept, so repeated Render calls reuse the same DrawItems
    // binding.
    if (this.renderAction == null)
      this.renderAction = new XpsPageRenderer.RenderAction(this.DrawItems);
    this.renderAction();
  }

  private void DrawItem(Canvas canvas)
  {
    this.GetVisitor().RenderCanvas(canvas);
  }

  private void DrawItem(Glyphs glyphs)
  {
    this.GetVisitor().DrawGlyphs(glyphs);
  }

  private void DrawItem(Path path)
  {
    this.GetVisitor().RenderPath(path);
  }

  internal void DrawItems()
  {
    // A page with no item array draws nothing.
    if (this.page.Items == null)
      return;
    object[] items = this.page.Items;
    int index = 0;
    for (int length = items.Length; index < length; ++index)
    {
      object obj = items[index];
      // Items that are not a canvas, glyphs or path are skipped without error.
      if (obj is Canvas)
        this.DrawItem((Canvas) obj);
      else if (obj is Glyphs)
        this.DrawItem((Glyphs) obj);
      else if (obj is Path)
        this.DrawItem((Path) obj);
    }
  }

  private float ToPoints(double pixels)
  {
    // The value is narrowed to float before conversion, so any double precision beyond float is
    // lost.
    return this.unitConvertor.ConvertFromPixels((float) pixels, PdfGraphicsUnit.Point);
  }

  public void Dispose()
  {
    if (this.visitor != null)
      this.visitor = (PathDataParser) null;
    if (this.page != null)
      this.page = (FixedPage) null;
    if (this.unitConvertor != null)
      this.unitConvertor = (PdfUnitConvertor) null;
    if (this.renderAction == null)
      return;
    this.renderAction = (XpsPageRenderer.RenderAction) null;
  }

  private delegate void RenderAction();
}
