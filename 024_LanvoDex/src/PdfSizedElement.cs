/*
 * Element with a pixel width, height and resolution that also carries an Items2 collection.
 */
using System.Drawing.Imaging;

internal class PdfSizedElement : ElementBase2, IPropertySource
{
    private Items2 items;

    /// <summary>
    /// Defaults the resolution to 96 before chaining to the full constructor.
    /// </summary>
    public PdfSizedElement(int width, int height, Items2 items) : this(width, height, 96, items)
    {
    }

    public PdfSizedElement(int width, int height, int dpi, Items2 items) : base(width, height, dpi)
    {
        this.items = items;
    }

    public Items2 Items
    {
        get
        {
            return this.items;
        }
    }
}
