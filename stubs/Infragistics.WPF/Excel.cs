// Stand-in for the Infragistics Excel document library (not served by NuGet): a workbook of named
// sheets holding values, number formats, bold/italic, alignment, colour and merged cells, saved as
// .xlsx or .xls through NPOI. Only what 049's report grid and its save command use.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Infragistics.Documents.Excel
{
	public enum WorkbookFormat { Excel97To2003, Excel2007 }

	public enum HorizontalCellAlignment { General, Left, Center, Right }

	public class WorksheetCell
	{
		public object Value { get; set; }
		public string FormatString { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public HorizontalCellAlignment Alignment { get; set; }
		/// <summary>Font colour as 0xRRGGBB, or null for the default.</summary>
		public int? Color { get; set; }
		/// <summary>Value is a formula (without the leading '=').</summary>
		public bool IsFormula { get; set; }
	}

	public class Worksheet
	{
		internal readonly SortedDictionary<int, SortedDictionary<int, WorksheetCell>> cells = new SortedDictionary<int, SortedDictionary<int, WorksheetCell>>();
		internal readonly List<int[]> merged = new List<int[]>();

		internal Worksheet(string name) { Name = name; }

		public string Name { get; private set; }

		/// <summary>The cell at 0-based row and column, made on first use.</summary>
		public WorksheetCell GetCell(int row, int column)
		{
			SortedDictionary<int, WorksheetCell> r;
			if (!cells.TryGetValue(row, out r)) cells[row] = r = new SortedDictionary<int, WorksheetCell>();
			WorksheetCell c;
			if (!r.TryGetValue(column, out c)) r[column] = c = new WorksheetCell();
			return c;
		}

		public void MergeCells(int row, int firstColumn, int lastColumn)
		{
			merged.Add(new[] { row, firstColumn, lastColumn });
		}
	}

	public class Workbook
	{
		private WorkbookFormat format;

		public Workbook(WorkbookFormat format)
		{
			this.format = format;
			Worksheets = new List<Worksheet>();
		}

		public List<Worksheet> Worksheets { get; private set; }

		public Worksheet AddWorksheet(string name)
		{
			var sheet = new Worksheet(name);
			Worksheets.Add(sheet);
			return sheet;
		}

		public void SetCurrentFormat(WorkbookFormat format) { this.format = format; }

		public void Save(string file)
		{
			IWorkbook book = format == WorkbookFormat.Excel2007 ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
			var styles = new Dictionary<string, ICellStyle>();
			foreach (var ws in Worksheets)
			{
				var sheet = book.CreateSheet(ws.Name);
				foreach (var row in ws.cells)
				{
					var xrow = sheet.CreateRow(row.Key);
					foreach (var col in row.Value)
					{
						var c = col.Value;
						var cell = xrow.CreateCell(col.Key);
						if (c.IsFormula) cell.SetCellFormula(c.Value.ToString());
						else if (c.Value is double || c.Value is int || c.Value is float || c.Value is long || c.Value is decimal) cell.SetCellValue(System.Convert.ToDouble(c.Value));
						else if (c.Value is bool) cell.SetCellValue((bool)c.Value);
						else if (c.Value != null) cell.SetCellValue(c.Value.ToString());
						string key = c.FormatString + "|" + c.Bold + c.Italic + c.Alignment + c.Color;
						ICellStyle style;
						if (!styles.TryGetValue(key, out style))
						{
							styles[key] = style = book.CreateCellStyle();
							if (c.FormatString != null) style.DataFormat = book.CreateDataFormat().GetFormat(c.FormatString);
							style.Alignment = c.Alignment == HorizontalCellAlignment.Left ? HorizontalAlignment.Left : c.Alignment == HorizontalCellAlignment.Center ? HorizontalAlignment.Center : c.Alignment == HorizontalCellAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.General;
							if (c.Bold || c.Italic || c.Color.HasValue)
							{
								var font = book.CreateFont();
								font.IsBold = c.Bold;
								font.IsItalic = c.Italic;
								if (c.Color.HasValue)
								{
									if (font is XSSFFont) ((XSSFFont)font).SetColor(new XSSFColor(new[] { (byte)(c.Color >> 16), (byte)(c.Color >> 8), (byte)c.Color.Value }));
									else font.Color = NPOI.HSSF.Util.HSSFColor.DarkRed.Index;
								}
								style.SetFont(font);
							}
						}
						cell.CellStyle = style;
					}
				}
				foreach (var m in ws.merged) sheet.AddMergedRegion(new CellRangeAddress(m[0], m[0], m[1], m[2]));
			}
			using (var stream = File.Create(file)) book.Write(stream);
		}
	}
}
