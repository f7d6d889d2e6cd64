/*
 * Turns RTF cell boundary keywords into cell formats and widths, decodes hex-escaped bytes into
 * text, and positions the reader inside a table before content is added. HandleCellBoundary
 * records each right edge in Cellx and a width into a per-row dictionary. It pops that dictionary
 * from cellFormatStack and pushes it back each time. AdjustMergedCellWidths later narrows the
 * merged cells of the last row to the space between neighbouring edges. DecodeHexEscape collects
 * bytes in pendingBytes and hands them to DecodePendingBytes, which runs the shared decoder. The
 * two PrepareTable overloads create or select the row and cell that becomes currentBody, and save
 * the outer body on bodyStack2 when a table is entered at depth zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Converters;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Narrows the merged cells of the last row so no width exceeds the gap between a cell's right
    /// edge and the previous cell's edge, dividing twip positions by 20 to get points. After a
    /// merge start, every Continue cell up to the end of the row is checked, not only those
    /// directly after it. Example: edges 720 and 2160 give (2160 - 720) / 20 = 72, so a stored
    /// width of 90 becomes 72 while 60 stays.
    /// </summary>
    private void AdjustMergedCellWidths()
    {
        TableCell tableCell = null;
        for (int i = 0; i < currentTable.LastRow.Cells.Count; i++)
        {
            if (currentTable.LastRow.Cells[i].CellFormat.HorizontalMerge == CellMerge.Start)
            {
                tableCell = currentTable.LastRow.Cells[i];
            }
            else
            {
                // Reset on every cell that does not start a merge, so the checks below run only
                // for merge starts.
                tableCell = null;
            }
            if (tableCell == null)
            {
                continue;
            }
            if (i == 0)
            {
                // The first cell has no left neighbour, so its whole edge counts and the width is
                // set outright: Cellx 1440 gives 72.
                tableCell.CellFormat.CellWidth = tableCell.CellFormat.Cellx / 20.0f;
            }
            else if ((tableCell.CellFormat.Cellx - currentTable.LastRow.Cells[i - 1].CellFormat.Cellx) / 20.0f < tableCell.CellFormat.CellWidth)
            {
                tableCell.CellFormat.CellWidth = (tableCell.CellFormat.Cellx - currentTable.LastRow.Cells[i - 1].CellFormat.Cellx) / 20.0f;
            }
            for (int c = i + 1; c < currentTable.LastRow.Cells.Count; c++)
            {
                if (currentTable.LastRow.Cells[c].CellFormat.HorizontalMerge == CellMerge.Continue
                    && (currentTable.LastRow.Cells[c].CellFormat.Cellx - currentTable.LastRow.Cells[c - 1].CellFormat.Cellx) / 20.0f < currentTable.LastRow.Cells[c].CellFormat.CellWidth)
                {
                    currentTable.LastRow.Cells[c].CellFormat.CellWidth = (currentTable.LastRow.Cells[c].CellFormat.Cellx - currentTable.LastRow.Cells[c - 1].CellFormat.Cellx) / 20.0f;
                }
            }
        }
    }

    /// <summary>
    /// Handles a cell's right-edge keyword: it parses the edge, stores the finished format under
    /// this cell's index and starts a fresh format for the next cell. Convert.ToInt32 throws
    /// FormatException for non-numeric text. cellFormatStack must hold a dictionary for the pop
    /// below.
    /// </summary>
    private void HandleCellBoundary(string token, string keyword, string parameter)
    {
        previousEdge = cellEdge;
        cellEdge = Convert.ToInt32(parameter);
        // Cellx is a short, so edges above 32767 do not keep their value.
        GetCurrentCellFormat().Cellx = (short)cellEdge;
        cellIndex2++;
        cellFormats = cellFormatStack.Pop();
        // A width is derived here only when no cell content has started. The edge difference is
        // passed to TwipsToPoints as text, for example 2880 - 1440 gives "1440".
        if (!isCellStarted)
        {
            if (cellFormats.Count > 0)
            {
                GetCurrentCellFormat().CellWidth = TwipsToPoints((cellEdge - previousEdge).ToString());
            }
            else
            {
                // The first format of a row measures from baseEdge instead of from the previous
                // edge.
                GetCurrentCellFormat().CellWidth = TwipsToPoints((cellEdge - baseEdge).ToString());
            }
        }
        // An index that is already present keeps its first format, so a repeated index does not
        // replace it.
        if (!cellFormats.ContainsKey(cellIndex2))
        {
            cellFormats.Add(cellIndex2, GetCurrentCellFormat());
        }
        // The dictionary goes back on the stack so the next boundary finds it on top.
        cellFormatStack.Push(cellFormats);
        // Each cell starts from a new format with zero padding and cleared border flags, so
        // settings from the finished cell do not carry over.
        SetCurrentCellFormat(new CellFormat());
        GetCurrentCellFormat().Paddings.All = 0f;
        hasPendingBorder = false;
        applyRightEdges = false;
        applyLeftEdges = false;
        applyFormatBorders = false;
        isCellStarted = false;
    }

    /// <summary>
    /// Turns a hex escape token into text. The two characters after the first are read as a hex
    /// byte, and any characters past the third are appended as literal text. Tokens shorter than
    /// three characters make Substring throw, and non-hex digits make int.Parse throw
    /// FormatException.
    /// </summary>
    private string DecodeHexEscape(string token)
    {
        string result = "";
        int num = token.Length;
        string text = token.Substring(1, 2);
        // The two hex characters are also tried as a group keyword, so only two-letter keys such
        // as "pn", "sp" or "sn" can match. This result is overwritten when bytes are decoded
        // below.
        result = GetGroupPrefix(text);
        if (token.StartsWith("") && text.ToLower() != "{\\line}")
        {
            int code = int.Parse(text, NumberStyles.HexNumber);
            pendingBytes.Add((byte)code);
            // A single high byte (128 to 254) in a bare three-character token is held back when
            // the value read by ReadImageTypeName also yields a hex number below 255. The method
            // then returns null and leaves the byte in pendingBytes, so it is decoded together
            // with the next escape's byte.
            if (code >= 128 && code < 255 && pendingBytes.Count == 1 && num == 3 && ReadImageTypeName().StartsWith(""))
            {
                int nextCode = int.Parse(ReadImageTypeName().Substring(2, 2), NumberStyles.HexNumber);
                if (nextCode < 255)
                {
                    return null;
                }
            }
            result = DecodePendingBytes(pendingBytes);
            // Cleared after decoding so the next escape starts a new byte sequence.
            pendingBytes.Clear();
        }
        else if (bookmarkName.StartsWith("{\\objdata"))
        {
            // Inside an objdata group the character comes from charCodeText instead of from the
            // hex byte.
            result = ((char)Convert.ToInt32(charCodeText)).ToString();
        }
        if (num > 3)
        {
            // Example: a five-character token keeps its last two characters and appends them after
            // the decoded part.
            result += token.Substring(3, num - 3);
        }
        return result;
    }

    /// <summary>
    /// Decodes the collected bytes into a string with the shared decoder, and an empty list gives
    /// an empty string. The character buffer is sized to the byte count. Each call passes flush as
    /// true, so the decoder keeps no partial sequence for a later call. The loop repeats until the
    /// decoder reports completion, appending the characters each call produces.
    /// </summary>
    private string DecodePendingBytes(List<byte> bytes)
    {
        StringBuilder stringBuilder = new StringBuilder();
        long count = bytes.Count;
        if (count > 0L)
        {
            byte[] array = bytes.ToArray();
            char[] array2 = new char[count];
            int num = 0;
            bool flag = false;
            while (!flag && num < array.Length)
            {
                int bytesUsed;
                int charsUsed;
                decoder.Convert(array, num, array.Length - num, array2, 0, array2.Length, true, out bytesUsed, out charsUsed, out flag);
                stringBuilder.Append(array2, 0, charsUsed);
                num += charsUsed;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Maps a keyword to the same keyword after an opening brace and a backslash, for example "sp"
    /// gives "{\sp". The lookup table is built on first use and kept in the shared
    /// KeywordTables.TokenTable165. A null key or a key missing from the table returns null. Keys
    /// match exactly, so case matters.
    /// </summary>
    private string GetGroupPrefix(string key)
    {
        string result = null;
        if (key != null)
        {
            if (KeywordTables.TokenTable165 == null)
            {
                KeywordTables.TokenTable165 = new Dictionary<string, int>(26)
                {
                    {
                        "pn",
                        0
                    },
                    {
                        "field",
                        1
                    },
                    {
                        "info",
                        2
                    },
                    {
                        "line",
                        3
                    },
                    {
                        "strike",
                        4
                    },
                    {
                        "plain",
                        5
                    },
                    {
                        "upr",
                        6
                    },
                    {
                        "par",
                        7
                    },
                    {
                        "keep",
                        8
                    },
                    {
                        "list",
                        9
                    },
                    {
                        "sp",
                        10
                    },
                    {
                        "sn",
                        11
                    },
                    {
                        "objemb",
                        12
                    },
                    {
                        "objname",
                        13
                    },
                    {
                        "objw",
                        14
                    },
                    {
                        "objh",
                        15
                    },
                    {
                        "maprow",
                        16
                    },
                    {
                        "mapcol",
                        17
                    },
                    {
                        "mapcell",
                        18
                    },
                    {
                        "objscalex",
                        19
                    },
                    {
                        "objscaley",
                        20
                    },
                    {
                        "objcrop",
                        21
                    },
                    {
                        "fname",
                        22
                    },
                    {
                        "fvalue",
                        23
                    },
                    {
                        "fontemb",
                        24
                    },
                    {
                        "objclass",
                        25
                    }
                };
            }
            // The table index selects the prefix in the switch, so both lists must stay in step. A
            // key added to only one of them either yields null or is never reached.
            if (KeywordTables.TokenTable165.TryGetValue(key, out var value))
            {
                result = value switch
                {
                    0 => "{\\pn", 
                    1 => "{\\field", 
                    2 => "{\\info", 
                    3 => "{\\line", 
                    4 => "{\\strike", 
                    5 => "{\\plain", 
                    6 => "{\\upr", 
                    7 => "{\\par", 
                    8 => "{\\keep", 
                    9 => "{\\list", 
                    10 => "{\\sp", 
                    11 => "{\\sn", 
                    12 => "{\\objemb", 
                    13 => "{\\objname", 
                    14 => "{\\objw", 
                    15 => "{\\objh", 
                    16 => "{\\maprow", 
                    17 => "{\\mapcol", 
                    18 => "{\\mapcell", 
                    19 => "{\\objscalex", 
                    20 => "{\\objscaley", 
                    21 => "{\\objcrop", 
                    22 => "{\\fname", 
                    23 => "{\\fvalue", 
                    24 => "{\\fontemb", 
                    25 => "{\\objclass", 
                    _ => null, 
                };
            }
        }
        return result;
    }

    /// <summary>
    /// Copies a fixed set of character and paragraph properties from source onto target, and
    /// properties outside this list keep the target's values. Nothing happens when either argument
    /// is null.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat2 source, CharacterFormat2 target)
    {
        if (source != null)
        {
            if (target != null)
            {
                target.BottomBorder = source.BottomBorder;
                target.IsStrike = source.IsStrike;
                target.LeftBorder = source.LeftBorder;
                target.IsCaps = source.IsCaps;
                target.ShadowState = source.ShadowState;
                target.BoldState = source.BoldState;
                target.Kerning = source.Kerning;
                target.IsBold = source.IsBold;
                target.IsLocked = source.IsLocked;
                target.TopBorder = source.TopBorder;
                target.IsItalic = source.IsItalic;
                target.FontName = source.FontName;
                target.FontSize = source.FontSize;
                target.ItalicState = source.ItalicState;
                target.HiddenState = source.HiddenState;
                target.SmallCapsState = source.SmallCapsState;
                target.LeftIndent = source.LeftIndent;
                target.Spacing = source.Spacing;
                target.IsFormatted = source.IsFormatted;
                target.FirstLineIndent = source.FirstLineIndent;
                target.CapsState = source.CapsState;
                target.StyleId = source.StyleId;
                target.Alignment = source.Alignment;
                target.RightIndent = source.RightIndent;
                target.SpaceBefore = source.SpaceBefore;
                target.StrikeState = source.StrikeState;
                target.UnderlineMode = source.UnderlineMode;
                target.HasShadow = source.HasShadow;
                target.HasOutline = source.HasOutline;
            }
        }
    }

    /// <summary>
    /// Widow control is turned off after clearing, so the result has it off whatever
    /// ClearFormatting leaves.
    /// </summary>
    private void ResetParagraphFormat(ParagraphFormat format)
    {
        format.ClearFormatting();
        DisableWidowControl(format);
    }

    private void DisableWidowControl(ParagraphFormat format)
    {
        format.IsWidowControl = false;
    }

    /// <summary>
    /// Makes sure the reader writes into a table cell before table content is added, then adjusts
    /// paragraph format for entering or leaving the table. An existing row hands over its last cell
    /// unless a new column is pending, in which case a cell is appended to the table's last row.
    /// With no row but an existing table, a new row with one cell is created.
    /// </summary>
    private void PrepareTable()
    {
        // Inside a header an item index of 0 is raised to 1 before TableContext reads it.
        if (inHeader && itemIndex == 0)
        {
            itemIndex = 1;
        }
        TableContext context = new TableContext(inHeader, itemIndex, lastItemIndex);
        // Captured before currentBody is switched below, so the body pushed on entering is the
        // container that held content before the table.
        Body body = ((currentBody != null) ? currentBody : GetOrCreateSection().Body);
        if (context.ShouldPrepare && context.State != PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                if (currentRow.Cells.Count > 0 && !isColumnPending)
                {
                    currentBody = currentRow.Cells.LastItem as TableCell;
                }
                else if (isColumnPending)
                {
                    if (currentTable != null)
                    {
                        currentCell = currentTable.LastRow.AddCell();
                    }
                    currentBody = currentCell;
                }
            }
            else if (currentTable != null)
            {
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }
        // The pending-column flag is consumed by this call whether or not a cell was added.
        if (isColumnPending)
        {
            isColumnPending = false;
        }
        switch (context.State)
        {
            case PrepareTableState.EnterTable:
                // Only the outermost table saves its container, and a body that is already a cell
                // is not pushed.
                if (context.NestingDepth == 0 && !(body is TableCell))
                {
                    bodyStack2.Push(body);
                }
                DisableWidowControl(context.Format);
                break;
            case PrepareTableState.LeaveTable:
                ResetParagraphFormat(context.Format);
                break;
        }
    }

    /// <summary>
    /// Passes isNested to TableContext. Unlike the parameterless overload, it creates currentTable
    /// when it is missing and leaves currentBody unchanged for an existing row with no pending
    /// column. It also pushes the body at depth zero even when that body is a table cell.
    /// </summary>
    private void PrepareTable(bool isNested)
    {
        if (inHeader && itemIndex == 0)
        {
            itemIndex = 1;
        }
        TableContext context = new TableContext(inHeader, itemIndex, lastItemIndex, isNested);
        Body body = ((currentBody != null) ? currentBody : GetOrCreateSection().Body);
        if (context.ShouldPrepare && context.State != PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                if (isColumnPending)
                {
                    if (currentTable != null)
                    {
                        currentCell = currentTable.LastRow.AddCell();
                    }
                    currentBody = currentCell;
                }
            }
            else
            {
                if (currentTable == null)
                {
                    currentTable = new Table(document);
                }
                currentRow = new TableRow(document);
                currentTable.Rows.Add(currentRow);
                currentCell = currentRow.AddCell(false);
                currentBody = currentCell;
            }
        }
        if (isColumnPending)
        {
            isColumnPending = false;
        }
        switch (context.State)
        {
            case PrepareTableState.EnterTable:
                if (context.NestingDepth == 0)
                {
                    bodyStack2.Push(body);
                }
                DisableWidowControl(context.Format);
                break;
            case PrepareTableState.LeaveTable:
                ResetParagraphFormat(context.Format);
                break;
        }
    }
}
