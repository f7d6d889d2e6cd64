/// <summary>
/// Metafile renderer that lays out content by passing the available size and A_1's aosb result to a
/// ProcessorStep's luy.
/// </summary>
internal class EmfRenderer
    : MetafileRenderer
{
    public EmfRenderer(PageInfo owner, ClipContext page)
        : base(owner, page)
    {
    }

    protected override LayoutElement2 Layout(System.Drawing.SizeF A_0, DocumentSource2 A_1)
    {
      // A new solver is built on each Layout call from Source() and options.
      ILayoutSolver tableWidget = new ProcessorStep(Source(), options);

      //Layout and get the elements. 
      return tableWidget.luy(A_0, A_1.aosb());
    }
}
