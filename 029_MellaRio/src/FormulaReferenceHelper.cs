using System;
using System.Text;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;
internal class FormulaReferenceHelper

{
internal static bool IsNullOrEmpty(string A_0)
{
return ((A_0 == null) || (A_0 == ""));
}

internal static int ToPixels(double A_0, string A_1)
{
double length=ParseLengthInPoints(A_0, A_1);
return (int)((length * A_0) / 72.0 + 0.5);
}

internal static double ParseLengthInPoints(double A_0, string A_1)
{
double length=0;
if (A_1 == null || A_1 == ""){return 0;}
char length2=A_1[A_1.Length - 1];
string length3=null;
if (length2 < '0' || length2 > '9')
{
length3=A_1.Substring(A_1.Length - 2);
A_1=A_1.Substring(0, A_1.Length-2);
length=ParseInvariantDouble(A_1);
switch (length3)
{
case "in":
return length * 72;
case "":
return (length * 72.0) / A_0;
case "cm":
    return (length * 72.0) / 2.54;
default:
return length;
}
}

return ParseInvariantDouble(A_1);
}

internal static string NormalizeSheetReference(string A_0)
{
if (A_0[0] == '[')
{
A_0=A_0.Substring(1, A_0.Length - 2);
}
int length=A_0.IndexOf(':');
if (length == -1)
{
string[] parts=A_0.Split('.');
if (parts[0][0]=='$')
parts[0]=parts[0].Substring(1);
return parts[0]+"."+parts[1];
}
string[] ranges=A_0.Split(':');
StringBuilder builder=new StringBuilder();
for (int index=0; index < ranges.Length; index++)
{
if (ranges[index][0]=='$')
ranges[index]=ranges[index].Substring(1);
length=ranges[index].IndexOf('.');
if (length != 0)
ranges[index]=ranges[index].Replace('.', '!');
else
ranges[index]=ranges[index].Substring(1);
builder.Append(ranges[index]);
if (index == ranges.Length - 1)
break;
builder.Append(':');
}
return builder.ToString();
}

internal static string GetRangeLabel(int A_0, int A_1, int A_2, int A_3)
{
return null;
}

internal static int[] IntersectIndexRange(int A_0, int A_1, int A_2, int A_3)
{
int start;
if (A_0 < A_2)
{
start=A_2;
}
else
{
start=A_0;
}
int end;
if (A_1 > A_3)
{
end=A_3;
}
else
{
end=A_1;
}
if (start > end)
{
return null;
}
int[] result=new int[2];
result[0]=start;
result[1]=end;
return result;
}

internal static void ParseColumnRowAddress(PageSetup2 A_0, out int A_1, out int A_2)
{
A_2 = A_1 = -1;
string range=A_0.PrintTitleColumns();
if ((range == null) || (range == ""))
return;
if (range[0] == '=')
range = range.Substring(1);
string[] parts=range.Split(':');
if (parts.Length != 2)
return;
if (parts[0][0] == '$')
{
parts[0] = parts[0].Substring(1);
}
A_1 = DateConverter.ToColumnIndex(parts[0]);
if (parts[1][0] == '$')
{
parts[1] = parts[1].Substring(1);
}
A_2 = DateConverter.ToColumnIndex(parts[1]);
}

internal static void ParseNumericAddress(PageSetup2 A_0, out int A_1, out int A_2)
{
A_2 = A_1 = -1;
string range=A_0.PrintTitleRows();
if ((range == null) || (range == ""))
return;
if (range[0] == '=')
range = range.Substring(1);
string[] parts=range.Split(':');
if (parts.Length != 2)
return;
if (parts[0][0] == '$')
{
parts[0] = parts[0].Substring(1);
}
A_1 = int.Parse(parts[0]) - 1;
if (parts[1][0] == '$')
{
parts[1] = parts[1].Substring(1);
}
A_2 = int.Parse(parts[1]) - 1;
}

internal static string FormatReferenceList(string A_0, string A_1)
{
if (A_0 == null || A_0 == "")
return A_0;
if (A_0[0] == '=')
{
A_0=A_0.Substring(1);
}
if (A_0[0] == '(')
{
A_0=A_0.Substring(1, A_0.Length - 2);
}

string[] parts=A_0.Split(',');
StringBuilder builder=new StringBuilder();
for (int index=0; index < parts.Length; index++)
{
AppendReference(builder, parts[index], A_1);
if (index != parts.Length - 1)
builder.Append(' ');
}
return builder.ToString();
}

internal static void AppendReference(StringBuilder A_0, string A_1, string A_2)
{
if (A_1 == null || A_1 == "")
return;
if (A_1[0] == '=')
{
A_1=A_1.Substring(1);
}
string[] parts=A_1.Split(':');
if (parts[0].IndexOf('!') != -1)
{
A_0.Append(parts[0].Replace('!', '.'));
}
else
{
A_0.Append(A_2);
A_0.Append('.');
A_0.Append(parts[0]);
}
if (parts.Length <= 1)
return;
A_0.Append(':');
if (parts[1].IndexOf('.') != -1)
{
A_0.Append(parts[1].Replace('!', '.'));
}
else
{
A_0.Append(A_2);
A_0.Append('.');
A_0.Append(parts[1]);
}
}

internal static string QualifySheetReference(string A_0, string A_1)
{
if (A_0 == null || A_0 == "")
return A_0;
if (A_0[0] == '=')
{
A_0=A_0.Substring(1);
}
string[] parts=A_0.Split(':');
StringBuilder builder=new StringBuilder();
if (parts[0].IndexOf('!') != -1)
{
builder.Append(parts[0].Replace('!', '.'));
}
else
{
builder.Append(A_1);
builder.Append('.');
builder.Append(parts[0]);
}
if (parts.Length <= 1)
return builder.ToString();
builder.Append(':');
if (parts[1].IndexOf('.') != -1)
{
builder.Append(parts[1].Replace('!', '.'));
}
else
{
builder.Append(A_1);
builder.Append('.');
builder.Append(parts[1]);
}
return builder.ToString();
}

internal static string ToRgbHex(System.Drawing.Color A_0)
{
string text="#"+NumberFormatter3.ToHexPair(A_0.R)+NumberFormatter3.ToHexPair(A_0.G)+NumberFormatter3.ToHexPair(A_0.B);
return text;
}

internal static string ToRgbHexPrefixed(System.Drawing.Color A_0)
{
string text="#"+NumberFormatter3.ToHexPair(A_0.R)+NumberFormatter3.ToHexPair(A_0.G)+NumberFormatter3.ToHexPair(A_0.B);
return text;
}

internal static string MatchLiteralKeyword(string A_0)
{
string lower;
if ((lower = A_0.ToLower()) != null)
{
if (lower == "left")
{
return "left";
}
if (lower == "center")
{
return "center";
}
if (lower == "right")
{
return "right";
}
}
return null;
}

internal static Color ParseHexColor(string A_0)
{
if (A_0[0] == '#')
{
A_0=A_0.Substring(1);
}

int argb=int.Parse(A_0, NumberStyles.HexNumber);
return Color.FromArgb(argb);
}

internal static string DoubleToString(double A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static string IntToString(int A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static string FloatToString(float A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static string ShortToString(short A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static string ByteToString(byte A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static string DoubleToInvariantString(double A_0)
{
return A_0.ToString(CultureInfo.InvariantCulture);
}

internal static double ParseInvariantDouble(string A_0)
{
return double.Parse(A_0, CultureInfo.InvariantCulture);
}

#if MELLARIO_HELPER_UNUSED // called by no file (the border-style label the built writers use is SpreadsheetHelpers.GetModeLabel(ImageLayer))
internal static string ErrorValueToText(BitField A_0)
{
switch (A_0)
{
case BitField.None:
return null;
case BitField.Kind1:
case BitField.Kind2:
return "absolute";
case BitField.Kind3:
case BitField.Kind4:
case BitField.Kind5:
case BitField.Kind6:
return "ge";
case BitField.Kind7:
case BitField.Kind8:
case BitField.Kind9:
case BitField.Kind10:
case BitField.Kind11:
return "greaterThanOrEqual";
case BitField.Kind12:
return "equal";
case BitField.Kind13:
return "notEqual";
}
return "";
}
#endif

internal static string BoolToLiteral(bool A_0)
{
if (A_0)
{
return "1";
}
return "0";
}

internal static bool IsTrueKeyword(string A_0)
{
if (A_0.Equals("1"))
{
return true;
}
return false;
}

internal static string[] SplitQuotedList(string A_0)
{
ArrayList items=new ArrayList();
int start=0;
int index=0;
while (index < A_0.Length)
{
char current=A_0[index];
if (current=='\"')
{
if (index != A_0.Length - 1)
{
index++;
while (index < A_0.Length)
{
if (A_0[index]=='\"')
break;
index++;
}
}
}
else if (current==';')
{
if (index - start > 1)
items.Add(A_0.Substring(start, index-start));
else
items.Add("");
start=index + 1;
}
else if (current=='[')
{
if (index != A_0.Length - 1)
{
index++;
while (index < A_0.Length)
{
if (A_0[index]==']')
break;
index++;
}
}
}
index++;
}
if (start < A_0.Length)
items.Add(A_0.Substring(start));
string[] result=new string[items.Count];
for (int position=0; position < items.Count; position++)
{
result[position]=(string)items[position];
}
return result;
}

internal static string[] SplitByRegex(string A_0, Regex A_1)
{
ArrayList items=new ArrayList();
Match match=A_1.Match(A_0);
while (match.Success)
{
items.Add(match.Value);
match=match.NextMatch();
}
if (items.Count <= 1)
{
string[] single=new string[1];
single[0]=A_0;
return single;
}
string[] result=new string[items.Count];
for (int index=0; index < items.Count; index++)
{
result[index]=(string)items[index];
if (result[index] == null || result[index] == "")
continue;
if (result[index][0]==';')
{
result[index]=result[index].Substring(1);
}
}
return result;
}

internal static double ParseTimeFraction(string A_0)
{
double total=0.0;
int number=0;
int index=0;
while (index < A_0.Length)
{

switch (A_0[index])
{
case '0':
case '1':
case '2':
case '3':
case '4':
case '5':
case '6':
case '7':
case '8':
case '9':
  number=number * 10 + A_0[index] - '0';
  break;
case 'S':
total += number / 86400f;
number=0;
  break;
case 'M':
total += number / 1440f;
number=0;
break;
case 'H':
total += number / 24f;
number=0;
break;

}
index++;
}
return total;
}

internal static string FormatTimeFraction(double A_0)
{
StringBuilder builder=new StringBuilder();
if (A_0 == 0)
{
return ":00:00";
}
string sign=null;
if (A_0 > 0)
{
sign="";
}
else
{
sign="";
A_0=-A_0;
}
builder.Append(sign);
A_0*=24;
double hours=Math.Floor(A_0);
double rest=A_0-hours;
if(10-hours >0)
{
builder.Append(0);
}
builder.Append((int)hours);
if (rest == 0)
{
builder.Append("");
return builder.ToString();
}
rest*=60;
double minutes=Math.Floor(rest);
double seconds=rest-minutes;
builder.Append(":");
if(10-minutes >0)
{
builder.Append(0);
}
builder.Append((int)minutes);
if (seconds == 0)
{
builder.Append("");
return builder.ToString();
}
seconds*=60;
double wholeSeconds=Math.Floor(seconds);
builder.Append(":");
if(10-wholeSeconds >0)
{
builder.Append(0);
}
builder.Append((int)wholeSeconds);
builder.Append("");
return builder.ToString();
}

internal static string ErrorTypeToText(Alignment7 A_0)
{
switch (A_0)
{
case Alignment7.LongMonths:
return "longMonths";
case Alignment7.ShortMonths:
return "shortMonths";
case Alignment7.Kind6:
return "";
case Alignment7.Kind9:
return "";
}
throw new RecordException(ErrorCode.InvalidArgument, "invalid MonthEnum");
}

internal static Alignment7 ParseErrorType(string A_0)
{
if (A_0 != null)
{
if (A_0 == "longMonths")
return Alignment7.LongMonths;
if (A_0 == "shortMonths")
return Alignment7.ShortMonths;
if (A_0 == "")
return Alignment7.Kind6;
if (A_0 == "")
return Alignment7.Kind9;
}
throw new RecordException(ErrorCode.InvalidArgument, "invalid MonthEnum");
}

internal static string ErrorTypeToLabel(Alignment7 A_0)
{
switch (A_0)
{
case Alignment7.ShortMonths:
return "shortMonths";
case Alignment7.Kind6:
return "";
case Alignment7.Kind7:
return "";
case Alignment7.Kind8:
return "";
}
throw new RecordException(ErrorCode.InvalidArgument, "invalid MonthEnum");
}

internal static Alignment7 ParseErrorLabel(string A_0)
{
if (A_0 != null)
{
if (A_0 == "")
return Alignment7.Kind8;
if (A_0 == "shortMonths")
return Alignment7.ShortMonths;
if (A_0 == "")
return Alignment7.Kind6;
if (A_0 == "")
return Alignment7.Kind7;
}
throw new RecordException(ErrorCode.InvalidArgument, "invalid MonthEnum");
}

internal static double ParsePercentage(string A_0)
{
return int.Parse(A_0.Substring(0, A_0.Length - 1)) / 100.0;
}

internal static string FormatPercentage(double A_0)
{
double percent=A_0 * 100.0;
return percent + "%";
}

internal static bool IsNotDefaultLiteral(string A_0)
{
if (A_0 == "")
{
return false;
}
return true;
}

internal static string BoolToFlagText(bool A_0)
{
if (A_0)
{
return "1";
}
return "0";
}

internal static string StripLeadingPrefix(string A_0)
{
int length=A_0.IndexOf("cn=");
if (length == 0)
return A_0.Substring(2);
return A_0;
}

#if MELLARIO_SHEETSHAPE_UNUSED // the number formats of the cell format SheetShape (out, reached by nothing built) in CellRecordCollection (out); called by no file
public static object[] SerializeSheetData(Workbook3 A_0)
{
A_0.GetRecordTable().Refresh();
object[] result=new object[3];
result[0]=A_0.GetRecordTable().GetHeader();
CellRecordCollection records=A_0.GetRecordTable().GetEntries();
result[1]=A_0.GetRecordTable().GetEntries();
System.Collections.ArrayList rows=new System.Collections.ArrayList();
result[2]=rows;
for (int index=0; index < records.Count; index++)
{
SheetShape shape=records[index];
int key;
string text;
shape.GetValue(out key, out text);
if (key <= 0)
continue;
bool found=false;
int position=0;
for (; position < rows.Count; position++)
{
RecordRow existing=(RecordRow)rows[position];
if (existing.Index == key)
{
found=true;
break;
}
if (existing.Index > key)
{
break;
}
}
if (found)
continue;
RecordRow row=new RecordRow();
row.Index=key;
row.Text=text;
if (position < rows.Count)
{
rows.Insert(position, row);
}
else
{
rows.Add(row);
}
}
return result;
}
#endif

#if MELLARIO_CFRULE2_UNUSED // the conditional-format rule rendering FormulaRecord2.cs (out; twin FormulaCell3) - called by no file
public static string[] BuildCellFormulaPair(FormulaRecord2 A_0)
{
A_0.RecomputeParsed();
EncoderSelector encoder=new EncoderSelector(A_0.Sheet.Book.Owner.Document());
int count=A_0.Sheet.RangeCount;
if (count == 0)
{
return null;
}
int[] origin=A_0.Sheet.GetTopLeft();
int row=origin[0];
int column=origin[1];
string[] result=new string[2];
if (A_0.ParsedFormula() != null)
{
byte[] data=A_0.ParsedFormula();
result[0]=encoder.Encode(-1, data, row, column, true);
}
if (A_0.AltParsedFormula() != null && (A_0.Kind() == MellaRio.ComparisonOperatorType.Between || A_0.Kind() == MellaRio.ComparisonOperatorType.NotBetween))
{
byte[] altData=A_0.AltParsedFormula();
result[1]=encoder.Encode(-1, altData, row, column, true);
}
return result;
}
#endif

#if MELLARIO_VALIDATION_UNUSED // over the data validation RangeValue (out with NodeCollection) - called by no file
public static string[] BuildRangeFormulaPair(RangeValue A_0, SheetContext A_1)
{
int row=0;
int column=0;
A_0.GetAnchor(out row, out column);
EncoderSelector encoder=new EncoderSelector(A_1.GetWorkbook());
int count=A_0.Rectangles.Count;

if (count == 0)
{
return null;
}
string[] result=new string[2];
if (A_0.Data != null)
{
byte[] data=A_0.Data;
result[0]=encoder.Encode(0, data, row, column, true);
}
if (A_0.AltData != null)
{
byte[] altData=A_0.AltData;
result[1]=encoder.Encode(0, altData, row, column, true);
}
return result;
}
#endif

public static string BuildFormulaString(Workbook2 A_0, CellRecord A_1)
{
if (A_1.Data() != null && A_1.Data().Length > 2)
{
EncoderSelector encoder=new EncoderSelector(A_0);
byte[] data=A_1.Data();
return encoder.Encode(-1, data, 0, 0, false);
}
return null;
}

public static int GetParsedIndex(CellRecord A_0)
{
return A_0.Index();
}

#if MELLARIO_PICTUREDATA_UNUSED // the PictureData/ResourceEntry cell-formula payload rendering: called by no file, reached by no built path
public static CellRange7 ResolveCellRecord(Cell3 A_0, out bool A_1, out bool A_2)
{
A_2 = A_1 = false;
if (!A_0.HasFormula())
return default(CellRange7);
byte[] data=A_0.GetData();
if (!A_0.Workbook2().GetSettings().GetSharedTable().Contains(1, data))
return default(CellRange7);
int row;
int column;
A_0.Workbook2().GetSettings().GetSharedTable().Locate(data, out row, out column);
Cell3 cell=A_0.Workbook2().GetCell(row, column, false);
PictureData picture=cell.Data();
if (picture == null)
return default(CellRange7);
A_1=picture.IsShared();
A_2= !picture.IsShared();
return cell.Data().GetRange();
}
#endif

#if AUTOFILTER_B
// Out: B twin of SpreadsheetHelpers.GetValueAndFlags over CellRangeStyle (the B autofilter, out); no caller.
public static CellRange7 ResolveRecordEntry(CellRangeStyle A_0, out bool A_1, out bool A_2)
{
A_1= !(A_0.Address == null);
A_2=A_0.HasFormats;
return A_0.Bounds;
}
#endif

#if AUTOFILTER_B
// Out: B twin of SpreadsheetHelpers.GetNestedItemInfo over CellRangeStyle; its column class is A's StyleEntry2; no caller.
public static void ReadRecordFlags(CellRangeStyle A_0, int A_1, out bool A_2, out bool A_3, out int A_4)
{
SheetCellState state=null;
for (int index=0; index < A_0.FormatList().Count; index++)
{
state=A_0.FormatList().GetItem(index);
if (state.Depth == A_1)
{
break;
}
}
if (state == null || state.Kind != CellChangeKind.Span)
{
A_3=A_2=false;
A_4=0;
return;
}
CellSpanInfo span=(CellSpanInfo)state.Content();
A_2=span.IsStart();
A_3=span.IsEnd();
A_4=span.GetLength();
}
#endif

#if AUTOFILTER_B
// Out: B twin of CellRangeState/StyleEntry2 reading (SpreadsheetHelpers.cs:880-900) over the chart-sheet CellRangeStyle; its column class is A's StyleEntry2; no caller.
public static void ReadRecordValues(CellRangeStyle A_0, int A_1, out ValueKind2 A_2, out object A_3, out bool A_4, out ValueKind2 A_5, out object A_6)
{
A_2=A_5=ValueKind2.Kind6;
A_6=null;
A_3=null;
A_4=false;
SheetCellState state=null;
for (int index=0; index < A_0.FormatList().Count; index++)
{
state=A_0.FormatList().GetItem(index);
if (state.Depth == A_1)
{
break;
}
}
if (state != null)
{
CellFormat8 format=new CellFormat8(state);
A_2=format.ValueKind;
A_5=format.ResultKind;
A_3=format.Value;
A_6=format.ResultValue;
A_4=format.IsVisible();
}
}
#endif

#if MELLARIO_HELPER_UNUSED // called by no file
public static int[] FindMatchingIndexes(Worksheet2 A_0)
{
bool found=false;
for (int index=0; index < A_0.Styles().Count; index++)
{
ChartFormat format=A_0.Styles()[index];
if (IsNoneKind(format.GetShapeType()))
{
found=true;
break;
}
}
if (!found)
{
return null;
}
CellList cells=A_0.Cells();
int count=cells.Count;
int used=0;
int[] indexes=new int[count];
int last=count - 1;
int first=0;
while (first < last)
{
if (IsNoneKind(cells[first].CellValue().GetShapeType()))
{
for (int other=last; other > first; other--)
{
if (IsNoneKind(cells[other].CellValue().GetShapeType()))
{
indexes[used++]=first;
indexes[used++]=other;
last=other - 1;
break;
}
}
break;
}
first++;
}
if (used == count)
{
return indexes;
}
if (used <= 0)
{
return null;
}
int[] result=new int[used];
Array.Copy(indexes, result, used);
return result;
}
#endif

public static bool IsNoneKind(TokenKind3 A_0)
{
if (A_0 == TokenKind3.None)
{
return true;
}
return false;
}

public static string KindToText(TokenKind3 A_0)
{
if (A_0 >= TokenKind3.None && A_0 <= TokenKind3.Kind5)
return "error";
if (A_0 >= TokenKind3.Kind6 && A_0 <= TokenKind3.Kind11)
return "";
if (A_0 >= TokenKind3.Kind12 && A_0 <= TokenKind3.Kind13)
return "";
if (A_0 >= TokenKind3.Kind14 && A_0 <= TokenKind3.Kind34)
return "";
if (A_0 >= TokenKind3.Kind35 && A_0 <= TokenKind3.Kind36)
return "";
if (A_0 >= TokenKind3.Kind37 && A_0 <= TokenKind3.Kind43)
return "";
if (A_0 >= TokenKind3.Kind44 && A_0 <= TokenKind3.Kind49)
return "";
if (A_0 >= TokenKind3.Kind50 && A_0 <= TokenKind3.Kind56)
return "";
if (A_0 >= TokenKind3.Kind57 && A_0 <= TokenKind3.Kind59)
return "";
if (A_0 >= TokenKind3.Kind60 && A_0 <= TokenKind3.Kind64)
return "";
if (A_0 >= TokenKind3.Kind65 && A_0 <= TokenKind3.Kind68)
return "";
if (A_0 >= TokenKind3.Kind69 && A_0 <= TokenKind3.Kind72)
return "";
return "";
}

public static bool IsSpecialKind(TokenKind3 A_0)
{
switch (A_0)
{
case TokenKind3.Kind1:
case TokenKind3.Kind2:
case TokenKind3.Kind4:
case TokenKind3.Kind5:
case TokenKind3.Kind7:
case TokenKind3.Kind8:
case TokenKind3.Kind10:
case TokenKind3.Kind11:
case TokenKind3.Kind15:
case TokenKind3.Kind16:
case TokenKind3.Kind19:
case TokenKind3.Kind23:
case TokenKind3.Kind25:
case TokenKind3.Kind26:
case TokenKind3.Kind29:
case TokenKind3.Kind30:
case TokenKind3.Kind32:
case TokenKind3.Kind33:
case TokenKind3.Kind38:
case TokenKind3.Kind39:
case TokenKind3.Kind41:
case TokenKind3.Kind42:
case TokenKind3.Kind51:
case TokenKind3.Kind52:
case TokenKind3.Kind54:
case TokenKind3.Kind55:
return true;
default:
return false;
}
}

public static bool IsFlagKind(TokenKind3 A_0)
{
if (A_0 >= TokenKind3.Kind6 && A_0 <= TokenKind3.Kind11)
return true;
if (A_0 >= TokenKind3.Kind24 && A_0 <= TokenKind3.Kind26)
return true;
if (A_0 >= TokenKind3.Kind31 && A_0 <= TokenKind3.Kind33)
return true;
if (A_0 >= TokenKind3.Kind53 && A_0 <= TokenKind3.Kind55)
return true;
return false;
}

public static bool IsFunctionKind(TokenKind3 A_0)
{
switch (A_0)
{
case TokenKind3.Kind2:
case TokenKind3.Kind5:
case TokenKind3.Kind8:
case TokenKind3.Kind11:
case TokenKind3.Kind16:
case TokenKind3.Kind20:
case TokenKind3.Kind23:
case TokenKind3.Kind26:
case TokenKind3.Kind30:
case TokenKind3.Kind33:
case TokenKind3.Kind39:
case TokenKind3.Kind42:
case TokenKind3.Kind52:
case TokenKind3.Kind55:
return true;
default:
return false;
}
}

public static bool IsOperatorKind(TokenKind3 A_0)
{
if (A_0 >= TokenKind3.Kind44 && A_0 <= TokenKind3.Kind49)
return true;
return false;
}

public static bool IsSeparatorKind(TokenKind3 A_0)
{
if (A_0 >= TokenKind3.Kind28 && A_0 <= TokenKind3.Kind34)
return true;
return false;
}

public static bool IsLogicalKind(TokenKind3 A_0)
{
switch (A_0)
{
case TokenKind3.Kind61:
case TokenKind3.Kind62:
return true;
default:
return false;
}
}

public static string ResolveCategoryName(AlignmentKind5 A_0, int A_1)
{
switch (A_0)
{
case AlignmentKind5.Kind0:
return "";
case AlignmentKind5.Kind1:
return "";
case AlignmentKind5.Kind2:
return "";
case AlignmentKind5.Kind3:
return "";
case AlignmentKind5.Kind4:
return "";
case AlignmentKind5.Kind5:
return "";
case AlignmentKind5.Kind6:
return "";
case AlignmentKind5.Kind7:
return "";
case AlignmentKind5.Kind8:
return "";
case AlignmentKind5.Kind9:
return "";
case AlignmentKind5.Kind10:
return "";
}
return "";
}

public static double PixelsToCentimeters(double A_0)
{
return A_0 / 96.0 * 2.54;
}

internal static string FormatScaledValue(double A_0, int A_1)
{
return DoubleToString(Math.Round(A_1 / A_0, 4)) + "";
}

public static int ScaleToPixels(Workbook2 A_0, double A_1)
{
return (int)(A_0.GetDpi() * A_1 + 0.5);
}

public static double PixelsToPoints(Workbook2 A_0, int A_1)
{
return A_1 * 72f / A_0.GetDpi();
}

public static int PointsToPixels(Workbook2 A_0, double A_1)
{
return (int)(A_1 * A_0.GetDpi() / 72.0 + 0.5);
}

public static double PointsToCentimeters(Workbook2 A_0, double A_1)
{
double pixels=A_1 * A_0.GetDpi() / 72.0 + 0.5;
return pixels / 96.0 * 2.54;
}

public static double CentimetersToPoints(Workbook2 A_0, double A_1)
{
int pixels=(int)(A_1 * 96.0 / 2.54);
return PixelsToPoints(A_0, pixels);
}

public static double CentimetersToPixels(Workbook2 A_0, double A_1)
{
int pixels=(int)(A_1 * 96.0 / 2.54);
return pixels;
}

public static double CentimetersToInches(double A_0)
{
return A_0 / 2.54;
}

public static double InchesToCentimeters(double A_0)
{
return A_0 * 2.54;
}

public static string FormatTwoDecimals(double A_0)
{
return ((int)((A_0 + 0.005) * 100.0) / 100.0).ToString();
}

#if MELLARIO_HELPER_UNUSED // called only by out WorksheetXmlWriter.2 (its drawing shape, not the built shared-formula record SharedFormulaRecord2; twin SpreadsheetHelpers.FormatVersionNumber(StyledCell))
public static string FormatVersionString(SharedFormulaRecord2 A_0)
{
int major=A_0.GetMetrics().GetMajor();
int minor=A_0.GetMinor();
return major.ToString() + "" + minor.ToString();
}
#endif

public static string ErrorClassToText(ErrorClass A_0)
{
switch (A_0)
{
case ErrorClass.Kind0:
return "";
case ErrorClass.Kind1:
return "";
case ErrorClass.Kind2:
return "";
case ErrorClass.Kind3:
return "";
case ErrorClass.Kind4:
return "";
case ErrorClass.Kind5:
return "";
case ErrorClass.Kind6:
return "";
}
return "";
}

public static string OperatorKindToText(ShapeKind6 A_0)
{
switch (A_0)
{
case ShapeKind6.Kind0:
return "";
case ShapeKind6.Kind1:
return "";
case ShapeKind6.Kind2:
return "";
case ShapeKind6.Kind3:
return "";
case ShapeKind6.Kind4:
return "";
case ShapeKind6.Kind5:
return "";
case ShapeKind6.Kind6:
return "";
case ShapeKind6.Kind7:
return "";
case ShapeKind6.Kind8:
return "";
case ShapeKind6.Kind9:
return "";
case ShapeKind6.Kind10:
return "";
case ShapeKind6.Kind11:
return "";
case ShapeKind6.Kind12:
return "";
case ShapeKind6.Kind13:
return "";
case ShapeKind6.Kind14:
return "";
case ShapeKind6.Kind15:
return "";
}
return "";
}

#if MELLARIO_HELPER_UNUSED // called by no file (twins SpreadsheetHelpers.ParseSectionKind/ParseAlignment)
public static CellFieldKind ParseOperatorSymbol(string A_0)
{
if (A_0 == null)
return CellFieldKind.Kind3;
if (A_0 == "")
return CellFieldKind.Kind2;
if (A_0 == "")
return CellFieldKind.Kind3;
if (A_0 == "")
return CellFieldKind.Kind0;
return CellFieldKind.Kind3;
}

internal static CompareKind ParseCompareKind(string A_0)
{
if (A_0 == null)
return CompareKind.Kind3;
if (A_0 == "")
return CompareKind.Kind0;
if (A_0 == "")
return CompareKind.Kind1;
if (A_0 == "")
return CompareKind.Kind2;
return CompareKind.Kind3;
}
#endif

public static string NormalizeSheetName(string A_0)
{
A_0=A_0.Replace('.', '!');
string[] parts=A_0.Split(':');
if (parts.Length != 2)
return A_0;
if (parts[0] == parts[1])
return parts[0];
return A_0;
}
}
