using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Converter.Spreadsheet.helper_classes;

internal class FormatInfo3
{
    internal ushort options;
    internal byte alignment;
    internal byte fontIndex;
    internal short numberFormat;
    internal string formatCode;
    internal SheetEntry owner;
    internal string name;
    internal short leftIndent;
    internal short rightIndent;
    internal FormatInfo3(SheetEntry sheet)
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
    internal void CopyFrom(FormatInfo3 other)
    {
        options = other.options;
        alignment = other.alignment;
        name = other.name;
        numberFormat = other.numberFormat;
        formatCode = other.formatCode;
        fontIndex = other.fontIndex;
        owner.akdr.akdi.zql();
        leftIndent = other.leftIndent;
        rightIndent = other.rightIndent;
    }
    internal bool HasOption(int option)
    {
        return (options & option) != 0;
    }
    internal void SetOption(bool value, int option)
    {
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
