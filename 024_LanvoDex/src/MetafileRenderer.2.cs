/*
 * Chooses a concrete metafile renderer from the metafile's type and decides whether a page is
 * drawn natively or as a raster image. Create reads the type from a PageInfo, built from raw bytes
 * in one overload. Render then either calls the subclass's RenderCore or falls back to a
 * MetafileImageRenderer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
using System;
using System.Drawing;

internal abstract class MetafileRenderer
{
	protected readonly ClipContext options;

	private readonly PageInfo source;

	public PageInfo Source
	{
		get
		{
			return source;
		}
	}

	protected MetafileRenderer(PageInfo source, ClipContext options)
	{
		this.options = options;
		this.source = source;
	}

	protected abstract LayoutElement2 RenderCore(SizeF size, DocumentSource2 documentSource);

	public static MetafileRenderer Create(byte[] data, ClipContext options)
	{
		return Create(new PageInfo(data), options);
	}

	/// <summary>
	/// Wmf and WmfPlaceable share WmfRenderer, and each EMF variant gets its own renderer. Any
	/// other type throws InvalidOperationException.
	/// </summary>
	public static MetafileRenderer Create(PageInfo source, ClipContext options)
	{
		MfMetafileType type = source.aiva();
		switch (type)
		{
		case MfMetafileType.Wmf:
		case MfMetafileType.WmfPlaceable:
			return new WmfRenderer(source, options);
		case MfMetafileType.EmfOnly:
			return new EmfRenderer(source, options);
		case MfMetafileType.EmfPlusOnly:
			return new EmfPlusRenderer(source, options);
		case MfMetafileType.EmfPlusDual:
			return new EmfPlusDualRenderer(source, options);
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("PopEj/\u000b\u0006\u0016\u0001UY\u000f\u001e@\u0019\u000b\u0001Z\u001f\f_\u0000\u001f\u0001\t_\u001b\u000b\u001b\u0017)yH\\mN[myU`t^{O", 2));
	}

	/// <summary>
	/// When aose() on the document source is false, RenderCore is skipped and the metafile is
	/// rasterised. When both options.atbs() and documentSource.aosb() are true, the native result
	/// already built by RenderCore is discarded and the image is returned instead.
	/// </summary>
	public virtual LayoutElement2 Render(SizeF size, DocumentSource2 documentSource)
	{
		if (!documentSource.aose())
		{
			return RenderAsImage(size);
		}
		LayoutElement2 result = RenderCore(size, documentSource);
		if (!options.atbs())
		{
			return result;
		}
		if (!documentSource.aosb())
		{
			return result;
		}
		PrepareImageFallback();
		return RenderAsImage(size);
	}

	/// <summary>
	/// Creates a new MetafileImageRenderer over the same source and options on every call.
	/// </summary>
	private LayoutElement2 RenderAsImage(SizeF size)
	{
		MetafileImageRenderer renderer = new MetafileImageRenderer(source, options);
		return renderer.luy(size, false);
	}

	private void PrepareImageFallback()
	{
	}
}
