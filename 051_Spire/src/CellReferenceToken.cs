/// <summary>
/// Models a formula operand pointing at one cell: a row, a column and a Flags byte whose bits 128
/// and 64 mark the row and column as relative. Text comes in through LoadFromArguments, which
/// splits a reference with ReferenceRegex and strips a leading '$' from each part to clear that
/// part's flag. ToFormulaString rebuilds the text as column then row. ReadFromBytes and ToBytes
/// move the same three values to and from a 5-byte token. The static helpers check text against the
/// regexes and against the column range 0–255 and the row range 0–65536.
/// </summary>
internal class CellReferenceToken : FormulaTokenBase {
 public const byte ColumnRelativeFlag = 64;
 public const byte RowRelativeFlag = 128;
 private static System.Text.RegularExpressions.RegexOptions DefaultRegexOptions;
 public static readonly System.Text.RegularExpressions.Regex CellRegex;
 public static readonly System.Text.RegularExpressions.Regex ReferenceRegex;
 public static readonly char AbsoluteMarker;
 /// <summary>
 /// Set by a ushort cast in ParseRowPart, so the value is not range-checked here; IsValidReference
 /// does the checks.
 /// </summary>
 protected ushort RowCode;
 protected byte ColumnCode;
 protected byte Flags;
 public ushort Row {
	get { return RowCode; }
 }
 public byte Column {
	get { return ColumnCode; }
 }
 public bool RowRelative {
	get { return CellAddress.HasAnyFlag((ushort) Flags, (ushort) RowRelativeFlag); }
	set { Flags = CellAddress.SetOrClearFlags(Flags, RowRelativeFlag, value); }
 }
 public bool ColumnRelative {
	get { return CellAddress.HasAnyFlag((ushort) Flags, (ushort) ColumnRelativeFlag); }
	set { Flags = CellAddress.SetOrClearFlags(Flags, ColumnRelativeFlag, value); }
 }
 protected CellReferenceToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code, int size) : base(code, size, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand) {
 }
 public CellReferenceToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code) : base(code, 5, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand) {
 }
 public static bool IsValidReference(string reference) {
	System.Text.RegularExpressions.Match match = ReferenceRegex.Match(reference);
	// A match that covers only part of the string is rejected, so text with anything before or
	// after the reference fails.
	if (!match.Success || !(match.Value == reference))
	{
		return false;
	}
	return IsValidMatch(match);
 }
 private static bool IsValidMatch(System.Text.RegularExpressions.Match match) {
	string row = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 15)].Value;
	// A leading '$' only marks an absolute part, so it is removed before the text is converted to
	// an index.
	if (row[0] == AbsoluteMarker)
	{
		row = row.Remove(0, 1);
	}
	string column = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 15)].Value;
	if (column[0] == AbsoluteMarker)
	{
		column = column.Remove(0, 1);
	}
	// The column has to fit the single ColumnCode byte: index 255 passes and 256 fails.
	if (!IsByteRange(CellAddress.ColumnNameToIndex(column)))
	{
		return false;
	}
	return IsValidRowIndex(CellAddress.ToZeroBased(row));
 }
 public static bool IsAreaReference(string reference) {
	System.Text.RegularExpressions.Match match = ReferenceToken.CellReferencePattern.Match(reference);
	if (!match.Success)
	{
		return false;
	}
	return IsCellName(match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 16)].Value)
		&& IsCellName(match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 16)].Value);
 }
 public static bool IsValidRow(string row) {
	return IsValidRowIndex(NumberParser.ParseInt(row));
 }
 public static bool IsValidRowIndex(int row) {
	return row >= 0 && !(row > 65536);
 }
 public static bool IsByteRange(int value) {
	return value >= 0 && value <= 255;
 }
 public static bool IsCellName(string name) {
	return CellRegex.Match(name).Success;
 }
 public static byte ParseFlags(string reference) {
	return (byte) CellAddress.ColumnNameToIndex(ReferenceRegex.Match(reference).Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 18)].Value);
 }
 public static ushort ParseColumn(string reference) {
	return (ushort) CellAddress.ToZeroBased(ReferenceRegex.Match(reference).Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 15)].Value);
 }
 public override void LoadFromArguments(object[] arguments) {
	// A first argument that is not a string becomes null through the as cast.
	ParseReference(arguments[0] as string);
 }
 public override void ReadFromBytes(byte[] data, int offset) {
	// Reads a 4-byte body starting at offset: the row as two bytes in BitConverter's machine byte
	// order, then the column, then the flags.
	RowCode = System.BitConverter.ToUInt16(data, offset);
	ColumnCode = data[offset + 2];
	Flags = data[offset + 3];
 }
 public override byte[] ToBytes() {
	// Bytes 1–4 are overwritten below, which fits the size 5 given by the public constructor; byte
	// 0 keeps what base.Serialize wrote.
	byte[] bytes = base.Serialize();
	System.BitConverter.GetBytes(RowCode).CopyTo((System.Array) bytes, 1);
	bytes[3] = ColumnCode;
	bytes[4] = Flags;
	return bytes;
 }
 public override string ToFormulaString() {
	// Example: ColumnRelative false and RowRelative true give '$', then the column name, then the
	// one-based row text with no marker.
	string row = RowRelative
		? CellAddress.FormatOneBased((int) RowCode)
		: AbsoluteMarker + CellAddress.FormatOneBased((int) RowCode);
	string column = ColumnRelative
		? CellAddress.ColumnName((int) ColumnCode)
		: AbsoluteMarker + CellAddress.ColumnName((int) ColumnCode);
	return column + row;
 }
 private void ParseReference(string reference) {
	// Success is not checked, so callers must pass text the regex matches; on failure the captures
	// are empty and row[0] in ParseRowPart throws IndexOutOfRangeException.
	System.Text.RegularExpressions.Match match = ReferenceRegex.Match(reference);
	string row = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 4)].Value;
	string column = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 4)].Value;
	SetReference(row, column);
 }
 private void ParseRowPart(string row) {
	if (row[0] == AbsoluteMarker)
	{
		RowRelative = false;
		row = row.Substring(1);
	}
	else
	{
		RowRelative = true;
	}
	RowCode = (ushort) CellAddress.ToZeroBased(row);
 }
 private void ParseColumnPart(string column) {
	if (column[0] == AbsoluteMarker)
	{
		ColumnRelative = false;
		column = column.Substring(1);
	}
	else
	{
		ColumnRelative = true;
	}
	// The byte cast keeps only the low byte of the index, so indexes above 255 wrap here.
	ColumnCode = (byte) CellAddress.ColumnNameToIndex(column);
 }
 protected void SetReference(string row, string column) {
	ParseRowPart(row);
	ParseColumnPart(column);
 }
 static CellReferenceToken() {
	// Must run before the two Regex constructions, which read this value.
	DefaultRegexOptions = System.Text.RegularExpressions.RegexOptions.Compiled;
	CellRegex = new System.Text.RegularExpressions.Regex(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 1), DefaultRegexOptions);
	ReferenceRegex = new System.Text.RegularExpressions.Regex(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 1), DefaultRegexOptions);
	AbsoluteMarker = '$';
 }
}
