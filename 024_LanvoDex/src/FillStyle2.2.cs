/*
 * Builds series line pens and point-label brushes from a chart theme, picking theme colors and
 * styles by series index and cycling through each array with a modulo. SetChartTheme must be
 * called before any build call, because every builder reads the theme's parts without checking the
 * theme itself for null. The color context, reference context and bounds calculator are created
 * lazily on first use and then shared by all builders. Each build call therefore overwrites values
 * that the previous call left in the shared color context.
 */
using System;

#pragma warning disable //*.cs

internal abstract class FillStyle2 : ElementParent
{
	private readonly ChartContext3 context;

	private BoundsCalculator2 boundsCalculator;

	private ColorContext colorContext;

	private ReferenceContext referenceContext;

	private ChartSeriesLayout chartTheme;

	internal FillStyle2(ChartContext3 context)
	{
		this.context = context;
	}

	internal ColorContext GetSeries()
	{
		// The context is created only once, and its reference context is built from the theme
		// current at that first call, so a later SetChartTheme does not rebuild it.
		if (colorContext == null)
		{
			colorContext = new ColorContext(this, context.ahmf(), GetReferenceContext());
			colorContext.alat(1d);
			colorContext.alaq(1d);
		}
		return colorContext;
	}

	private ReferenceContext GetReferenceContext()
	{
		if (referenceContext == null)
		{
			referenceContext = CreateReferenceContext();
		}
		return referenceContext;
	}

	internal ChartSeriesLayout GetChartTheme()
	{
		return chartTheme;
	}

	internal void SetChartTheme(ChartSeriesLayout theme)
	{
		chartTheme = theme;
	}

	private BoundsCalculator2 GetBoundsCalculator()
	{
		if (boundsCalculator == null)
		{
			boundsCalculator = new BoundsCalculator2();
		}
		return boundsCalculator;
	}

	ChartBlock ElementParent.__n5feceb66ffc86f38d952786c()
	{
		return null;
	}

	internal void ApplyColorToStyle(IEvaluator style, int index)
	{
		if (!(style is LineStyle2))
		{
			return;
		}
		LineStyle2 line = (LineStyle2)style;
		LineStyle2 reference = BuildLineStyle(index);
		// Paint is copied only when the style has none, while the width is replaced whenever
		// AngleMath.ajrg accepts the current width.
		if (line.Paint() == null && reference != null)
		{
			line.wqz(reference.Paint());
		}
		if (reference != null && AngleMath.ajrg(line.Width()))
		{
			line.wqz(reference.Width());
		}
	}

	internal Pen2 BuildSeriesFill(int index)
	{
		if (GetChartTheme().ahnt() == null)
		{
			return null;
		}
		LineStyle2 line = BuildLineStyle(index);
		if (line == null)
		{
			return null;
		}
		// The shared color context takes this index's primary style before the line resolves
		// against it.
		GetSeries().alat(GetPrimaryStyle(index));
		return line.__n5feceb66ffc86f38d952786c(GetSeries());
	}

	private LineStyle2 BuildLineStyle(int index)
	{
		if (GetChartTheme().ahnt() == null)
		{
			return null;
		}
		LineStyle2 line = context.ahmf().__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971(GetChartTheme().ahnt().afab());
		// The theme width overrides the created line's width only when it is positive; a zero or
		// negative value keeps the created width.
		if (GetChartTheme().ahnt().afaf() > 0d)
		{
			line.wqz(GetChartTheme().ahnt().afaf());
		}
		line.VisitPage(GetPrimaryColor(index));
		return line;
	}

	internal Brush2 BuildPointLabel(int index, ChartElement element)
	{
		if (GetChartTheme().ahnu() == null)
		{
			return null;
		}
		ChartBlock label = context.ahmf().__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(GetChartTheme().ahnu().afab());
		label.__n1a6562590ef19d1045d06c40(GetSecondaryColor(index));
		// The element's bounds and then the secondary style are pushed into the shared color
		// context before the label brush is built from it.
		GetSeries().alat(GetBoundsCalculator().__nf5ca38f748a1d6eaf726b8a4(element));
		GetSeries().alat(GetSecondaryStyle(index));
		return label.__ne629fa6598d732768f7c726b(GetSeries());
	}

