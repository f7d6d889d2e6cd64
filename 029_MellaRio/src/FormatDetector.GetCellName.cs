// Other names under which the callers call FormatDetector's cell-address and serial-date helpers (DateConverter is the
// name most of them give the class): each forwards to the member of FormatDetector.cs (0-based rows and columns, the
// row first) or SerialDateConverter.cs that does the work.
global using DateConverter = global::FormatDetector;

using System;

internal partial class FormatDetector
{
  // Cell name of a row and column ("B3" for 2, 1), and of a row alone ("3" for 2).
  internal static string asia(int row, int column) => FormatCellAddress(row, column);
  internal static string anfe(int row, int column) => FormatCellAddress(row, column);
  internal static string GetCellName(int row, int column) => FormatCellAddress(row, column);
  internal static string GetCellAddress(int row, int column) => FormatCellAddress(row, column);
  internal static string ToCellName(int row, int column) => FormatCellAddress(row, column);
  internal static string ToCellReference(int row, int column) => FormatCellAddress(row, column);
  internal static string asia(int row) => ToOneBasedString(row);
  internal static string RowToText(int row) => ToOneBasedString(row);

  // Row and column of a cell name.
  internal static void asia(string address, out int row, out int column) => ParseCellAddress(address, out row, out column);
  internal static void anfe(string address, out int row, out int column) => ParseCellAddress(address, out row, out column);
  internal static void ParseAddress(string address, out int row, out int column) => ParseCellAddress(address, out row, out column);
  internal static void ParseCellName(string address, out int row, out int column) => ParseCellAddress(address, out row, out column);
  internal static void ParseCellReference(string address, out int row, out int column) => ParseCellAddress(address, out row, out column);

  // Column letters of a column ("C" for 2) and the column of its letters.
  internal static string asib(int column) => ColumnNumberToLetters(column);
  internal static string anff(int column) => ColumnNumberToLetters(column);
  internal static string CellIndexToString(int column) => ColumnNumberToLetters(column);
  internal static string ColumnToText(int column) => ColumnNumberToLetters(column);
  internal static string ColumnToLetters(int column) => ColumnNumberToLetters(column);
  internal static string ToColumnName(int column) => ColumnNumberToLetters(column);
  internal static string GetColumnName(int column) => ColumnNumberToLetters(column);
  internal static int ashx(string columnName) => ColumnLettersToIndex(columnName);
  internal static int anfb(string columnName) => ColumnLettersToIndex(columnName);
  internal static int CellStringToIndex(string columnName) => ColumnLettersToIndex(columnName);
  internal static int ColumnNameToIndex(string columnName) => ColumnLettersToIndex(columnName);
  internal static int ToColumnIndex(string columnName) => ColumnLettersToIndex(columnName);
  internal static int GetColumnIndex(string columnName) => ColumnLettersToIndex(columnName);
  internal static int ParseColumnName(string columnName) => ColumnLettersToIndex(columnName);

  // Serial number of a date (1900 or 1904 date system).
  internal static double asia(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double anfe(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double Convert(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double ToSerial(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double ToSerialNumber(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double ToSerialValue(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double ToSerialDays(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double ToOADate(DateTime value, bool is1904) => ToSerialDate(value, is1904);
  internal static double DateToSerialNumber(DateTime value, bool is1904) => ToSerialDate(value, is1904);

  // Date of a serial number.
  internal static DateTime asia(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime anfe(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime Convert(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime ToDateTime(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime FromSerial(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime FromSerialNumber(double value, bool is1904) => ToDateTimeValue(value, is1904);
  internal static DateTime FromSerialDate(double value, bool is1904) => ToDateTimeValue(value, is1904);

  // Whether a text is one of the error texts.
  internal static bool IsKnownKey(string key) => SerialDateConverter.IsKnownKey(key);
  internal static bool IsKnownToken(string key) => SerialDateConverter.IsKnownKey(key);
}
