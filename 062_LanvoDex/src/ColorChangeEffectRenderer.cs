/*
 * Swaps one colour for another, both read from the Foreground and Background hierarchies for the
 * current render state. Apply recolours a whole exported image and ApplyEffect recolours a single
 * solid brush. Both read the colours through the same helpers, so both hierarchies must be set
 * before either runs.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ColorChangeEffectRenderer : EffectRendererBase, IEffectRenderer
{
	/// <summary>
	/// Tolerance used only on the JPEG path, where pixels near the source colour are removed
	/// instead of being matched exactly.
	/// </summary>
	private const int ColorTolerance = 10;

	private IHierarchy foreground;

	private IHierarchy background;

	private bool useAlphaBlend;

	public ColorChangeEffectRenderer(Theme theme)
		: base(theme)
	{
	}

	public IHierarchy Foreground
	{
		get
		{
			return foreground;
		}
		set
		{
			foreground = value;
		}
	}

	public IHierarchy Background
	{
		get
		{
			return background;
		}
		set
		{
			background = value;
		}
	}

	public bool UseAlphaBlend
	{
		get
		{
			return useAlphaBlend;
		}
		set
		{
			useAlphaBlend = value;
		}
	}

	DmlEffectOrder IEffectRenderer.Order
	{
		get
		{
			return DmlEffectOrder.ColorChangeEffect;
		}
	}

	public override void Apply(ImageExporter exporter, FileFormat format, RenderState state)
	{
		ArgbColor fromColor = GetForegroundColor(state);
		ArgbColor toColor = GetBackgroundColor(state);
		// JPEG output takes the tolerance-based path, and every other format is remapped through a
		// single blend layer.
		if (format == FileFormat.Jpeg)
		{
			ApplyForJpeg(exporter, fromColor, toColor);
			return;
		}
		BlendLayer[] layers = new BlendLayer[] { new BlendLayer(fromColor, toColor) };
		exporter.Image.RemapColors(layers);
	}

	protected override SolidBrush2 ApplyEffect(SolidBrush2 brush, RenderState state)
	{
		ArgbColor color = brush.CreateDefault();
		ArgbColor result = color;
		// The comparison is exact, so a brush whose colour differs even slightly from the source
		// keeps its colour, and a new brush is returned either way.
		if (ArgbColor.AreEqual(color, GetForegroundColor(state)))
		{
			result = GetBackgroundColor(state);
		}
		return new SolidBrush2(result);
	}

	private void ApplyForJpeg(ImageExporter exporter, ArgbColor fromColor, ArgbColor toColor)
	{
		exporter.Image.RemoveColors(new ColorRange(fromColor, ColorTolerance));
		exporter.Draw(toColor);
	}

	private ArgbColor GetForegroundColor(RenderState state)
	{
		ArgbColor color = Foreground.Process(context, state);
		// Without alpha blending, the source colour is made fully opaque, while the target keeps
		// whatever alpha its hierarchy gives.
		if (!UseAlphaBlend)
		{
			color = new ArgbColor(255, color);
		}
		return color;
	}

	private ArgbColor GetBackgroundColor(RenderState state)
	{
		return Background.Process(context, state);
	}
}
