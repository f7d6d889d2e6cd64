using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

#region ClipboardHandler

/// <summary>
/// Представляет объект, отвечающий за буфер обмена
/// </summary>
internal class ClipboardHandler : ClipboardHandlerBase
{
	#region Поля и свойства

	private StringBuilder _textBuffer = new StringBuilder();

	private string ColumnSeparator2;

	private string RowSeparator2;

	/// <summary>
	/// Получает или задает разделитель столбцов
	/// </summary>
	public string ColumnSeparator
	{
		get { return ColumnSeparator2; }
		set { ColumnSeparator2 = value; }
	}

	/// <summary>
	/// Получает или задает разделитель строк
	/// </summary>
	public string RowSeparator
	{
		get { return RowSeparator2; }
		set { RowSeparator2 = value; }
	}

	#endregion

	#region Конструкторы

	/// <summary>
	/// Инициализирует объект класса ClipboardHandler
	/// </summary>
	public ClipboardHandler()
		: this((IWorksheet)null)
	{
	}

	/// <summary>
	/// Инициализирует объект класса ClipboardHandler заданным листом
	/// </summary>
	/// <param name="workbook">Исходный лист</param>
	public ClipboardHandler(IWorksheet workbook)
		: this(workbook, null)
	{
	}

	/// <summary>
	/// Инициализирует объект класса ClipboardHandler заданным листом и ClipboardHandlerBase
	/// </summary>
	/// <param name="workbook">Исходный лист</param>
	public ClipboardHandler(IWorksheet workbook, ClipboardHandlerBase clip)
		: base(workbook, clip)
	{
		ColumnSeparator2 = CellsColor.b("", 13);
		RowSeparator2 = CellsColor.b("", 13);
		SetClipboardFormat(CellsColor.b("", 13));
	}

	#endregion

	#region Методы

	/// <summary>
	/// Копирует данные листа в объект данных буфера обмена в заданном формате
	/// </summary>
	/// <returns>Объект данных буфера обмена</returns>
	public override IDataObject SetDataObject()
	{
		SetExportData();
		return new DataObject(ClipboardFormat, _textBuffer.ToString());
	}

	/// <summary>
	/// Копирует данные из определенного диапазона ячеек в объект данных буфера обмена в заданном формате
	/// и возвращает объект данных буфера обмена
	/// </summary>
	/// <param name="range">Диапазон</param>
	/// <returns>Объект данных буфера обмена</returns>
	public override IDataObject SetDataObject(IXLSRange range)
	{
		WriteRange(range);
		return new DataObject(ClipboardFormat, _textBuffer.ToString());
	}

	protected virtual void SetExportData()
	{
		IXLSRange range = this.Worksheet.AllocatedRange;
		WriteRange(range);
	}

	protected virtual void WriteRange(IXLSRange range)
	{
		_textBuffer.Length = 0;

		int firstColumn = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;

		XlsWorksheet sheet = (XlsWorksheet)Worksheet;
		XlsCellRecordCollection cells = sheet.CellRecords;
		int rowIndex = range.Row;

		while (rowIndex <= lastRow)
		{
			int index2 = firstColumn;
			while (index2 <= lastColumn)
			{
				if (cells.Contains(rowIndex, index2))
				{
					_textBuffer.Append(Worksheet.AllocatedRange[rowIndex, index2].Value);
				}
				if (index2 != lastColumn)
				{
					_textBuffer.Append(ColumnSeparator);
				}
				index2++;
			}
			_textBuffer.Append(RowSeparator);
			rowIndex++;
		}
	}

	protected override IWorkbook ConvertClipboardToWorkbook(IDataObject clipboardData, IWorkbooks workbooks)
	{
		object o = null;

		if (clipboardData != null &&
			clipboardData.GetDataPresent(ClipboardFormat) &&
			(o = clipboardData.GetData(ClipboardFormat)) is string)
			return ConvertStringToWorkbook((string)o, workbooks);
		else
			if (o is System.IO.MemoryStream)
				return ConvertStreamToWorkbook((MemoryStream)o, workbooks);

		return null;
	}

	/// <summary>
	/// Копирует данные листа в заданный объект данных буфера обмена
	/// </summary>
	/// <param name="dataObject">Объект данных буфера обмена</param>
	protected override void FillDataObject(IDataObject dataObject)
	{
		SetExportData();
		dataObject.SetData(ClipboardFormat, _textBuffer.ToString());
	}

	/// <summary>
	/// Копирует данные заданного диапазона в объект данных буфера обмена
	/// </summary>
	/// <param name="dataObject">Объект данных буфера обмена</param>
	/// <param name="range">Диапазон</param>
	protected override void FillDataObject(IDataObject dataObject, IXLSRange range)
	{
		WriteRange(range);
		dataObject.SetData(ClipboardFormat, _textBuffer.ToString());
	}

	private IWorkbook ConvertStringToWorkbook(string text, IWorkbooks workbooks)
	{
		if (text == null)
			throw new ArgumentNullException(CellsColor.b("", 10));

		if (text.Length == 0)
			throw new ArgumentException(CellsColor.b("", 10), CellsColor.b("", 10));

		if (workbooks == null)
			throw new ArgumentNullException(CellsColor.b("", 10));

		IWorkbook workbook = workbooks.Create(1);
		IWorksheet sheet = workbook.Worksheets[0];
		FillWorksheet(sheet, text);
		return workbook;
	}

	private IWorkbook ConvertStreamToWorkbook(MemoryStream stream, IWorkbooks workbooks)
	{
		if (stream == null)
			throw new ArgumentNullException(CellsColor.b("", 12));

		if (workbooks == null)
			throw new ArgumentNullException(CellsColor.b("", 12));

		string text = Encoding.Unicode.GetString(stream.ToArray());
		return ConvertStringToWorkbook(text, workbooks);
	}

	private void FillWorksheet(IWorksheet sheet, string text)
	{
		if (sheet == null)
			throw new ArgumentNullException(CellsColor.b("", 19));

		int index = 0;
		int column = 1;
		int row = 1;
		int start = 0;
		int lastColumnSeparator = text.Length - ColumnSeparator.Length;
		int lastRowSeparator = text.Length - RowSeparator.Length;

		while (index < text.Length)
		{
			if (text[index] == '"' || text[index] == '\'')
			{
				index = SkipQuoted(text, index);
			}
			else if (index <= lastColumnSeparator && text.Substring(index, ColumnSeparator.Length) == ColumnSeparator)
			{
				sheet.AllocatedRange[row, column].Value = text.Substring(start, index - start);
				start = index + ColumnSeparator.Length;
				index = start;
				column++;
			}
			else if (index <= lastRowSeparator && text.Substring(index, RowSeparator.Length) == RowSeparator)
			{
				sheet.AllocatedRange[row, column].Value = text.Substring(start, index - start);
				start = index + RowSeparator.Length;
				index = start;
				row++;
				column = 1;
			}
			else
			{
				index++;
			}
		}
	}

	private int SkipQuoted(string text, int index)
	{
		int closing = text.IndexOf(text[index], index + 1);
		return closing < 0 ? index + 1 : closing + 1;
	}

	#endregion
}

#endregion
