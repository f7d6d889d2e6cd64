/*
 * Scales a GDI+ font's design-unit metrics to its point size and returns them in points or pixels,
 * according to the PageUnit of the Graphics it holds. Initialize, or a constructor taking a font,
 * must run first: it stores the font and, through SetGraphics, the caller's Graphics or a lazily
 * created 1×1 bitmap Graphics, plus a UnitConverter bound to it. RoundMetrics switches
 * ComputeLineSpacing to the ComputeLeading formula.
 */
using System;
using System.Drawing;
using Spire.Layouting;

internal class TextMetrics : IDisposable
{
	// Fields
	private Graphics ownGraphics;
	private Graphics graphics;
	private Font font;
	private UnitConverter converter;
	private bool roundMetrics;
	private bool cacheMetrics;

	// Properties
	internal bool RoundMetrics
	{
		get
		{
			return this.roundMetrics;
		}
		set
		{
			this.roundMetrics = value;
		}
	}

	internal bool CacheMetrics
	{
		get
		{
			return this.cacheMetrics;
		}
		set
		{
			this.cacheMetrics = value;
		}
	}

	public double AscentPoints
	{
		get
		{
			return this.ComputeAscent();
		}
	}

	public double DescentPoints
	{
		get
		{
			return this.ComputeDescent();
		}
	}

	public double LineSpacingPoints
	{
		get
		{
			return this.ComputeLineSpacing();
		}
	}

	public double EmSizePoints
	{
		get
		{
			int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
			// Multiplying and dividing by the same em height leaves SizeInPoints, so a 12 pt font
			// gives 12 in Point units.
			double emSizePoints = (double)(this.font.SizeInPoints * emHeight) / emHeight;
			GraphicsUnit pageUnit = this.graphics.PageUnit;
			switch (pageUnit)
			{
				case GraphicsUnit.Pixel:
					return this.converter.ToPixels(emSizePoints, PrintUnits.Point);
				case GraphicsUnit.Point:
					return emSizePoints;
			}
			// Like every metric here, only Pixel and Point page units are handled, and any other
			// unit throws.
			throw new NotImplementedException();
		}
	}

	// Methods
	protected Graphics GetOrCreateGraphics()
	{
		if (this.ownGraphics == null)
		{
			// The 1×1 bitmap only supplies a Graphics to measure against; it is created once and
			// reused until Dispose.
			this.ownGraphics = Graphics.FromImage(new Bitmap(1, 1));
		}
		return this.ownGraphics;
	}

	public TextMetrics()
	{
	}

	public TextMetrics(Font font)
	{
		this.Initialize(null, font);
	}

	public TextMetrics(Font font, Graphics graphics)
	{
		this.Initialize(graphics, font);
	}

	public void Dispose()
	{
		// Also disposes the Graphics held in graphics, including one passed in by the caller, and
		// the converter; the font reference is only cleared, not disposed.
		if (this.ownGraphics != null)
		{
			this.ownGraphics.Dispose();
			this.ownGraphics = null;
		}
		if (this.font != null)
		{
			this.font = null;
		}
		if (this.graphics != null)
		{
			this.graphics.Dispose();
			this.graphics = null;
		}
		if (this.converter != null)
		{
			this.converter.Dispose();
			this.converter = null;
		}
	}

