/*
 * Holds the text styling for one element of a page preview: font, foreground color, line format,
 * display flags, bounds, size, spacing, indent and a collection of shadow styles. The font is
 * built lazily from the sheet's font on first access, and the metric methods turn the font height
 * measured by the sheet's canvas context into pixel sizes. Dispose releases the font and each
 * shadow style.
 */
using System;

internal partial class CellStyle11 : ControlBase
{
	private PagePreview sheet;

	private System.Drawing.Font font;

	private bool useDefaultColor;

	private System.Drawing.Color foreColor;

	private LineFormat lineFormat;

	private bool shown;

	private bool italic;

	private bool wrapped;

	private bool underlined;

	internal System.Drawing.Rectangle Bounds;

	private ItemCollection2 shadows;

	private int spacing;

	private int indent;

	private bool disposed;

	private System.Drawing.Size size = System.Drawing.Size.Empty;

	internal CellStyle11(PagePreview preview)
	{
		sheet = preview;
		useDefaultColor = true;
		// The color stored here is ignored while useDefaultColor stays true; ForeColor only
		// returns it after Set(Color) is called.
		foreColor = preview.StyleSetHost().qcd().akix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		lineFormat = new LineFormat(preview, BrushStyle.Solid);
		shown = true;
		italic = true;
		wrapped = true;
		underlined = true;
		Bounds = System.Drawing.Rectangle.Empty;
		shadows = new ItemCollection2(preview);
	}

	internal PagePreview GetSheet()
	{
		return sheet;
	}

	public System.Drawing.Font Font()
	{
		if (font == null)
		{
			// On first access the font is cloned from the sheet's font, and the sheet's color is
			// applied through Set(Color), which also clears useDefaultColor.
			font = RenderHelpers.CloneFont(sheet.FontValue());
			Set(GetSheet().ColorValue());
		}
		return font;
	}

	public void Set(System.Drawing.Font value)
	{
		font = value;
	}

	public System.Drawing.Color ForeColor()
	{
		// After Set(Color) the stored color wins; until then the color is looked up again from the
		// sheet's style set on every call.
		if (!useDefaultColor)
		{
			return foreColor;
		}
		if (GetSheet().ActivePage() <= 40)
		{
			return GetSheet().StyleSetHost().qcd().akix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		return GetSheet().StyleSetHost().qcd().akix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
	}

	public void Set(System.Drawing.Color value)
	{
		useDefaultColor = false;
		foreColor = value;
	}

	internal LineFormat GetBorders()
	{
		return lineFormat;
	}

	public BorderWriter Alignment()
	{
		return lineFormat;
	}

	public bool IsShown()
	{
		return shown;
	}

	public void Shown(bool value)
	{
		shown = value;
	}

	public bool IsItalic()
	{
		return italic;
	}

	public void Locked(bool value)
	{
		italic = value;
	}

	public bool IsWrapped()
	{
		return wrapped;
	}

	public void Wrapped(bool value)
	{
		wrapped = value;
	}

	internal int GetTextHeight()
	{
		if (Font() == null)
		{
			return 0;
		}
		// A quarter of the measured font height with a floor of 4; for example a height of 12
		// gives 3, so 4 is returned.
		int result = RenderHelpers.RoundToInt(GetScaledWidth() * 0.25f);
		if (result >= 4)
		{
			return result;
		}
		return 4;
	}

	internal int GetTextWidth()
	{
		if (Font() == null)
		{
			return 0;
		}
		// A fifth of the font height with a floor of 4; a height of 30 gives 6.
		int result = RenderHelpers.RoundToInt(GetScaledWidth() * 0.2f);
		if (result >= 4)
		{
			return result;
		}
		return 4;
	}

	internal int GetMinHeight()
	{
		if (Font() == null)
		{
			return 0;
		}
		// Same ratio as GetTextWidth but with no floor, so small fonts can give 0 or 1.
		return RenderHelpers.RoundToInt(GetScaledWidth() * 0.2f);
	}

	internal int GetCellPadding()
	{
		SegmentCollection segments = sheet.PageListHost();
		// Without an enabled segment the toolbar's label width serves as padding; otherwise its
		// full width does.
		if (!segments.HasEnabledSegment)
		{
			return sheet.ToolbarHost().GetLabelWidth();
		}
		return sheet.ToolbarHost().GetWidth;
	}

	internal int GetIconSize()
	{
		// Fonts of 6 points or less use the larger ratio, and the result has a floor of 3; a
		// height of 10 at 8 points gives 4.65, rounded to 5.
		float factor = ((Font().Size <= 6f) ? 0.6f : 0.465f);
		if (Font() == null)
		{
			return 0;
		}
		int result = RenderHelpers.RoundToInt(GetScaledWidth() * factor);
		if (result >= 3)
		{
			return result;
		}
		return 3;
	}

	public bool IsUnderlined()
	{
		return underlined;
	}

	public void Underlined(bool value)
	{
		underlined = value;
	}

	internal ItemCollection2 GetShadow()
	{
		return shadows;
	}

	internal float GetScaledWidth()
	{
		// The font height is rounded up to a whole number before any ratio is applied, so every
		// metric scales from an integer height.
		return RenderHelpers.CeilingToInt(GetSheet().Canvas.Context().GetFontHeight(Font()));
	}

	internal System.Drawing.Size Size()
	{
		return size;
	}

	internal void Set(System.Drawing.Size value)
	{
		size = value;
	}

	internal int Spacing()
	{
		return spacing;
	}

	internal void Set(int value)
	{
		spacing = value;
	}

	internal int Indent()
	{
		return indent;
	}

	internal void SetIndent(int value)
	{
		indent = value;
	}

	~CellStyle11()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// The flag makes repeated Dispose calls and a later finalizer run do nothing.
		if (disposed)
		{
			return;
		}
		// The font and the shadow styles are released only on an explicit Dispose, not from the
		// finalizer.
		if (disposing)
		{
			if (font != null)
			{
				font.Dispose();
			}
			if (shadows != null)
			{
				foreach (CellTextStyle style in shadows)
				{
					style.Dispose();
				}
			}
		}
		disposed = true;
	}
}