	internal virtual ActionNode GetPrimaryColor(int index)
	{
		if (GetChartTheme().ahnt().afac() == null)
		{
			return null;
		}
		// The index cycles through the theme colors: with three colors, index 4 picks entry 1, and
		// an empty array makes the modulo throw.
		int idx = index % GetChartTheme().ahnt().afac().Length;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = GetChartTheme().ahnt().afac()[idx];
		return context.ahmf().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(color);
	}

	internal virtual INodeCollection GetPrimaryStyle(int index)
	{
		if (GetChartTheme().ahnt().afad() == null)
		{
			return null;
		}
		int idx = index % GetChartTheme().ahnt().afad().Length;
		return GetChartTheme().ahnt().afad()[idx];
	}

	internal virtual ActionNode GetSecondaryColor(int index)
	{
		// There is no null check here, so ahnu() and its afac() array must be set;
		// BuildPointLabel checks only ahnu().
		int idx = index % GetChartTheme().ahnu().afac().Length;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = GetChartTheme().ahnu().afac()[idx];
		return context.ahmf().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(color);
	}

	internal virtual INodeCollection GetSecondaryStyle(int index)
	{
		// Only the style array is checked for null here, so ahnu() itself must be non-null.
		if (GetChartTheme().ahnu().afad() == null)
		{
			return null;
		}
		int idx = index % GetChartTheme().ahnu().afad().Length;
		return GetChartTheme().ahnu().afad()[idx];
	}

	internal INodeCollection ComposeStyleAt(int index, INodeCollection[] styles)
	{
		// When at least context.ahml() styles exist, they are simply cycled; otherwise an angle
		// between -70 and 70 derives a varied style.
		bool tooFew = styles == null || styles.Length < context.ahml();
		if (!tooFew)
		{
			return styles[index % styles.Length];
		}
		INodeCollection baseStyle = null;
		if (styles != null)
		{
			baseStyle = styles[index % styles.Length];
		}
		int cnt = context.ahml();
		if (styles != null && styles.Length < cnt)
		{
			cnt = (cnt + 1) / styles.Length;
			index /= styles.Length;
		}
		// Example: with two styles, ahml() of 5 and index 3, the base is styles[1], cnt becomes 3
		// and index becomes 1, so ang = -70 + 140 * 2 / 5 = -14, which yields
		// ColorFactory.mam(86).
		double ang = -70d + 140d * ((double)(index + 1) / (double)(cnt + 2));
		INodeCollection rtn = null;
		if (ang > 0d)
		{
			rtn = ColorFactory.mal(Math.Abs(100d - ang));
		}
		if (ang < 0d)
		{
			rtn = ColorFactory.mam(Math.Abs(100d + ang));
		}
		// An angle of exactly 0, as with cnt 2 and index 1, leaves rtn null, so null is returned
		// even when a base style exists.
		if (baseStyle == null || rtn == null)
		{
			return rtn;
		}
		// The composite receives the base style first and then the angle-derived style.
		CompositeStyle chg = new CompositeStyle();
		chg.__n5feceb66ffc86f38d952786c(baseStyle);
		chg.__n5feceb66ffc86f38d952786c(rtn);
		return chg;
	}

	private ReferenceContext CreateReferenceContext()
	{
		ReferenceContext theKit = new ReferenceContext();
		// Each theme part that is present adds its own fill type built from its afab() value, and
		// absent parts add nothing.
		if (GetChartTheme().ahnt() != null)
		{
			theKit.atdj(new SolidFill());
			theKit.atdj().aned(GetChartTheme().ahnt().afab());
		}
		if (GetChartTheme().ahnu() != null)
		{
			theKit.atdj(new PatternFill());
			theKit.atdk().ahiy(GetChartTheme().ahnu().afab());
		}
		if (GetChartTheme().ahnv() != null)
		{
			theKit.atdj(new GradientFill());
			theKit.atdi().adpn(GetChartTheme().ahnv().afab());
		}
		return theKit;
	}
}
