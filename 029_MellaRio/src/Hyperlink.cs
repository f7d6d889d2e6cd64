/*
 * Holds one hyperlink's address, display text, screen tip, position and raw bytes, and reaches its
 * worksheet through the owning RangeCollection's OwnerSheet. Setting display text writes into the
 * cell at the position's first X and Y, then gives that cell a link look built from the sheet's
 * default font. ValidateAddress sorts the address into codes -1, 0, 1 or 2. ResolveTarget finds
 * the cell that a sheet!cell address or a defined name points to. The value members are getter and
 * setter method overload pairs rather than properties.
 */
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class Hyperlink
{
    private RangeCollection owner;

    private bool isHidden;

    private bool isLinked;

    private string address;

    private string displayText;

    private RangeBounds position;

    private string screenTip;

    private byte[] rawData;

    internal Hyperlink(RangeCollection collection, RangeBounds bounds)
    {
        owner = collection;
        position = bounds;
    }

    internal Hyperlink()
    {
    }

    internal bool IsHidden()
    {
        return isHidden;
    }

    internal void IsHidden(bool value)
    {
        isHidden = value;
    }

    internal bool IsLinked()
    {
        return isLinked;
    }

    internal void IsLinked(bool value)
    {
        isLinked = value;
    }

    public string Address()
    {
        return address;
    }

    public void Address(string value)
    {
        address = value;
    }

    public string DisplayText()
    {
        return displayText;
    }

    /// <summary>
    /// Always stores the text, but only a blank or string cell is overwritten; the link formatting
    /// is applied whatever the cell holds. It reads owner.OwnerSheet, so owner must be set, and the
    /// parameterless constructor leaves it null.
    /// </summary>
    public void DisplayText(string value)
    {
        displayText = value;
        Worksheet2 sheet = owner.OwnerSheet;
        if (sheet != null)
        {
            Allocator cells = sheet.Context();
            Cell cell = cells.GetCellFlagged(position.FirstX, position.FirstY, false);
            FillMode3 kind = cell.ValueKind2();
            if (kind == FillMode3.Blank || kind == FillMode3.String)
            {
                cell.ParseAndSetText(value);
            }
            // Link look: the sheet's default font name and size, not bold or italic, blue with a
            // single underline, handed to cell.CompareKey.
            FontInfo2 defaultFont = sheet.Records().rid();
            CellFormat7 format = cell.CreateCellRange();
            format.Rules().SetName(defaultFont.FontName());
            format.Rules().SetIntegerSize(defaultFont.IntegerSize());
            format.Rules().SetIsBold(false);
            format.Rules().SetIsItalic(false);
            format.Rules().SetColor(Color.Blue);
            format.Rules().SetUnderlineKind(MellaRio.FontUnderlineType.Single);
            cell.CompareKey(format);
        }
    }

    /// <summary>
    /// Unlike DisplayText, a cell that already holds a string wins and its text is read back into
    /// displayText. A blank cell receives the value, and any other kind leaves displayText
    /// unchanged.
    /// </summary>
    internal void UpdateCellText(string value)
    {
        Worksheet2 sheet = owner.OwnerSheet;
        if (sheet != null)
        {
            Allocator cells = sheet.Context();
            Cell cell = cells.GetCellFlagged(position.FirstX, position.FirstY, false);
            FillMode3 kind = cell.ValueKind2();
            if (kind == FillMode3.Blank)
            {
                cell.ParseAndSetText(value);
                displayText = value;
            }
            else if (kind == FillMode3.String)
            {
                displayText = cell.DisplayText();
            }
            FontInfo2 defaultFont = sheet.Records().rid();
            CellFormat7 format = cell.CreateCellRange();
            format.Rules().SetName(defaultFont.FontName());
            format.Rules().SetIntegerSize(defaultFont.IntegerSize());
            format.Rules().SetIsBold(false);
            format.Rules().SetIsItalic(false);
            format.Rules().SetColor(Color.Blue);
            format.Rules().SetUnderlineKind(MellaRio.FontUnderlineType.Single);
            cell.CompareKey(format);
        }
    }

    /// <summary>
    /// Stores the text without touching any cell.
    /// </summary>
    internal void AssignDisplayText(string value)
    {
        displayText = value;
    }

    public RangeBounds Position()
    {
        return position;
    }

    internal void Position(RangeBounds value)
    {
        position = value;
    }

    public string ScreenTip()
    {
        return screenTip;
    }

    public void ScreenTip(string value)
    {
        screenTip = value;
    }

    /// <summary>
    /// Clones the position so the two links do not share bounds. The hidden and linked flags, raw
    /// data and owner are not copied.
    /// </summary>
    internal void CopyFrom(Hyperlink source)
    {
        address = source.address;
        position = RangeBounds.Clone(source.position);
        screenTip = source.screenTip;
        displayText = source.displayText;
    }

    /// <summary>
    /// Keeps this link's own position and copies only the text fields.
    /// </summary>
    internal void CopyFieldsWithoutPosition(Hyperlink source)
    {
        address = source.address;
        screenTip = source.screenTip;
        displayText = source.displayText;
    }

    /// <summary>
    /// Sets the first X to first and pulls the last X back by offset, so bounds 5..10 with
    /// MoveTo(2, 3) become 2..7.
    /// </summary>
    internal void MoveTo(int first, int offset)
    {
        position.FirstX = first;
        position.LastX -= offset;
    }

    /// <summary>
    /// Shifts both ends back, so bounds 5..10 with offset 2 become 3..8.
    /// </summary>
    internal void OffsetBy(int offset)
    {
        position.FirstX -= offset;
        position.LastX -= offset;
    }

    internal byte[] RawData()
    {
        return rawData;
    }

    internal void RawData(byte[] value)
    {
        rawData = value;
    }

    /// <summary>
    /// Returns -1 for a null or empty address and 0 from the prefix and pattern checks. The later
    /// checks return 1, or 2 when a sheet or defined name is found or a plain sheet!ref form is
    /// seen.
    /// </summary>
    internal int ValidateAddress(WorkbookContext workbook)
    {
        if (address == null || address == "")
        {
            return -1;
        }
        string text = address.ToLower();
        if (text.StartsWith(""))
        {
            return 0;
        }
        if (text.StartsWith(""))
        {
            return 0;
        }
        if (text.StartsWith(""))
        {
            return 0;
        }
        if (text.StartsWith(""))
        {
            return 0;
        }
        // A colon as the second character, as in a drive path like c:\x, gives 1.
        if (text.Length > 1 && text[1] == ':')
        {
            return 1;
        }
        if (text.StartsWith(""))
        {
            return 1;
        }
        Match match = Regex.Match(text, "", RegexOptions.IgnoreCase);
        if (match.Success)
        {
            return 0;
        }
        // In the sheet!ref form, more than one '!' gives 1. Only a sheet part holding \, / or # is
        // looked up, after its quotes are stripped; any other sheet part gives 2 without a lookup.
        if (address.IndexOf("!") != -1)
        {
            string[] parts = address.Split('!');
            if (parts.Length != 2)
            {
                return 1;
            }
            string sheetName = parts[0];
            if (sheetName.IndexOf('\\') != -1 || sheetName.IndexOf('/') != -1 || sheetName.IndexOf("#") != -1)
            {
                sheetName = sheetName.Trim('\'');
                if (SpreadsheetUtilities.ContainsSheetName(workbook, sheetName))
                {
                    return 2;
                }
                return 1;
            }
            return 2;
        }
        // Trims quotes from the stored address itself, so the field stays changed after this call.
        // The trimmed text must equal a defined name's text exactly, case-sensitively, to give 2.
        address = address.Trim('\'');
        for (int i = 0; i < workbook.Names().Count; i++)
        {
            CellRecord name = workbook.Names().GetAt(i);
            if (name.Text().Equals(address))
            {
                return 2;
            }
        }
        return 1;
    }

    /// <summary>
    /// Tries a sheet!cell address first, then falls back to a defined name matching the address as
    /// stored, not lowered. Returns null when neither yields a cell.
    /// </summary>
    internal Cell ResolveTarget(Worksheet2 sheet, Hashtable cache)
    {
        string text = Address().ToLower();
        if (text.IndexOf("") != -1)
        {
            string[] parts = text.Split('!');
            if (parts[1] != null && parts[1] != "" && parts[1].IndexOf("") == -1 && SpreadsheetUtilities.IsValidCellAddress(parts[1]))
            {
                string sheetName = parts[0];
                // A quoted sheet name loses its first and last characters, so 'Data' becomes Data.
                if (sheetName[0] == '\'')
                {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }
                Worksheet2 target = sheet.Records().FindSheet(sheetName);
                if (target != null)
                {
                    // Any failure while parsing or fetching the cell is swallowed, and the
                    // named-range lookup below is tried instead.
                    try
                    {
                        parts[1] = parts[1].Replace("", "");
                        int row;
                        int column;
                        FormatDetector.ParseCellAddress(parts[1], out row, out column);
                        return target.Context().GetCellFlagged(row, column, false);
                    }
                    catch
                    {
                    }
                }
            }
        }
        CellRecord namedRange = sheet.Records().Names().Find(address);
        if (namedRange == null)
        {
            return null;
        }
        CellRange6[] ranges = namedRange.GetRanges;
        if (ranges == null || ranges.Length == 0)
        {
            return null;
        }
        // Only the name's first range is used, and its sheet index comes from
        // SheetData().RowCount().
        CellRange6 range = ranges[0];
        int index = range.SheetData().RowCount();
        return sheet.Records().GetSheet(index).Context().GetCellFlagged(range.FirstColumn, range.FirstRow, false);
    }
}
