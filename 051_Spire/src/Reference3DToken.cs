/// <summary>
/// A formula token for a cell reference that carries a sheet index. It is filled either from text
/// or from a byte buffer, and it can be written back to bytes or to text. Text goes through
/// ParseReference, which splits the range with RangePattern and then resolves the sheet name to a
/// position in the sheet list reached through workSheet.ajt. Serialization resolves that index
/// again from the stored name before writing it. Text output adds the worksheet's name in front
/// when a worksheet is attached.
/// </summary>
internal class Reference3DToken : sprat
{
    static Reference3DToken()
    {
    regexOptions = System.Text.RegularExpressions.RegexOptions.Compiled;
    // Each side of the colon needs one to three non-digits and then at least two digits, so
    // "AB12:CD34" matches and "A1:B2" does not.
    RangePattern = new System.Text.RegularExpressions.Regex("(\\D{1,3}[0-9]{1,7}[0-9]+):(\\D{1,3}[0-9]{1,7}[0-9]+)", regexOptions);
    }

    private static System.Text.RegularExpressions.RegexOptions regexOptions;
    public static readonly System.Text.RegularExpressions.Regex RangePattern;
    public Reference3DToken( Spire.DataExport.XLS.WorkSheet sheet , Spire.DataExport.XLS.Formula.FormulaTokenCode tokenCode ) : base(tokenCode, 7)
    {
    // The worksheet may be null, which skips both sheet resolution and the name prefix.
    workSheet = sheet;
    }

    private Spire.DataExport.XLS.WorkSheet workSheet ;
    public static bool IsReference3D( byte code )
    {
    // Only the three Ref3d codes return true, and every other byte returns false.
    switch (((Spire.DataExport.XLS.Formula.FormulaTokenCode)code))
        {
    case Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d1:
    case Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d2:
    case Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d3:
    return true;
    }
        return false;
    }

    private ushort sheetIndex ;
    internal ushort SheetIndex
    {
        get
        {
            return sheetIndex;
        }
    }

    public override void a( object[] values )
    {
    ParseReference(values[0] as string);
    }

    public override void a( byte[] data , int offset )
    {
    // Reads six bytes from the offset in this order: a two-byte sheet index, a two-byte lx, then
    // one byte each for ly and lz, all in platform byte order.
    sheetIndex = System.BitConverter.ToUInt16(data, offset);
    lx = System.BitConverter.ToUInt16(data, offset + 2);
    ly = data[offset + 4];
    lz = data[offset + 5];
    }

    public override byte[] b( )
    {
    byte[] bytes;
    // Writes indexes 0 through 6, so a length from e() below 7 would throw.
    bytes = new byte[base.e()];
    bytes[0] = n();
    // When no sheet name was parsed or nothing matches, the index already held is kept.
    this.UpdateSheetIndex(sheetName);
    System.BitConverter.GetBytes(sheetIndex).CopyTo(bytes, 1);
    System.BitConverter.GetBytes(lx).CopyTo(bytes, 3);
    bytes[5] = this.d();
    bytes[6] = lz;
    return bytes;
    }

    public override string a( )
    {
    int key;
    key = 6;
    if (workSheet != null)
    {
    // Only the base text is returned when no worksheet is attached.
    return workSheet.SheetName + Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", key) + base.a();
    }
    return base.a();
    }

    string sheetName;
    private void ParseReference( string reference )
    {
    System.Text.RegularExpressions.Match match;
    string first;
    string last;
    int key;
    key = 19;
    // A null reference, for example when values[0] is not a string, makes Match throw. A failed
    // match instead gives empty group values.
    match = RangePattern.Match(reference);
    sheetName = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", key)].Value;
    first = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", key)].Value;
    last = match.Groups[Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", key)].Value;
    this.a(first, last);
    this.UpdateSheetIndex(sheetName);
    }

    private void UpdateSheetIndex( string name )
    {
    int index;
    if (workSheet == null) {
    return;
    }
    if (workSheet.ajt==null) {
    return;
    }
    // Counts sheets in enumeration order and stops at the first case-sensitive name match, so the
    // third sheet gives index 2. With no match, sheetIndex and ajb stay unchanged.
    index = 0;
    System.Collections.IEnumerator sheets;
    sheets = workSheet.ajt.Sheets.GetEnumerator();
    try
    {
    while (sheets.MoveNext())
    {
    Spire.DataExport.XLS.WorkSheet sheet;
    sheet = (Spire.DataExport.XLS.WorkSheet)sheets.Current;
    if (sheet.SheetName.Equals(name))
    {
    sheetIndex=(ushort)index;
    workSheet.ajt.ajb = true;
    return;
    }
    index++;
    }
    }
    finally
    {
    // Disposes the enumerator when it supports IDisposable, as foreach would.
    System.IDisposable disposable;
    disposable = sheets as System.IDisposable;
    if (disposable != null)
    {
    disposable.Dispose();
    }
    }
    }
}
