/// <summary>
/// Collects strings through AddItem and writes them, along with a resource object created for the
/// same document, to a PdfWriter. Write emits the current item count followed by the items. It then
/// hands the writer to the resources twice: once in the middle of this element's writer calls, and
/// once at the very end.
/// </summary>
internal class ItemListElement : PdfElement
{
    private SeparatedStringList items;
    private MatricydaRel resources;

    internal ItemListElement(PdfDocument document) : base(document)
    {
        items = new SeparatedStringList();
        resources = new MatricydaRel(document);
    }

    internal void AddItem(string item)
    {
        items.Add(item);
    }

    public override void Write(PdfWriter writer)
    {
        writer.aczq(this);
        writer.vus();
        writer.vuo(LanvoDex.ColorSpace.PdfICCColor.b("", 13), LanvoDex.ColorSpace.PdfICCColor.b("", 13));
        writer.vun(LanvoDex.ColorSpace.PdfICCColor.b("", 13), items.Count);
        writer.vuq(LanvoDex.ColorSpace.PdfICCColor.b("", 13));
        items.WriteItems(writer);
        writer.vuq(LanvoDex.ColorSpace.PdfICCColor.b("", 13));
        writer.vus();
        resources.aadu(writer);
        writer.vut();
        writer.vut();
        writer.aczr();
        // Runs after aczr, so this output from the resources follows everything else this element
        // writes.
        resources.aadt(writer);
    }

    internal int ItemCount
    {
        get { return items.Count; }
    }

    public MatricydaRel Resources
    {
        get { return resources; }
    }
}
