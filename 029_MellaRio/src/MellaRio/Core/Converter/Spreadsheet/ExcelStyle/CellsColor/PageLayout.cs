/*
 * Places page content (rows of text runs and images) inside a printable rectangle and draws it
 * onto a canvas. The constructor derives that rectangle, Bounds, from the style record's margins
 * and page size, or from the page setup when the sheet fits to page. AddCell and AddImage append
 * to the last row and re-measure ContentSize. RenderElements then draws the rows top to bottom,
 * using both alignments.
 */
using System.Collections;
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsTextHVA;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle.GetExcelColor;
using MellaRio.Core.Converter.Spreadsheet.HashTable;
using MellaRio.Core.Converter.Spreadsheet.UtilityFun;

namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor
{
	internal class PageLayout
	{
		protected System.Collections.ArrayList Elements;

		protected BarLayer Canvas;

		protected PageSetup2 PageSetup;

		public Alignment2 HorizontalAlignment;

		public Alignment2 VerticalAlignment;

		protected System.Drawing.SizeF ContentSize = default(System.Drawing.SizeF);

		protected System.Drawing.RectangleF Bounds = default(System.Drawing.RectangleF);

		public double[] Scale = new double[]
		{
			1.0,
			1.0
		};

	    private EvaluationContext context;

		public PageLayout(BarLayer canvas, PageSetup2 pageSetup, StyleRecord4 styleRecord, Alignment2 horizontalAlignment, Alignment2 verticalAlignment, EvaluationContext context)
		{
			this.Elements = new System.Collections.ArrayList();
			// Seeding one empty row lets AddCell and AddImage index Elements[Count - 1] without a
			// prior AddElement call.
			this.InitializeElements();
			this.Canvas = canvas;
			this.PageSetup = pageSetup;
			this.HorizontalAlignment = horizontalAlignment;
			this.VerticalAlignment = verticalAlignment;
			this.context = context;
			float left;
			// Margins are inches times 72 to give points, so 0.75 becomes 54; with no margins,
			// left and right fall back to 54 points.
			if (styleRecord.HasMargins())
			{
				left = (float)styleRecord.GetLeftMargin() * 72f;
			}
			else
			{
				left = 54f;
			}
			// Top and bottom margins are clamped to at least 1 point.
			float top = Math.Max((float)styleRecord.GetTopMargin() * 72f, 1f);
			float bottom = Math.Max((float)styleRecord.GetBottomMargin() * 72f, 1f);
			float right;
			if (styleRecord.HasMargins())
			{
				right = (float)styleRecord.GetRightMargin() * 72f;
			}
			else
			{
				right = 54f;
			}
			System.Drawing.PointF location = new System.Drawing.PointF(left, top);
			double pageWidth = 0.0;
			double pageHeight = 0.0;
			PageMetrics.GetPageSize(styleRecord, out pageWidth, out pageHeight);
			// Content area is page size in points minus margins, e.g. 8.5 × 72 = 612 − 54 − 54 =
			// 504 wide.
			System.Drawing.SizeF size = new System.Drawing.SizeF((float)(pageWidth * 72.0 - (double)left - (double)right), (float)(pageHeight * 72.0 - (double)top - (double)bottom));
			if (context.GetSheetSettings() != null && context.GetSheetSettings().SheetFitToPage)
			{
				// Fit-to-page uses the page setup's paper size; its margins are scaled by 72 /
				// 2.54, centimetres to points, then the style margins are subtracted.
				size = new System.Drawing.SizeF((float)this.PageSetup.PaperSize.Width + (float)this.PageSetup.LeftMargin * 72f / 2.54f + (float)this.PageSetup.RightMargin * 72f / 2.54f - left - right, (float)this.PageSetup.PaperSize.Height + (float)this.PageSetup.TopMargin * 72f / 2.54f + (float)this.PageSetup.BottomMargin * 72f / 2.54f - top - bottom);
			}
			this.Bounds = new System.Drawing.RectangleF(location, size);
			// Scale stays 1, 1 unless the style record asks for scaling.
			if (styleRecord.UsesScaling())
			{
				this.Scale = this.PageSetup.ScaleFactors;
			}
		}

		/// <summary>
		/// ContentSize is kept incrementally here: width is the widest row, height the sum of row
		/// heights.
		/// </summary>
		public void AddElement(LayoutElement element)
		{
			if (this.ContentSize.Width < element.Width)
			{
				this.ContentSize.Width = element.Width;
			}
			this.Elements.Add(element);
			this.ContentSize.Height = this.ContentSize.Height + element.Height;
		}

		public void InitializeElements()
		{
			this.Elements.Add(new LayoutElement());
		}

		private System.Drawing.SizeF MeasureElements()
		{
			System.Drawing.SizeF empty = System.Drawing.SizeF.Empty;
			foreach (LayoutElement element in this.Elements)
			{
				if (empty.Width < element.Width)
				{
					empty.Width = element.Width;
				}
				empty.Height = empty.Height + element.Height;
			}
			return empty;
		}

		/// <summary>
		/// Keeps the cell's font if it has glyphs for the text. Otherwise it tries the workbook
		/// default, then the settings default, then DefaultLabels.PrimaryLabel, and assigns a new
		/// ExcelFont instead of editing the existing one.
		/// </summary>
		private void ApplyFallbackFont(CellItem cell)
		{
			if (SpreadsheetStyleLoader.ContainsGlyphs(cell.Font.GetFontName(), cell.Font.GetFontStyle(), cell.Text))
			{
				return;
			}
			ExcelFont defaultFont = this.context.GetWorkbook().GetDefaultFont();
			ExcelFont font = new ExcelFont(this.context.GetApplication(), null);
			font.CopyFrom(cell.Font);
			if (SpreadsheetStyleLoader.ContainsGlyphs(defaultFont.GetFontName(), cell.Font.GetFontStyle(), cell.Text))
			{
				font.SetFontName(defaultFont.GetFontName());
			}
			else if (SpreadsheetStyleLoader.ContainsGlyphs(this.context.GetFontSettings().DefaultFontName, cell.Font.GetFontStyle(), cell.Text))
			{
				font.SetFontName(this.context.GetFontSettings().DefaultFontName);
			}
			else
			{
				font.SetFontName(DefaultLabels.PrimaryLabel);
			}
			cell.Font = font;
		}

		public void AddCell(CellItem cell)
		{
			LayoutElement element = (LayoutElement)this.Elements[this.Elements.Count - 1];
			// Text that needs splitting is added as several runs, one per collected part.
			if (CellFilter.NeedsSplit(cell.Text))
			{
				foreach (CellItem part in new CellCollector().Collect(cell))
				{
					part.Font.SetFontName("");
					element.Add(new TextRunLayout(part));
				}
				// Rows can grow when a run is added, so ContentSize is re-measured from every row.
				this.ContentSize = this.MeasureElements();
				return;
			}
			element.Add(new TextRunLayout(cell));
			this.ContentSize = this.MeasureElements();
		}

		public void AddImage(System.IO.MemoryStream stream, System.Drawing.SizeF size)
		{
			LayoutElement element = (LayoutElement)this.Elements[this.Elements.Count - 1];
			element.Add(new ImageElement(stream, size));
			this.ContentSize = this.MeasureElements();
		}

		public void RenderElements()
		{
			float x = 0f;
			float y = 0f;
			Alignment2 verticalAlignment = this.VerticalAlignment;
			// Bottom alignment ends the last row at Bounds.Bottom; Top starts 6 points above
			// Bounds.Top; any other value starts at y = 0.
			if (verticalAlignment == Alignment2.Bottom)
			{
				y = this.Bounds.Bottom - this.ContentSize.Height;
			}
			else if (verticalAlignment == Alignment2.Top)
			{
				y = this.Bounds.Top - 6f;
			}
			foreach (LayoutElement element in this.Elements)
			{
				// Left and Right keep a 2-point inset. An alignment outside the three cases reuses
				// the previous row's x, which is 0 for the first row.
				Alignment2 alignment = this.HorizontalAlignment;
				if (alignment == Alignment2.Center)
				{
					x = this.Bounds.Left + (this.Bounds.Width / 2f - element.Width / 2f);
				}
				else if (alignment == Alignment2.Left)
				{
					x = this.Bounds.Left + 2f;
				}
				else if (alignment == Alignment2.Right)
				{
					x = this.Bounds.Right - element.Width - 2f;
				}
				element.Draw(ref this.Canvas, new System.Drawing.PointF(x, y));
				// Rows stack downward, each starting where the previous row's height ends.
				y += element.Height;
			}
		}
	}
}
