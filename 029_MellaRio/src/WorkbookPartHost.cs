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

/// <summary>
/// Creates font, fill and border parts for one SheetContext on demand, passing itself to each part
/// as its owner. The public getters build a part on first access. ExistingFillPart and
/// ExistingFontPart return null for a part that has not been built. CopyFrom builds a part here
/// only when the source already has it.
/// </summary>
internal class WorkbookPartHost
{
	private ShapeColorFormat fontPart;
	private ElementRecord fillPart;
	private SheetContext context;
	private ChartItem borderPart;
	internal WorkbookPartHost(SheetContext context)
	{
		this.context = context;
	}
	public ElementRecord FillPart
	{
		get
		{
			if (this.fillPart == null)
			{
				this.fillPart = new ElementRecord(this.context, this);
			}
			return this.fillPart;
		}
	}
	/// <summary>
	/// Lets callers test for a fill part without creating one.
	/// </summary>
	internal ElementRecord ExistingFillPart()
	{
		return this.fillPart;
	}
	internal ShapeColorFormat ExistingFontPart()
	{
		return this.fontPart;
	}
	public ShapeColorFormat FontPart
	{
		get
		{
			if (this.fontPart == null)
			{
				this.fontPart = new ShapeColorFormat(this.context, this);
			}
			return this.fontPart;
		}
	}
	internal void CopyFrom(WorkbookPartHost source)
	{
		if (source.fontPart != null)
		{
			this.FontPart.CopyFrom(source.fontPart);
		}
		if (source.fillPart != null)
		{
			// Fill contents are copied through aoko on the lazily created target.
			this.FillPart.aoko(source.fillPart);
		}
		if (source.borderPart != null)
		{
			// Always builds a fresh border part, replacing any existing one, before copying the
			// source border into it.
			this.borderPart = new ChartItem(this.context, this, ChartElementType.Border);
			this.borderPart.CopyFrom(source.borderPart);
		}
	}
	internal ChartItem BorderPart
	{
		get
		{
			if (this.borderPart == null)
			{
				this.borderPart = new ChartItem(this.context, this, ChartElementType.Border);
			}
			return this.borderPart;
		}
	}
}
