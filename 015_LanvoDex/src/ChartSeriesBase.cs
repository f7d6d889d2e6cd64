/*
 * Produces pens, brushes and formatting for chart series from the StyleEntry given by SetOptions.
 * Its three parts are adoz (line style), adpa (series fill) and adpb. The shared ChartSeries2, its
 * ServiceLocator and the bounds calculator are each created lazily on first use and then cached.
 * SetOptions must run before the first Series() call, because building the locator reads
 * Options(). Options changed later do not rebuild the cached locator.
 */
using System;

internal abstract class ChartSeriesBase : IProvider
{
	private readonly ChartRenderContext context;

	private BoundsCalculator2 boundsCalculator;

	private ChartSeries2 series;

	private ServiceLocator locator;

	private StyleEntry options;

	internal ChartSeriesBase(ChartRenderContext A_0)
	{
		context = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartSeries2 Series()
	{
		if (series == null)
		{
			// The new series is built with a locator that is derived from the current Options().
			// Both agta and agtd start at 1.0.
			series = new ChartSeries2(this, context.DataSet(), Locator());
			series.agta(1.0);
			series.agtd(1.0);
		}
		return series;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private ServiceLocator Locator()
	{
		if (locator == null)
		{
			locator = this.CreateLocator();
		}
		return locator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal StyleEntry Options()
	{
		return options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptions(StyleEntry A_0)
	{
		options = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private BoundsCalculator2 BoundsCalculator()
	{
		if (boundsCalculator == null)
		{
			boundsCalculator = new BoundsCalculator2();
		}
		return boundsCalculator;
	}

	/// <summary>
	/// This provider exposes no node of its own here.
	/// </summary>
	ChartNode IProvider.__n5feceb66ffc86f38d952786c()
	{
		return null;
	}

	internal void ApplyFormat(ChartElement A_0, int A_1)
	{
		ValueReference obj = A_0 as ValueReference;
		// Only ValueReference elements are formatted; any other element is left unchanged.
		if (obj == null)
		{
			return;
		}
		ValueReference reference = GetLineReference(A_1);
		// The reference's tya value is copied in only when the element has none of its own.
		if (obj.tya() == null && reference != null)
		{
			obj.tyb(reference.tya());
		}
		if (reference != null && MathHelper.afsa(obj.tyc()))
		{
			obj.tyb(reference.tyc());
		}
	}

	internal Pen2 CreatePen(int A_0)
	{
		if (Options().adoz() == null)
		{
			return null;
		}
		ValueReference obj = GetLineReference(A_0);
		if (obj == null)
		{
			return null;
		}
		// The cached series is shared, so the pattern for this index is set on it just before the
		// reference turns it into a pen.
		Series().agta(this.GetPattern(A_0));
		return obj.__n5feceb66ffc86f38d952786c(Series());
	}

	private ValueReference GetLineReference(int A_0)
	{
		if (Options().adoz() == null)
		{
			return null;
		}
		ValueReference result = context.DataSet().__nef2d127de37b942baad06145().__nd4735e3a265e16eee03f5971(Options().adoz().abkc());
		// The data set's reference is overridden with abkg only when abkg is positive, so zero or
		// negative keeps the looked-up value.
		if (Options().adoz().abkg() > 0.0)
		{
			result.tyb(Options().adoz().abkg());
		}
		// GetFillColor may return null when the style has no color array.
		result.__nef2d127de37b942baad06145(GetFillColor(A_0));
		return result;
	}

	internal Brush2 BuildSeries(int A_0, IDrawable A_1)
	{
		if (Options().adpa() == null)
		{
			return null;
		}
		ChartNode obj = context.DataSet().__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(Options().adpa().abkc());
		obj.__nef2d127de37b942baad06145(GetSeriesColor(A_0));
		// Bounds from the drawable are set on the shared series first, then the pattern for this
		// index, and only then is the brush produced.
		Series().agta(BoundsCalculator().__n785f3ec7eb32f30b90cd0fcf(A_1));
		Series().agta(GetSeriesPattern(A_0));
		return obj.__ne629fa6598d732768f7c726b(Series());
	}

	internal virtual IItemCollection2 GetFillColor(int A_0)
	{
		// Called only after GetLineReference has checked that adoz is not null. The index cycles
		// through the colors, so with 5 colors index 7 picks entry 2.
		if (Options().adoz().abkd() == null)
		{
			return null;
		}
		int num = A_0 % Options().adoz().abkd().Length;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor obj = Options().adoz().abkd()[num];
		return context.DataSet().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(obj);
	}

	internal virtual IChainable GetPattern(int A_0)
	{
		if (Options().adoz().abke() == null)
		{
			return null;
		}
		// The pattern cycles through the array the same way as the colors.
		int num = A_0 % Options().adoz().abke().Length;
		return Options().adoz().abke()[num];
	}

	/// <summary>
	/// Like the line variant this returns null when there is no color array.
	/// </summary>
	internal virtual IItemCollection2 GetSeriesColor(int A_0)
	{
		if (Options().adpa().abkd() == null)
		{
			return null;
		}
		int num = A_0 % Options().adpa().abkd().Length;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor obj = Options().adpa().abkd()[num];
		return context.DataSet().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(obj);
	}

	internal virtual IChainable GetSeriesPattern(int A_0)
	{
		if (Options().adpa().abke() == null)
		{
			return null;
		}
		// With a 4-entry array, index 9 gives 9 % 4 = 1.
		int num = A_0 % Options().adpa().abke().Length;
		return Options().adpa().abke()[num];
	}

	internal static IChainable PickPaletteColor(int A_0, IChainable[] A_1)
	{
		// With no palette, the index maps to a tint of -70 + 140 * (index + 1) / 6. Index 0 gives
		// about -46.67, a shade of 53.33. Index 2 gives exactly 0 and returns null. Index 5 gives
		// 70, a brightness of 30.
		if (A_1 == null)
		{
			double tint = -70.0 + 140.0 * ((A_0 + 1) / 6.0);
			if (tint < 0.0)
			{
				return ThemeTints.CreateShade(Math.Abs(100.00 + tint));
			}
			if (tint > 0.0)
			{
				return ThemeTints.CreateBrightness(Math.Abs(100.00 - tint));
			}
			return null;
		}
		int num = A_0 % A_1.Length;
		return A_1[num];
	}

	private ServiceLocator CreateLocator()
	{
		ServiceLocator obj = new ServiceLocator();
		// Each style part configures one locator service, and parts that are null leave that
		// service unset.
		if (Options().adoz() != null)
		{
			obj.Converter = new NumberedItem();
			obj.Converter.Level = Options().adoz()
				.abkc();
		}
		if (Options().adpa() != null)
		{
			obj.Layout = new ColorScheme();
			obj.Layout.adlk(Options().adpa()
				.abkc());
		}
		if (Options().adpb() != null)
		{
			obj.Renderer = new LevelledItem();
			obj.Renderer.Depth(Options()
				.adpb()
				.abkc());
		}
		return obj;
	}
}
