/// <summary>
/// Holds containers in insertion order, with a lazily built index and catalog root. Each getter
/// creates its object on the first call, so none returns null. Add attaches the container to this
/// collection before appending it.
/// </summary>
internal class PdfObjectCollection
{
  private System.Collections.ArrayList items;
  private PdfCatalogRoot catalogRoot;
  private PdfObjectIndex index;

  public PdfObjectIndex Index()
  {
    if (this.index == null)
      this.index = new PdfObjectIndex();
    return this.index;
  }

  public PdfCatalogRoot CatalogRoot()
  {
    if (this.catalogRoot == null)
      this.catalogRoot = new PdfCatalogRoot();
    return this.catalogRoot;
  }

  public System.Collections.ArrayList Items()
  {
    if (this.items == null)
      this.items = new System.Collections.ArrayList();
    return this.items;
  }

  public void Add(ContentContainer container)
  {
    container.AttachDocument(this);
    this.Items().Add(container);
  }
}
