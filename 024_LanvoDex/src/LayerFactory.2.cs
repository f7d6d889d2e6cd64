/*
 * Builds rendering objects for a chosen LayerType, where the type comes either from an argument or
 * from the context or resource being drawn into. Most methods build only the PS variant and throw
 * ArgumentOutOfRangeException for any other type. The graphics-state and raster-path builders are
 * the exceptions: they also build a GDIPlus variant. Some methods build on others:
 * CreateRasterLayerAt starts from CreateRasterLayer, and the bitmap wrappers start from
 * CreateBitmapLayerSimple, which calls CreateBitmapLayer. The class is stateless; every method is
 * static.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class LayerFactory
{
	/// <summary>
	/// Does not check the type; it hands it to the proxy as is, so any LayerType value yields an
	/// object here.
	/// </summary>
	public static IRenderState CreateRenderLayer(LayerType layerType)
	{
		return new GraphicsStateProxy(layerType);
	}

	/// <summary>
	/// Like CreateRenderLayer, this passes the type through unchecked.
	/// </summary>
	public static FontMetrics CreateIndependentLayer(LayerType layerType)
	{
		return new TextStateProxy(layerType);
	}

	/// <summary>
	/// Reads the layer type from the page context, not from an argument, so the caller cannot ask
	/// for a different backend than the context reports.
	/// </summary>
	public static FontResource2 CreatePsLayerFromSource(IPageContext context)
	{
		LayerType layerType = context.GetLayerType();
		if (layerType == LayerType.PS)
		{
			return new PsPageLayer(context);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ق؃ۄܣޅ", 15));
	}

	public static FontResource2 CreatePsLayerWithOptions(IPageContext context, ColorValue5 options)
	{
		LayerType layerType = context.GetLayerType();
		if (layerType == LayerType.PS)
		{
			return new PsPageLayer(context, options);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("۞܀ݢމޜߞ", 19));
	}

	/// <summary>
	/// Builds a default graphics state; only PS and GDIPlus are accepted.
	/// </summary>
	public static ColorValue5 CreateLayerBackend(LayerType layerType)
	{
		switch (layerType)
		{
		default:
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("ք؆ۈܐ", 11));
		case LayerType.PS:
		{
			return new PsGraphicsState();
		}
		case LayerType.GDIPlus:
			return new GdiPlusGraphicsState();
		}
	}

	/// <summary>
	/// Passes the six values read from source into a new state of the requested backend, so source
	/// may belong to the other backend.
	/// </summary>
	public static ColorValue5 CreateBackendWithOptions(LayerType layerType, ColorValue5 source)
	{
		switch (layerType)
		{
		default:
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("ք؆ۈܐ", 11));
		case LayerType.PS:
			return new PsGraphicsState(source.GetA(), source.GetB(), source.GetC(), source.GetD(), source.GetE(), source.GetF());
		case LayerType.GDIPlus:
			return new GdiPlusGraphicsState(source.GetA(), source.GetB(), source.GetC(), source.GetD(), source.GetE(), source.GetF());
		}
	}

	/// <summary>
	/// Same as CreateBackendWithOptions, but the six values come straight from the caller.
	/// </summary>
	public static ColorValue5 CreateBackendFromBounds(float a, float b, float c, float d, float e, float f, LayerType layerType)
	{
		switch (layerType)
		{
		default:
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("ڏړ܏ߐޒ", 10));
		case LayerType.PS:
			return new PsGraphicsState(a, b, c, d, e, f);
		case LayerType.GDIPlus:
			return new GdiPlusGraphicsState(a, b, c, d, e, f);
		}
	}

	public static IFilterLayer CreatePsFilter(ColorValue4 color, double value, LayerType type, FontResource2 resource)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsFilterLayer(color);
		}
		throw new ArgumentOutOfRangeException();
	}

	/// <summary>
	/// Returns an empty path object for the backend; CreateRasterLayerAt gives it a start point.
	/// </summary>
	public static GraphicsPath2 CreateRasterLayer(LayerType layerType)
	{
		switch (layerType)
		{
		default:
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("ז ܚڜ۞", 16));
		case LayerType.PS:
			return new PsRasterLayer();
		case LayerType.GDIPlus:
			return new GdiPlusRasterLayer();
		}
	}

	/// <summary>
	/// Any type other than PS or GDIPlus throws inside CreateRasterLayer before MoveTo is reached.
	/// </summary>
	public static GraphicsPath2 CreateRasterLayerAt(LayerType layerType, float x, float y)
	{
		GraphicsPath2 path = CreateRasterLayer(layerType);
		path.MoveTo(x, y);
		return path;
	}

	public static IVectorLayer CreateVectorLayer(LayerType type)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsVectorLayer();
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ڄ܆߈߅", 6));
	}

	/// <summary>
	/// Both deferred-layer builders accept only PS and pass color and value on unchanged.
	/// </summary>
	public static IStrokeWriter CreateDeferredLayer(ColorValue4 color, double value, LayerType type)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsDeferredLayer(color, value);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ف ڻ۽", 11));
	}

	public static IStrokeWriter CreateDeferredLayerWithContext(ColorValue4 color, double value, LayerType type, FontResource2 resource)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsDeferredLayer(color, value, resource);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("پ ڻ۽", 2));
	}

	/// <summary>
	/// Builds the same deferred-layer type as the color-based builders, here from raw bytes and a
	/// matrix.
	/// </summary>
	public static IStrokeWriter CreateEncodedLayer(byte[] data, TransformMatrix matrix, LayerType type)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsDeferredLayer(data, matrix);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("۠ܢݤ݈߆ࠄ", 18));
	}

	public static IStrokeWriter CreateBoundedLayer(RectangleF bounds, ColorValue startColor, ColorValue endColor, LayerType type)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsDeferredLayer(bounds, startColor, endColor);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("۠ܢݤ݈߆ࠄ", 18));
	}

	/// <summary>
	/// The switch has a single accepted case, PS; every other value falls to the default and
	/// throws.
	/// </summary>
	public static IOffsetLayer CreateOffsetLayer(LayerType layerType, float x, float y)
	{
		switch (layerType)
		{
		default:
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("ؾڀہ܃݅ࡇ", 10));
		case LayerType.PS:
			return new PsOffsetLayer(x, y);
		}
	}

	/// <summary>
	/// Like the page-layer builders, the backend is taken from the resource's own layer type.
	/// </summary>
	public static IColorModel CreateColorLayer(FontResource2 resource, bool firstFlag, bool secondFlag, IColorSpace colorSpace)
	{
		LayerType layerType = resource.GetLayerType();
		if (layerType == LayerType.PS)
		{
			return new PsColorLayer(resource, firstFlag, secondFlag, colorSpace);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("־ڀہ܃݅ࡇ", 6));
	}

	/// <summary>
	/// The caller supplies glyph identities, codes and bytes per code already computed;
	/// CreateTextLayer derives them from a plain string instead.
	/// </summary>
	public static ITextLayer CreateFontLayer(FontResource2 resource, IFont font, string text, Identity[] identities, byte[] codes, int bytesPerCode, double size, Hashtable boxes, FontFlags flags, double scale, double spacing, bool firstOption, bool secondOption, FontCache2 cache)
	{
		LayerType layerType = resource.GetLayerType();
		if (layerType == LayerType.PS)
		{
			return new PsTextLayer(resource, text, identities, codes, bytesPerCode, size, boxes, scale, flags, 0, spacing, null, firstOption, secondOption, font, cache, false);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ঌ؏ڑܓݕߗ࠙", 3));
	}

	public static ITextLayer CreateTextLayer(FontResource2 resource, string text, Box[] charBoxes, IFont font, double size, double scale, double spacing, bool option, FontCache2 cache, bool lastOption)
	{
        // Per-character arrays need one slot per char; charBoxes must have at least text.Length
        // entries, or indexing throws.
        Identity[] array = new Identity[text.Length];
		// Two bytes per char, matching the code width of 2 passed below as num.
		byte[] array2 = new byte[text.Length * 2];
		Hashtable hashtable = new Hashtable(text.Length);
		int num = 2;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// Each character's glyph identity is looked up through font.Weight().
			Identity identity = font.Weight().Lookup(c);
			array[i] = identity;
			// Stores the char code big-endian: 'A' (0x0041) becomes bytes 0x00, 0x41.
			array2[i * 2] = (byte)((uint)(c >> 8) & 0xFFu);
			array2[i * 2 + 1] = (byte)(c & 0xFF);
			// Boxes are keyed by char code, so a repeated character keeps only the box of its last
			// occurrence.
			hashtable[(int)c] = new Box(charBoxes[i].X, charBoxes[i].Y);
		}
		// All the per-character work above runs before this check, so a non-PS resource still
		// walks the whole string and then throws.
		LayerType layerType = resource.GetLayerType();
		if (layerType == LayerType.PS)
		{
			return new PsTextLayer(resource, text, array, array2, num, size, hashtable, scale, FontFlags.System, 0, spacing, null, option, false, font, cache, lastOption);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("নȊǌ̎ϐҒԔ", 11));
	}

	public static ClipRegion2 CreateBitmapLayer(LayerType type, Bitmap bitmap, IColorSpace colorSpace, bool flag)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new BitmapImage(bitmap, colorSpace, flag);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("঄Ȇǈ̊χҐԒփ", 6));
	}

	/// <summary>
	/// Same as CreateBitmapLayer with a null color space.
	/// </summary>
	public static ClipRegion2 CreateBitmapLayerSimple(LayerType type, Bitmap bitmap, bool flag)
	{
		return CreateBitmapLayer(type, bitmap, null, flag);
	}

	/// <summary>
	/// For a non-PS type the exception comes from CreateBitmapLayer, before the type check in this
	/// method runs.
	/// </summary>
	public static IBitmapWrapper CreateBitmapWrapper(LayerType type, Bitmap bitmap)
	{
		ClipRegion2 image = CreateBitmapLayerSimple(type, bitmap, false);
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsBitmapWrapper(image);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ঔȖƘʚ̜ϞҠԢ", 12));
	}

	/// <summary>
	/// Pairs the bitmap image with the given matrix array; as in CreateBitmapWrapper, a non-PS type
	/// throws while the image is being built.
	/// </summary>
	public static IPageBox CreateBitmapWithMatrix(LayerType type, Bitmap bitmap, double[] matrix)
	{
		ClipRegion2 image = CreateBitmapLayerSimple(type, bitmap, false);
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsBitmapMatrixLayer(image, matrix);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ঈǊƌ˖ΘϚӜ՞", 5));
	}

	/// <summary>
	/// Passes the index array to the PS layer unchanged; any other type throws.
	/// </summary>
	public static IIndexedLayer CreateIndexedLayer(LayerType type, int[] indices)
	{
		LayerType layerType = type;
		if (layerType == LayerType.PS)
		{
			return new PsIndexedLayer(indices);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("ঔȖƘʚ̜ϞҠԢ", 16));
	}
}
