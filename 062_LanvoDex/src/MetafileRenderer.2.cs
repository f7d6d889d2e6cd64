using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

/// <summary>
/// Base class for metafile renderers. Create reads the metafile type and returns a WMF, EMF, EMF+
/// or dual renderer. RenderWithFallback then chooses between the subclass's vector Render and a
/// MetafilePlayer rendering.
/// </summary>
internal abstract class MetafileRenderer
{
	protected readonly MetafileRenderOptions options;

	private readonly MetafileReader reader;

	protected MetafileRenderer(MetafileReader reader, MetafileRenderOptions options)
	{
		this.options = options;
		this.reader = reader;
	}

	public MetafileReader Source()
	{
		return reader;
	}

	public static MetafileRenderer Create(byte[] data, MetafileRenderOptions options)
	{
		return Create(new MetafileReader(data), options);
	}

	public static MetafileRenderer Create(MetafileReader reader, MetafileRenderOptions options)
	{
		int num = 1;
		switch (reader.GetMetafileType())
		{
		case MfMetafileType.Wmf:
		case MfMetafileType.WmfPlaceable:
			return new WmfRenderer(reader, options);
		case MfMetafileType.EmfOnly:
			return new EmfRenderer(reader, options);
		case MfMetafileType.EmfPlusOnly:
			return new EmfPlusRenderer(reader, options);
		case MfMetafileType.EmfPlusDual:
			return new EmfPlusDualRenderer(reader, options);
		// Any other metafile type throws.
		default:
			throw new InvalidOperationException(PdfNamedAction.DecryptString("\u003e6I9\u001a0\u0011'\u0012) P ,\u0017'V\u0013+\u001d", num));
		}
	}

	/// <summary>
	/// Non-vector settings go straight to the player. Vector output comes from Render and is
	/// returned unchanged, unless fallback is enabled in the options and the settings request
	/// vector-with-fallback; in that case the vector result is discarded and the player output is
	/// returned.
	/// </summary>
	public virtual DocumentNode RenderWithFallback(SizeF size, RenderSettings settings)
	{
		if (!settings.IsVector())
		{
			return RenderWithPlayer(size);
		}
		DocumentNode result = Render(size, settings);
		if (!options.IsFallbackEnabled())
		{
			return result;
		}
		if (!settings.IsVectorWithFallback())
		{
			return result;
		}
		OnFallback();
		return RenderWithPlayer(size);
	}

	protected abstract DocumentNode Render(SizeF size, RenderSettings settings);

	private DocumentNode RenderWithPlayer(SizeF size)
	{
		// Creates a new player over the same reader on each call.
		MetafilePlayer player = new MetafilePlayer(reader, options);
		return player.Render(size, false);
	}

	private void OnFallback()
	{
	}
}