	public void Initialize(Graphics graphics, Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(nameof(font));
		}
		this.font = font;
		this.SetGraphics(graphics);
	}

	public void SetGraphics(Graphics graphics)
	{
		// Each call replaces the converter, so pixel conversion follows the current Graphics.
		this.graphics = (graphics == null) ? this.GetOrCreateGraphics() : graphics;
		this.converter = new UnitConverter(this.graphics);
	}

	public double ComputeAscent()
	{
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		int cellAscent = this.font.FontFamily.GetCellAscent(this.font.Style);
		// Design units scale by SizeInPoints / emHeight: 12 pt with cell ascent 1854 over em 2048
		// gives 12 × 1854 / 2048 ≈ 10.86 pt.
		double ascentPoints = (double)(this.font.SizeInPoints * cellAscent) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(ascentPoints, PrintUnits.Point);
			case GraphicsUnit.Point:
				return ascentPoints;
		}
		throw new NotImplementedException();
	}

	public double ComputeAdjustedAscent()
	{
		int cellAscent = this.font.FontFamily.GetCellAscent(this.font.Style);
		int cellDescent = this.font.FontFamily.GetCellDescent(this.font.Style);
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		// The amount by which ascent plus descent exceeds the em is split, and integer division
		// gives any odd unit to the descent: ascent 1854, descent 434 and em 2048 give an excess
		// of 240, split 120 and 120, so ascent becomes 1974.
		int excessHeight = cellAscent + cellDescent - emHeight;
		int excessAbove = excessHeight / 2;
		int excessBelow = excessHeight - excessAbove;
		cellAscent += excessAbove;
		cellDescent += excessBelow;
		double ascentPoints = (double)(this.font.SizeInPoints * cellAscent) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(ascentPoints, PrintUnits.Point);
			case GraphicsUnit.Point:
				return ascentPoints;
		}
		throw new NotImplementedException();
	}

	public double ComputeDescent()
	{
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		int cellDescent = this.font.FontFamily.GetCellDescent(this.font.Style);
		double descentPoints = (double)(this.font.SizeInPoints * cellDescent) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(descentPoints, PrintUnits.Point);
			case GraphicsUnit.Point:
				return descentPoints;
		}
		throw new NotImplementedException();
	}

	public double ComputeAdjustedDescent()
	{
		int cellAscent = this.font.FontFamily.GetCellAscent(this.font.Style);
		int cellDescent = this.font.FontFamily.GetCellDescent(this.font.Style);
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		// Same split as ComputeAdjustedAscent, so an odd excess of 241 adds 120 to the ascent and
		// 121 to the descent.
		int excessHeight = cellAscent + cellDescent - emHeight;
		int excessAbove = excessHeight / 2;
		int excessBelow = excessHeight - excessAbove;
		cellAscent += excessAbove;
		cellDescent += excessBelow;
		double descentPoints = (double)(this.font.SizeInPoints * cellDescent) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(descentPoints, PrintUnits.Point);
			case GraphicsUnit.Point:
				return descentPoints;
		}
		throw new NotImplementedException();
	}

	public double ComputeLineSpacing()
	{
		// With RoundMetrics set, the family's own line spacing is not used at all.
		if (this.RoundMetrics)
		{
			return this.ComputeLeading();
		}
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		int lineSpacing = this.font.FontFamily.GetLineSpacing(this.font.Style);
		double lineSpacingPoints = (double)(this.font.SizeInPoints * lineSpacing) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(lineSpacingPoints, PrintUnits.Point);
			case GraphicsUnit.Point:
				return lineSpacingPoints;
		}
		throw new NotImplementedException();
	}

	public double ComputeLeading()
	{
		int cellAscent = this.font.FontFamily.GetCellAscent(this.font.Style);
		int cellDescent = this.font.FontFamily.GetCellDescent(this.font.Style);
		int emHeight = this.font.FontFamily.GetEmHeight(this.font.Style);
		int lineSpacing = this.font.FontFamily.GetLineSpacing(this.font.Style);
		int num3 = cellAscent + cellDescent - emHeight;
		int num4 = num3 / 2;
		int num5 = num3 - num4;
		// The extra gap is 30% of ascent plus descent, truncated, minus the excess, and floored at
		// zero: with 1854, 434 and em 2048 it is 686 − 240 = 446, so line spacing is 1974 + 554 +
		// 446 = 2974 units, about 17.43 pt at 12 pt.
		int num2 = (int)(0.3 * (cellAscent + cellDescent));
		num2 -= num3;
		num3 = (num2 > 0) ? num2 : 0;
		cellAscent += num4;
		cellDescent += num5;
		lineSpacing = cellAscent + cellDescent + num3;
		double num6 = (double)(this.font.SizeInPoints * lineSpacing) / emHeight;
		GraphicsUnit pageUnit = this.graphics.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.Pixel:
				return this.converter.ToPixels(num6, PrintUnits.Point);
			case GraphicsUnit.Point:
				return num6;
		}
		throw new NotImplementedException();
	}
}
