/*
 * Area3dToken represents a formula token that points at a cell or range on a named sheet. Its
 * reference text is parsed with SheetNamePattern, and the sheet name is turned into a sheet index
 * by searching the owning worksheet's sheet list. It can also be read from and written to a byte
 * layout: the code byte, then a two-byte sheet index, then eight bytes of row, column and flag
 * data. ParseArguments or ReadFrom fills the token, and Serialize then writes it out.
 */
using System;
using System.Text.RegularExpressions;
using Spire.DataExport.XLS.Formula;
class Area3dToken : ReferenceToken
{
    //===============================================================
    // Fields
    //===============================================================
    static readonly RegexOptions regexOptions;
    /// <summary>
    /// Groups: Sheet1 and an optional :Sheet2, then "!", an optional Ref1 and an optional :Ref2.
    /// For "Jan:Mar!$A$1:C10" this gives Sheet1 "Jan", Sheet2 "Mar", Ref1 "$A$1" and Ref2 "C10".
    /// </summary>
    public static readonly Regex SheetNamePattern;
    /// <summary>
    /// Zero-based position in workSheet.dsb.Sheets. It is set by ReadFrom or by ResolveSheetIndex.
    /// </summary>
    ushort sheetIndex;
    string sheetName;
    /// <summary>
    /// Owning worksheet, used only to reach the sheet list. When it is null, names are never
    /// resolved and sheetIndex keeps its current value.
    /// </summary>
    Spire.DataExport.XLS.WorkSheet workSheet;
    //===============================================================
    // Properties
    //===============================================================
    // Internal
    //===============================================================
    internal ushort SheetIndex
    {
        get
        {
            return sheetIndex;
        }
    }
    //===============================================================
    // Constructor
    //===============================================================
    public Area3dToken(
        Spire.DataExport.XLS.WorkSheet ae_WorkSheet, FormulaTokenCode ae_Code)
        : base(ae_Code, 11)
    {
        // The value 11 passed to the base matches the serialized length: 1 code byte, 2 index
        // bytes and 8 reference bytes.
        workSheet = ae_WorkSheet;
    }
    //===============================================================
    public static bool IsArea3dCode(byte code)
    {
        // The byte is cast to the enum, so only the three Area3d codes return true and any other
        // value returns false.
        switch ((FormulaTokenCode)code)
        {
            case FormulaTokenCode.Area3d1:
            case FormulaTokenCode.Area3d2:
            case FormulaTokenCode.Area3d3:
                return true;
        }
        return false;
    }
    public override void ParseArguments(
        object[] arguments)
    {
        // If arguments[0] is not a string, null reaches Regex.Match, which throws
        // ArgumentNullException.
        ParseReference(
            arguments[0] as string);
    }
    public override void ReadFrom(byte[] data,
        int offset)
    {
        // The offset points just past the code byte. Bytes 0–1 hold the sheet index, 2–3 the row,
        // 4–5 the column, and 6–9 the four single-byte fields inherited from the base class.
        sheetIndex = BitConverter.ToUInt16(data,
            offset);

        row = BitConverter.ToUInt16(
            data, offset + 2);
        column = BitConverter.ToUInt16(
            data, offset + 4);
        level = data[
            offset + 6];
        firstFlags = data[
            offset + 7];
        depth = data[
            offset + 8];
        secondFlags = data[
            offset + 9];
    }
    //===============================================================
    public override byte[] Serialize()
    {
        #region Variables
        byte[] source, result;
        #endregion

        source = base.Serialize2();

        // The result has the full token length. Byte 0 is the code, bytes 1–2 are left free for
        // the sheet index, and bytes 3–10 hold the reference.
        result = new byte[base.DataSize()];

        result[0] = source[0];

        // Moves the eight reference bytes from source position 1 to result position 3, which
        // leaves room for the sheet index.
        Array.Copy(source, 1, result, 3, 8);

        // Tokens built by ReadFrom keep sheetName null, so their index is written back unchanged.
        // Parsed tokens look up the name again against the current sheet list.
        if (sheetName != null)
        {
            this.ResolveSheetIndex(sheetName);
        }

        // Writing the index last fills the gap left at bytes 1–2.
        BitConverter.GetBytes(sheetIndex).CopyTo(result, 1);

        return result;
    }
    public override string ToString()
    {
        return sheetName + "" +
            base.ToFormulaString();
    }
    //===============================================================
    private void ParseReference(string text)
    {
        #region Variables
        Match match;
        string lastSheet, firstRef, workbookFlag, lastRef;
        #endregion
        // The pattern is not anchored. If nothing matches, every group Value is an empty string,
        // so sheetName becomes "" rather than null.
        match = SheetNamePattern.Match(text);

        sheetName = match.Groups["Sheet1"].Value;
        lastSheet = match.Groups["Sheet2"].Value;

        firstRef = match.Groups["Ref1"].Value;
        workbookFlag = match.Groups["WBKFlag"].Value;
        lastRef = match.Groups["Ref2"].Value;

        // The second sheet name and the workbook flag go to the base class along with both cell
        // references.
        this.Assign(firstRef,
            lastRef, lastSheet, workbookFlag);

        this.ResolveSheetIndex(sheetName);
    }
    private void ResolveSheetIndex(string name)
    {
        #region Variables
        int index;
        #endregion
        // With no worksheet there is no sheet list to search.
        if (workSheet == null)
        {
            return;
        }

        index = 0;

        foreach (Spire.DataExport.XLS.WorkSheet sheet in
            workSheet.dsb.Sheets)
        {
            // The comparison is case-sensitive and ordinal. If no sheet matches, sheetIndex is
            // left as it was.
            if (sheet.SheetName.Equals(name))
            {
                sheetIndex = (ushort)index;
                // Sets a flag on the sheet list's owner whenever a name resolves.
                workSheet.dsb.dmm = true;
                return;
            }

            index++;
        }
    }
    //===============================================================
    // Static Constructor
    //===============================================================
    static Area3dToken()
    {
        regexOptions = RegexOptions.Compiled;

        // The workbook group sits inside an optional lookahead, so "[1]" is captured but not
        // consumed. For "[1]Data!A1", Sheet1 is therefore "[1]Data".
        SheetNamePattern = new Regex(
            @"(?=\[(?<WBKFlag>[\d]+)\])?(?<Sheet1>[\s\S]+?)(:(?<Sheet2>[\s\S]+?))?" +
                @"!(?<Ref1>[\$]?[A-Za-z]{1,2}[\$]?\d{1,5})?(:(?<Ref2>[\$]?[A-Za-z]{1,2}[\$]?\d{1,5})?)?",
                    regexOptions);
    }
}
