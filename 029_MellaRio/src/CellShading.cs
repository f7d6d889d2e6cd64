/*
 * Holds a fill pattern, foreground and background colours, and tint and shade amounts for an owner
 * object. Colours are resolved against the owner's workbook. Each colour setter stores the new
 * colour and then calls ClearColor on the owner when the owner is a ShapeColorFormat. Tint and
 * shade are kept as a level times 1000, and each is read either as a level or as a factor of (100
 * − level)/100. CopyFrom copies theme colours only within the same workbook and turns them into
 * RGB otherwise.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Converter.Security;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellShading
{
	private object owner;
	private Workbook2 workbook;
	/// <summary>
	/// 100000 means level 100, which gives factor (100−100)/100 = 0.
	/// </summary>
	private int tint = 100000;
	private int shade = 100000;
	private ColorPalette6 pattern;
	internal ColorValue2 ForegroundColor;
	internal ColorValue2 BackgroundColor;
	internal CellShading(object owner, Workbook2 workbook)
	{
		this.owner = owner;
		this.workbook = workbook;
		this.ForegroundColor = new ColorValue2(true);
		this.BackgroundColor = new ColorValue2(true);
	}
	public ColorPalette6 Pattern
	{
		get
		{
			return this.pattern;
		}
		set
		{
			this.pattern = value;
		}
	}
	public Color ForegroundRgb
	{
		get
		{
			// Each read resolves the stored colour against the workbook, so the result follows
			// that workbook's state at read time.
			return this.ForegroundColor.ResolveColor(this.workbook);
		}
		set
		{
			this.ForegroundColor.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
			if (this.owner is ShapeColorFormat)
			{
				((ShapeColorFormat)this.owner).ClearColor();
			}
		}
	}
	public CellsColor ForegroundCell
	{
		get
		{
			return new CellsColor(this.workbook, this.ForegroundColor);
		}
		set
		{
			// Replaces the stored foreground value with the one carried in value.bagm instead of
			// going through SetColor.
			this.ForegroundColor = value.bagm;
			if (this.owner is ShapeColorFormat)
			{
				((ShapeColorFormat)this.owner).ClearColor();
			}
		}
	}
	public Color BackgroundRgb
	{
		get
		{
			return this.BackgroundColor.ResolveColor(this.workbook);
		}
		set
		{
			this.BackgroundColor.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
			if (this.owner is ShapeColorFormat)
			{
				((ShapeColorFormat)this.owner).ClearColor();
			}
		}
	}
	public CellsColor BackgroundCell
	{
		get
		{
			return new CellsColor(this.workbook, this.BackgroundColor);
		}
		set
		{
			this.BackgroundColor = value.bagm;
			if (this.owner is ShapeColorFormat)
			{
				((ShapeColorFormat)this.owner).ClearColor();
			}
		}
	}
	internal int TintLevel
	{
		get
		{
			// Integer division truncates, so a stored 55500 reads back as level 55.
			return this.tint / 1000;
		}
		set
		{
			this.tint = value * 1000;
		}
	}
	internal double TintFactor
	{
		get
		{
			// Example: level 30 gives (100−30)/100.0 = 0.70.
			return Math.Round((100 - this.TintLevel) / 100.0, 2);
		}
		set
		{
			// Accepts 0.0 through 1.0 inclusive; a value outside that range throws
			// CriteriaException with ArgumentOutOfRange.
			if (value > 1.0)
			{
				throw new CriteriaException(StatusCode.ArgumentOutOfRange, RecordTableEnumerator.b("", 15));
			}
			if (value < 0.0)
			{
				throw new CriteriaException(StatusCode.ArgumentOutOfRange, RecordTableEnumerator.b("", 15));
			}
			// The int cast truncates: 0.255 becomes 25, so the level is 75 and the factor reads
			// back as 0.25.
			int level = 100 - (int)(value * 100.0);
			this.TintLevel = level;
		}
	}
	internal int ShadeLevel
	{
		get
		{
			return this.shade / 1000;
		}
		set
		{
			this.shade = value * 1000;
		}
	}
	internal double ShadeFactor
	{
		get
		{
			// Same mapping as TintFactor; the default shade of 100000 reads as level 100 and
			// factor 0.
			return Math.Round((100 - this.ShadeLevel) / 100.0, 2);
		}
		set
		{
			if (value > 1.0)
			{
				throw new CriteriaException(StatusCode.ArgumentOutOfRange, RecordTableEnumerator.b("", 19));
			}
			if (value < 0.0)
			{
				throw new CriteriaException(StatusCode.ArgumentOutOfRange, RecordTableEnumerator.b("", 19));
			}
			int level = 100 - (int)(value * 100.0);
			this.ShadeLevel = level;
		}
	}
	internal void CopyFrom(CellShading source)
	{
		this.tint = source.tint;
		this.shade = source.shade;
		this.pattern = source.pattern;
		// A theme colour is copied as-is only within the same workbook; across workbooks it is
		// resolved to ARGB through the source workbook, so it keeps the colour the source showed.
		if (source.ForegroundColor.Kind() != FormulaErrorKind.Theme || source.workbook == this.workbook)
		{
			this.ForegroundColor.CopyFrom(source.ForegroundColor);
		}
		else
		{
			this.ForegroundColor.SetColor(FormulaErrorKind.Rgb, source.ForegroundColor.ResolveArgb(source.workbook));
		}
		if (source.BackgroundColor.Kind() != FormulaErrorKind.Theme || source.workbook == this.workbook)
		{
			this.BackgroundColor.CopyFrom(source.BackgroundColor);
			return;
		}
		this.BackgroundColor.SetColor(FormulaErrorKind.Rgb, source.BackgroundColor.ResolveArgb(source.workbook));
	}
}
