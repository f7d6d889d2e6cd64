/*
 * Builds the sheet prefix text for a formula reference from an extern-sheet entry, and decodes
 * 16-bit and 8-bit values that may be stored relative to a base. FormatExternalReference reads the
 * entry's ColumnIndex, RowIndex and SheetIndex as book index, first sheet and last sheet. For an
 * external book it builds a quoted '[book]tab' form, and for the internal book it names one sheet
 * or a first:last range. Both branches return "#REF!" when the first sheet index is out of range.
 * The two read helpers do not depend on it.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Formats sheet and external workbook references used in formulas.
/// </summary>
internal class ExternalReferenceFormatter
{
    internal static String FormatExternalReference(int refIndex, WorkbookContext book, int mode, Hashtable bookIndexes)
    {
        CellAddress xti = book.GetExternSheets().GetEntry(refIndex);
        int iSup = xti.ColumnIndex;
        int iFirst = xti.RowIndex;
        int iLast = xti.SheetIndex;
        // Any book index other than the internal one means an external workbook.
        if (iSup != book.GetInternalBookIndex())
        {
            StringBuilder sb = new StringBuilder();
            Hyperlink3 supbook = book.GetExternalBooks().GetBook(iSup);
            if (supbook.SubAddresses() == null || iFirst < 0 || iFirst >= supbook.SubAddresses().Length)
            {
                return "#REF!";
            }
            String tabName = supbook.SubAddresses()[iFirst];
            sb.Append('\'');
            // Mode 1 writes the book's entry from bookIndexes in place of its path.
            if (mode == 1)
            {
                sb.Append('[');
                sb.Append(bookIndexes[iSup]);
            }
            else
            {
                String path = supbook.FormatAddress(book.GetWorkbook());
                // The bracket goes after the last backslash so the folder stays outside it, for
                // example C:\a\b.xls becomes C:\a\[b.xls.
                int iSlash = path.LastIndexOf('\\');
                if (iSlash != -1)
                {
                    sb.Append(path.Substring(0, iSlash + 1));
                    sb.Append('[');
                    sb.Append(path.Substring(iSlash + 1));
                }
                else if (path.Length > 2 && path[1] == ':')
                {
                    sb.Append(path.Substring(0, 3));
                    sb.Append('[');
                    sb.Append(path.Substring(3));
                }
                else
                {
                    sb.Append('[');
                    sb.Append(path);
                }
            }
            sb.Append(']');
            sb.Append(tabName);
            sb.Append('\'');
            return sb.ToString();
        }

        if (iFirst < 0 || iFirst >= book.Count)
        {
            return "#REF!";
        }
        String strRet = book.GetSheet(iFirst).GetName();
        if (iFirst != iLast)
        {
            strRet = strRet + ":" + book.GetSheet(iLast).GetName();
        }
        // A name that contains a quote is wrapped and its quotes are doubled, so O'k becomes
        // 'O''k'. This branch returns before the named-range check.
        if (strRet.IndexOf('\'') != -1)
        {
            strRet = "'" + strRet.Replace("\'", "\'\'") + "'";
            return strRet;
        }
        // A name that IsValidNamedRange accepts is also wrapped in quotes.
        if (SpreadsheetUtilities.IsValidNamedRange(strRet))
        {
            strRet = "'" + strRet + "'";
        }
        return strRet;
    }

    internal static int ReadRelativeInt16(byte[] data, int offset, int baseValue, byte flags)
    {
        // Flag bit 0x80 selects relative mode. Without it, the raw unsigned value is returned.
        if ((flags & 0x80) == 0)
        {
            return BitConverter.ToUInt16(data, offset);
        }
        int value = BitConverter.ToInt16(data, offset) + baseValue;
        // Sums above 65535 wrap: a base of 65530 plus 10 gives 65540, which becomes 4.
        if (value > 65535)
        {
            value = value - 65535 - 1;
        }
        return value;
    }

    internal static int ReadRelativeByte(byte[] data, int offset, int baseValue, byte flags)
    {
        // Flag bit 0x40 selects relative mode for the byte, and a sum above 255 wraps, so 250 plus
        // a base of 10 yields 4.
        if ((flags & 0x40) == 0)
        {
            return data[offset] & 0xFF;
        }
        int value = (data[offset] & 0xFF) + baseValue;
        if (value > 255)
        {
            value = value - 255 - 1;
        }
        return value;
    }
}
