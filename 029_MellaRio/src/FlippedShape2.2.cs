using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape2 : ShapeBase
{
	internal FlippedShape2(Canvas context, float x, float y, ShapeStyle style) : base(context, x, y, style)
	{
		int flip = ShapeContext.Flip;
		if (flip == 1 || flip == 4)
		{
			Canvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, ShapeContext.GetFrame().Width, 0f));
		}
	}

	internal override void Draw()
	{
		int stringKey = 4;
		long adjustValue;
		if (ShapeContext.Adjustments == null || ShapeContext.Adjustments.Values.Count <= 0)
		{
			adjustValue = 8333L;
		}
		else
		{
			adjustValue = Convert.ToInt64(ShapeContext.Adjustments.Values[0]);
		}
		ColorStop[] adjustments = new ColorStop[]
		{
			new ColorStop(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), adjustValue)
		};
		CellFormat10[] guides = new CellFormat10[]
		{
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.Cosine, -27273042329602L, 2700000L, 0L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.Sine, -27273042329614L, 2700000L, 0L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), BorderStyle3.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		ColorBand[] connectionSites = new ColorBand[]
		{
			new ColorBand(-27273042329610L, -27273042329609L, -27273042329621L),
			new ColorBand(-27273042329608L, -27273042329607L, -27273042329622L),
			new ColorBand(-27273042329610L, -27273042329611L, -27273042329623L)
		};
		ColorScheme[] handles = new ColorScheme[]
		{
			new ColorScheme(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
		};
		ColorSeries[] paths = new ColorSeries[2];
		ColorCode[] fillCommands = new ColorCode[5];
		fillCommands[0] = ColorCode.MoveTo;
		fillCommands[1] = ColorCode.ArcTo;
		fillCommands[2] = ColorCode.LineTo;
		fillCommands[3] = ColorCode.ArcTo;
		paths[0] = new ColorSeries(fillCommands, new long[]
		{
			-27273042329610L,
			-27273042329611L,
			-27273042329602L,
			-27273042329614L,
			-27273042329621L,
			-27273042329621L,
			-27273042329608L,
			-27273042329614L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L
		}, 0L, 0L, FillMode2.Normal, false, false);
		ColorCode[] strokeCommands = new ColorCode[4];
		strokeCommands[0] = ColorCode.MoveTo;
		strokeCommands[1] = ColorCode.ArcTo;
		strokeCommands[2] = ColorCode.LineTo;
		strokeCommands[3] = ColorCode.ArcTo;
		paths[1] = new ColorSeries(strokeCommands, new long[]
		{
			-27273042329610L,
			-27273042329611L,
			-27273042329602L,
			-27273042329614L,
			-27273042329621L,
			-27273042329621L,
			-27273042329608L,
			-27273042329614L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L
		}, 0L, 0L, FillMode2.None, true, true);
		FormulaEngine2 engine = new FormulaEngine2(adjustments, guides, connectionSites, handles, paths, new ColorRange(-27273042329618L, -27273042329619L), new ColorRange(-27273042329610L, -27273042329620L));
		engine.Source(ColorFlag.None);
		RectangleF bounds = new RectangleF(OffsetX, OffsetY, ShapeContext.GetBounds().Width, ShapeContext.GetBounds().Height);
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
		GraphicsPath[] shapePaths = engine.BuildShapePaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		if (shapePaths.Length == 0)
		{
			return;
		}
		Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), shapePaths[1]);
		if (!ShapeContext.GetFill().IsEmpty())
		{
			Canvas.FillPath(brush, shapePaths[1]);
		}
		if (!ShapeContext.GetLine().IsNone())
		{
			Canvas.DrawPath(pen, shapePaths[1]);
		}
		base.Render();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
