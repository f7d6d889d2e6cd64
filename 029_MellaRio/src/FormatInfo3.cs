/*
 * Holds the formatting of one pivot field item: an options bit word, alignment, font index, number
 * format and format code, a name and two indents, with helpers to test and set option bits. A new
 * instance starts from fixed defaults, and CopyFrom overwrites its values with another instance's.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Converter.Spreadsheet.helper_classes;

internal partial class UnitInfo
{
    internal ushort options;
    internal byte alignment;
    internal byte fontIndex;
    internal short numberFormat;
    internal string formatCode;
    internal PivotField2 owner;
    internal string name;
    internal short leftIndent;
    internal short rightIndent;
    internal UnitInfo(PivotField2 sheet)
    {
        owner = sheet;
        options = 5150;
        fontIndex = 10;
        leftIndent = -1;
        rightIndent = -1;
    }
    internal string FormatCode
    {
        get { return formatCode; }
        set { formatCode = value; }
    }
    /// <summary>
    /// owner is not copied, so the instance stays bound to its own pivot field; the owner chain is
    /// dereferenced here, so a null owner throws NullReferenceException.
    /// </summary>
    internal void CopyFrom(UnitInfo other)
    {
        options = other.options;
        alignment = other.alignment;
        name = other.name;
        numberFormat = other.numberFormat;
        formatCode = other.formatCode;
        fontIndex = other.fontIndex;
        owner.sheet.owner.Cells();
        leftIndent = other.leftIndent;
        rightIndent = other.rightIndent;
    }
    /// <summary>
    /// Returns true if any bit of option is set, so a two-bit mask matches when only one of its
    /// bits is on.
    /// </summary>
    internal bool HasOption(int option)
    {
        return (options & option) != 0;
    }
    internal void SetOption(bool value, int option)
    {
        // Clears the bits first so that false turns them off; for example, options 0x0005 with
        // option 0x0004 and value false gives 0x0001.
        options &= (ushort)~option;
        options |= (ushort)(value ? option : 0);
    }
    internal short RightIndent
    {
        get { return rightIndent; }
    }
    internal short LeftIndent
    {
        get { return leftIndent; }
    }
}
