/*
 * Swaps one resolved color for another, both when an image is exported and when a single brush is
 * transformed. Render and Transform each resolve the start and end colors through the given chain
 * on every call. For JPEG output the start color goes into a cache key with a fixed tolerance and
 * the end color is drawn. Other formats get a single color-map entry in the exporter metadata.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ColorChangeEffectRenderer
	:
	ContainerBase, IEffectSource
	{
	/// <summary>
	/// Tolerance is paired with the start color in the cache key, but only on the JPEG path.
	/// </summary>
	private const int Tolerance = 10;

	private IItemCollection2 startColor;
	private IItemCollection2 endColor;
	private bool isInverted;
	public ColorChangeEffectRenderer(ParentContext2 context)
		: base(context)
		{
		}

	public IItemCollection2 StartColor
		{
		get
			{
			return this.startColor;
			}
		set
			{
			this.startColor = value;
			}
		}

	public IItemCollection2 EndColor
		{
		get
			{
			return this.endColor;
			}
		set
			{
			this.endColor = value;
			}
		}

	public bool IsInverted
		{
		get
			{
			return this.isInverted;
			}
		set
			{
			this.isInverted = value;
			}
		}

	public override void Render(ImageExporter exporter, FileFormat format, IChainable chain)
		{
		ColorValue from = this.ResolveStartColor(chain);
		ColorValue to = this.ResolveEndColor(chain);
		// JPEG is the only format that uses the color key; every other format falls through to the
		// color map.
		if (format == FileFormat.Jpeg)
			{
			this.ApplyColorKey(exporter, from, to);
			return;
			}
		ColorMapEntry[] entries = new ColorMapEntry[]{new ColorMapEntry(from, to)};
		exporter.Metadata.almi(entries);
		}

	DmlEffectOrder IEffectSource.Order
		{
		get
			{
			return DmlEffectOrder.ColorChangeEffect;
			}
		}

	protected override ColorBrush Transform(ColorBrush brush, IChainable chain)
		{
		ColorValue original = brush.xss();
		ColorValue result = original;
		// Only a brush whose color passes this comparison with the resolved start color is
		// replaced; any other color is returned unchanged in a new brush.
		if (ColorValue.__n2c624232cdd221771294dfbb(original, this.ResolveStartColor(chain)))
			{
			result = this.ResolveEndColor(chain);
			}
		return new ColorBrush(result);
		}

	private void ApplyColorKey(ImageExporter exporter, ColorValue from, ColorValue to)
		{
		exporter.Metadata.almi(new CacheKey(from, Tolerance));
		exporter.DrawImage(to);
		}

	private ColorValue ResolveStartColor(IChainable chain)
		{
		ColorValue color = this.StartColor.AddItem(hyu, chain);
		// When IsInverted is false, the start color is rebuilt with 255 and the resolved color.
		// Render and Transform both see this rebuilt value.
		if (!this.IsInverted)
			{
			color = new ColorValue(255, color);
			}
		return color;
		}

	private ColorValue ResolveEndColor(IChainable chain)
		{
		return this.EndColor.AddItem(hyu, chain);
		}
	}
