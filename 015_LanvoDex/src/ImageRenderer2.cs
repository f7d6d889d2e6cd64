/*
 * Renders by handing the shared document and graphics contexts to a new RenderWorker, passing on
 * the size and the options unwrapped from the metafile rendering options.
 */
using System.Drawing;

class ImageRenderer2 : MetafileRenderer2
{
	public ImageRenderer2(DocumentContext2 documentContext, GraphicsContext graphics)
		: base(documentContext, graphics)
	{
	}

	protected override Node2 Render(SizeF size, MetafileRenderingOptions options)
	{
		Renderer renderer = new RenderWorker(GetDocumentContext(), graphicsContext);
		return renderer.Render(size, options.GetOptions());
	}
}
