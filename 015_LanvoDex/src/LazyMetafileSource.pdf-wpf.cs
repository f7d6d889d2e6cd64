/*
 * Wraps raw metafile bytes and builds a drawable element from them only on first request, then
 * caches it for later calls. The EMF+ subclass builds that element by playing the bytes through a
 * metafile renderer in vector mode. It reports a warning through the shared context when the page
 * recorder flags hidden content. It then passes the metafile bounds origin to the element's
 * transform.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal abstract class LazyMetafileSource 
{
	private readonly byte[] data;

	private PathElement2 source;

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Data()
	{
		return data;
	}

	protected abstract PathElement2 CreateSource();

	protected LazyMetafileSource(byte[] metafileData)
	{
		data = metafileData;
	}

	/// <summary>
	/// On the first call CreateSource runs and its result is kept; if it returns null, the next
	/// call runs it again.
	/// </summary>
	public PathElement2 GetSource()
	{
		if (source == null)
		{
			source = CreateSource();
		}
		return source;
	}
}

internal class EmfPlusMetafileSource : LazyMetafileSource
{
	private readonly LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType dataType;

	private readonly MetafileContext context;

	public EmfPlusMetafileSource(byte[] metafileData, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType metafileDataType, MetafileContext metafileContext)
		: base(metafileData)
	{
		context = metafileContext;
		dataType = metafileDataType;
	}

	protected override PathElement2 CreateSource()
	{
		// Forces vector playback and selects EMF+ as the dual rendering mode for this element.
		RenderingOptions options = new RenderingOptions();
		options.MetafileRenderingMode = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MetafileRenderingModeCore.Vector;
		options.EmfPlusDualRenderingMode = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.EmfPlusDualRenderingModeCore.EmfPlus;
		// The recorder is handed to the renderer and only read after Render returns, so the hidden
		// check has to follow rendering.
		PageRecorder snapshotHandler = new PageRecorder();
		MetafileImageRenderer renderer = MetafileImageRenderer.Create(Data(), snapshotHandler);
		ChartSeriesElement element = renderer.Render(renderer.Source().GetSize(), options);
		if (snapshotHandler.IsHidden)
		{
			context.ReportWarning(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (TransformMatrix.AreEqual(element.Effect, null))
		{
			element.Data = new TransformMatrix();
		}
		TransformMatrix result = element.Effect;
		// The X and Y of the metafile bounds are passed to the element's matrix with
		// MatrixOrder.Append.
		System.Drawing.RectangleF bounds = renderer.Source().GetBounds();
		float x = bounds.X;
		System.Drawing.RectangleF bounds2 = renderer.Source().GetBounds();
		result.ahbe(x, bounds2.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
		return element;
	}
}
