using System;

internal class TextWidthMeasurer : AutoFitBase
{
	internal TextWidthMeasurer(Cell A_0) : base(false)
	{
		this.cell = A_0;
	}

	public virtual int GetAvailableCharCount(string A_0, char A_1)
	{
		if (this.cell.GetRecord2().IsUnderlined())
		{
			return 0;
		}
		return base.GetAvailableCharCount(A_0, A_1);
	}

	public override double AvailableWidth
	{
		get
		{
			if (this.availableWidth < 0.0)
			{
				CellRange6 range = this.cell.GetCellStyle();
				if (range != null)
				{
					int num = range.FirstRow;
					int num2 = num + range.Height();
					Allocator allocator = this.cell.Context();
					this.availableWidth = 0.0;
					while (num < num2)
					{
						this.availableWidth += allocator.GetColumnWidthChars(num);
						num++;
					}
				}
				else
				{
					this.availableWidth = this.cell.Context().GetColumnWidthChars(this.cell.Column());
				}
			}
			return this.availableWidth;
		}
	}

	protected override int GetAvailableCharCount(string A_0)
	{
		if (this.cell.GetRecord2().IsUnderlined())
		{
			return 11;
		}
		return base.GetAvailableCharCount(A_0);
	}

	protected override bool IsPrimary
	{
		get
		{
			if (this.PrimaryRange != null)
			{
				return this.PrimaryRange.IsSameKey(this.SecondaryRange);
			}
			int num = this.cell.ComputeIndex();
			if (num == 15 || num < 0 || num >= this.cell.Context().Context().Formats().Count)
			{
				return true;
			}
			CellFormat7 defaultFormat = this.cell.Context().Context().Workbook().Sheets().rhx();
			FontInfo2 defaultFont = defaultFormat.Rules();
			CellFormat7 format = this.cell.Context().Context().Formats().GetFormat(num);
			FontInfo2 font = format.ExistingRules();
			if (font == null)
			{
				format = format.SheetEntry();
				if (format == null || (object)format == (object)defaultFormat)
				{
					return true;
				}
				font = format.ExistingRules();
				if (font == null)
				{
					return true;
				}
			}
			if (font.ToFontStyle() != defaultFont.ToFontStyle() || !(font.FontName() == defaultFont.FontName()))
			{
				this.PrimaryRange = new FontCacheKey(defaultFont.FontName(), defaultFont.IntegerSize(), defaultFont.ToFontStyle(), true, null);
				this.MeasurePrimary();
				this.SecondaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), true, null);
				this.MeasureSecondary();
				return false;
			}
			if (font.IntegerSize() != defaultFont.IntegerSize())
			{
				this.PrimaryRange = new FontCacheKey(defaultFont.FontName(), defaultFont.IntegerSize(), defaultFont.ToFontStyle(), GraphicsUtilities.CreateTextFont(defaultFont.FontName(), defaultFont.ToFontStyle()));
				this.MeasurePrimary();
				this.SecondaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), this.PrimaryRange.Font);
				this.MeasureSecondary();
				return false;
			}
			return true;
		}
	}

	protected override void InitializePrimary()
	{
		FontInfo2 font = this.cell.Context().Context().Workbook().Sheets().rhx().Rules();
		if (this.SecondaryRange == null || this.SecondaryRange.Style != font.ToFontStyle() || !(this.SecondaryRange.FontName == font.FontName()))
		{
			this.PrimaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), true, null);
			this.MeasurePrimary();
			return;
		}
		if (this.SecondaryRange.Size == font.IntegerSize())
		{
			this.PrimaryRange = this.SecondaryRange;
			this.MeasurePrimary();
			return;
		}
		if (this.SecondaryRange.Font == null)
		{
			this.PrimaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), true, null);
			this.MeasurePrimary();
			return;
		}
		this.PrimaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), this.SecondaryRange.Font);
		this.MeasurePrimary();
	}

	protected override void InitializeSecondary()
	{
		int num = this.cell.ComputeIndex();
		if (num != 15 && num >= 0 && num < this.cell.Context().Context().Formats().Count)
		{
			CellFormat7 defaultFormat = this.cell.Context().Context().Workbook().Sheets().rhx();
			FontInfo2 defaultFont = defaultFormat.Rules();
			CellFormat7 format = this.cell.Context().Context().Formats().GetFormat(num);
			FontInfo2 font = format.ExistingRules();
			if (font == null)
			{
				format = format.SheetEntry();
				if (format != null && (object)format != (object)defaultFormat)
				{
					font = format.ExistingRules();
				}
			}
			if (font != null)
			{
				if (font.ToFontStyle() != defaultFont.ToFontStyle() || !(font.FontName() == defaultFont.FontName()))
				{
					if (this.PrimaryRange == null)
					{
						this.PrimaryRange = new FontCacheKey(defaultFont.FontName(), defaultFont.IntegerSize(), defaultFont.ToFontStyle(), true, null);
						this.MeasurePrimary();
					}
					this.SecondaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), true, null);
					this.MeasureSecondary();
					return;
				}
				if (font.IntegerSize() != defaultFont.IntegerSize())
				{
					this.PrimaryRange = new FontCacheKey(defaultFont.FontName(), defaultFont.IntegerSize(), defaultFont.ToFontStyle(), GraphicsUtilities.CreateTextFont(defaultFont.FontName(), defaultFont.ToFontStyle()));
					this.MeasurePrimary();
					this.SecondaryRange = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), this.PrimaryRange.Font);
					this.MeasureSecondary();
					return;
				}
			}
		}
		if (this.PrimaryRange == null)
		{
			this.InitializePrimary();
		}
		this.SecondaryRange = this.PrimaryRange;
		this.MeasureSecondary();
	}

	private Cell cell;

	private double availableWidth = -1.0;
}
