/*
 * Holds a points object, a style and a list of content containers. GetTable reads run properties
 * from the first container's registry, and adds an empty container first when the list is empty.
 */
#nullable disable
internal class SeriesContainer
{
  private PdfCatalogRoot points;
  private ContentStyle style;

  public PdfCatalogRoot Points() => this.points;

  public void Points(PdfCatalogRoot A_0) => this.points = A_0;

  public ContentStyle Style() => this.style;

  public void Style(ContentStyle A_0) => this.style = A_0;

  public RunProperties GetTable()
  {
    return this.FirstItem().Registry().GetRunProperties();
  }

  /// <summary>
  /// The list is non-empty after this runs. The cast holds because AddItem only accepts
  /// ContentContainer.
  /// </summary>
  private ContentContainer FirstItem()
  {
    if (this.items.Count == 0)
      this.AddItem(new ContentContainer());
    return (ContentContainer) this.items[0];
  }

  public void AddItem(ContentContainer A_0)
  {
    this.items.Add((object) A_0);
  }

  private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

  public SeriesContainer()
  {
  }
}
