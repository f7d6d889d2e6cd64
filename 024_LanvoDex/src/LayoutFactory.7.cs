/*
 * Lays out content by building a LayoutEngine from krs() and krq, then running its kpy at the
 * given size.
 */
using System.Drawing.Drawing2D;

internal class LayoutFactory : LayoutFactoryBase
{
	public LayoutFactory(DocumentContext context,RenderOptions options):base(context,options){}

	protected override LayoutResult Layout(System.Drawing.SizeF size, LayoutOptions layoutOptions)
	{
        ILayoutEngine pm=new LayoutEngine(krs(),krq);
        return pm.kpy(size,layoutOptions.ajya());
	}
}
