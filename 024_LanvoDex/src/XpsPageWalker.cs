/// <summary>
/// Walks the items of one fixed page in array order and hands each Canvas, Glyphs or Path item to
/// the canvas writer; items of any other type are skipped. Run creates the RenderAction delegate on
/// its first call and invokes it. Dispose clears every reference the walker holds, so it cannot
/// render again afterwards.
/// </summary>
internal class XpsPageWalker : System.IDisposable
{
	private LanvoDex.Exporting.XPS.Schema.FixedPage page;

	private XpsCanvasWriter canvasWriter;

	private XpsPageWalker.RenderAction renderAction;

	private LanvoDex.Graphics.PdfUnitConvertor unitConvertor;

	internal XpsCanvasWriter CanvasWriter
	{
		get
		{
			return canvasWriter;
		}
	}

	public XpsPageWalker(LanvoDex.Exporting.XPS.Schema.FixedPage page, XpsCanvasWriter canvasWriter)
	{
		this.page = page;
		this.canvasWriter = canvasWriter;
		unitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
	}

	public void Run()
	{
		// The delegate is built once and reused; each Run call walks the whole page again.
		if (renderAction == null)
		{
			renderAction = new XpsPageWalker.RenderAction(RenderPageItems);
		}
		renderAction.Invoke();
	}

	private void RenderCanvas(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
	{
		CanvasWriter.ydy(canvas);
	}

	private void RenderGlyphs(LanvoDex.Exporting.XPS.Schema.Glyphs glyphs)
	{
		CanvasWriter.ydv(glyphs);
	}

	/// <summary>
	/// Path shares the ydy method name with Canvas; the overload is chosen by the argument's static
	/// type.
	/// </summary>
	private void RenderPath(LanvoDex.Exporting.XPS.Schema.Path path)
	{
		CanvasWriter.ydy(path);
	}

	internal void RenderPageItems()
	{
		// A page with no item array renders nothing.
		if (page.Items == null)
		{
			return;
		}
		object[] items = page.Items;
		for (int i = 0; i < items.Length; i++)
		{
			object item = items[i];
			if (item is LanvoDex.Exporting.XPS.Schema.Canvas)
			{
				RenderCanvas((LanvoDex.Exporting.XPS.Schema.Canvas)item);
			}
			else if (item is LanvoDex.Exporting.XPS.Schema.Glyphs)
			{
				RenderGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)item);
			}
			else if (item is LanvoDex.Exporting.XPS.Schema.Path)
			{
				RenderPath((LanvoDex.Exporting.XPS.Schema.Path)item);
			}
		}
	}

	/// <summary>
	/// Narrows the double to float, then converts that pixel value to points through
	/// PdfUnitConvertor.
	/// </summary>
	private float ConvertToPoints(double value)
	{
		return unitConvertor.ConvertFromPixels((float)value, LanvoDex.Graphics.PdfGraphicsUnit.Point);
	}

	public void Dispose()
	{
		page = null;
		canvasWriter = null;
		unitConvertor = null;
		renderAction = null;
	}

	private delegate void RenderAction();
}
