/*
 * Decides whether a document node sits in a position that counts as a matching reference, and
 * provides helpers for clamping a cell into a range, finding a "General" Date-kind ancestor and
 * comparing text against a pattern. MatchesNode first checks the node's own payload bytes and its
 * parent's name and child slot to decide whether the node is qualified. It then looks up the
 * parent's kind and name to decide the result. Function names are mapped to type codes through a
 * table that lives in LookupTables, is built on first use and is reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class ReferenceMatcher
{
    /// <summary>
    /// Returns true for a null node or a root node. Otherwise it returns true only when the node is
    /// qualified and its parent's kind and name accept the node's child position. Passing
    /// bQualified as true skips the payload and name checks.
    /// </summary>
    internal static bool MatchesNode(DocumentNode node, bool bQualified)
    {
        bool bFound = false;

        if (node == null || node.Parent() == null)
        {
            return true;
        }

        if (!bQualified)
        {
            // The payload must hold at least one byte, and a second one when the first is 24;
            // these byte values are compared as raw codes.
            byte cFirstByte = node.Payload()[0];
            switch (cFirstByte)
            {
                case 69:
                case 77:
                case 89:
                case 91:
                    bQualified = true;
                    break;
                case 24:
                    if (node.Payload()[1] == 7)
                        bQualified = true;
                    break;
                default:
                    OperandKind2 parentKind = node.Parent().Kind();
                    if (parentKind == OperandKind2.Date ||
                        parentKind == OperandKind2.Elapsed ||
                        parentKind == OperandKind2.Bool)
                    {
                        string strName = node.Parent().Name();
                        if (strName != null)
                        {
                            if (strName == "")
                            {
                                if (node.Parent().Children()[0] != node)
                                {
                                    // Recurses with the parent marked qualified, so the same
                                    // parent-kind test is repeated one level higher, at the
                                    // grandparent.
                                    return MatchesNode(node.Parent(), true);
                                }
                            }
                            else if (strName == "")
                            {
                                if (node.Parent().Children()[2] == node)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        if (!bQualified)
        {
            // bFound is still false here, so an unqualified node never matches.
            return bFound;
        }

        DocumentNode parent = node.Parent();
        switch (parent.Kind())
        {
            case OperandKind2.Standard:
            case OperandKind2.Text:
                bFound = true;
                break;
            case OperandKind2.Date:
            case OperandKind2.Elapsed:
            case OperandKind2.Bool:
                string strFunction = parent.Name();
                if (strFunction == null)
                {
                    break;
                }

                // The name-to-code table is shared and built only when it is still null, so every
                // later call reuses the same instance.
                if (LookupTables.LookupTable115 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(7);
                    table.Add("", 0);
                    table.Add("", 1);
                    table.Add("", 2);
                    table.Add("", 3);
                    table.Add("", 4);
                    table.Add("", 5);
                    table.Add("", 6);
                    LookupTables.LookupTable115 = table;
                }

                int nType;
                // A parent name missing from the table leaves bFound false. Parents of kind Point,
                // Percent or SectionCount also fall through to false.
                if (!LookupTables.LookupTable115.TryGetValue(strFunction, out nType))
                {
                    break;
                }

                switch (nType)
                {
                    case 0:
                    case 1:
                        bFound = true;
                        break;
                    case 2:
                        // Code 2 accepts only the first child, and only when the parent's own
                        // first payload byte is 34.
                        if (parent.Children()[0] == node && parent.Payload()[0] == 34)
                        {
                            bFound = true;
                        }
                        break;
                    case 3:
                    case 4:
                        if (parent.Children()[0] == node)
                        {
                            bFound = true;
                        }
                        break;
                    case 5:
                    case 6:
                        // Codes 5 and 6 accept children at odd positions only; for example, with
                        // four children, the nodes at indexes 1 and 3 match and those at 0 and 2
                        // do not.
                        for (int nOffset = 0; nOffset < parent.Children().Count; nOffset++)
                        {
                            if (parent.Children()[nOffset] == node && nOffset % 2 == 1)
                            {
                                return true;
                            }
                        }
                        break;
                }
                break;
        }

        return bFound;
    }

    /// <summary>
    /// Returns the cell's row and column when they fall inside the inclusive range. When the range
    /// is a single row or a single column, it snaps the position onto that line if the other
    /// coordinate fits. Otherwise it returns null. A null cell is treated as position (0,0). For
    /// example, with rows 5..5 and columns 2..8, a cell at (10,4) gives (5,4), and a cell at (10,9)
    /// gives null.
    /// </summary>
    internal static int[] ComputeBounds(Cell cell, int nFirstRow, int nFirstColumn, int nLastRow, int nLastColumn)
    {
        int[] position = new int[2];
        if (cell != null)
        {
            position[0] = cell.Row();
            position[1] = cell.Column();
        }

        if (position[0] >= nFirstRow && position[0] <= nLastRow &&
            position[1] >= nFirstColumn && position[1] <= nLastColumn)
        {
            return position;
        }

        if (nFirstRow == nLastRow)
        {
            // A one-cell range always yields that cell, whatever the input position.
            if (nFirstColumn == nLastColumn)
            {
                position[0] = nFirstRow;
                position[1] = nFirstColumn;
                return position;
            }

            if (position[1] >= nFirstColumn && position[1] <= nLastColumn)
            {
                position[0] = nFirstRow;
                return position;
            }

            return null;
        }

        if (nFirstColumn == nLastColumn && position[0] >= nFirstRow && position[0] <= nLastRow)
        {
            position[1] = nFirstColumn;
            return position;
        }

        return null;
    }

    internal static bool HasQualifier(DocumentNode node)
    {
        // Only ancestors are tested, never the starting node itself; the node must be non-null.
        while (node.Parent() != null)
        {
            node = node.Parent();
            if (node.Kind() == OperandKind2.Date && node.Name() == "General")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// When the pattern contains either marker, the marker is replaced and the result is run as a
    /// case-insensitive regular expression against the whole text. Otherwise the text and pattern
    /// are compared for equality after upper-casing both.
    /// </summary>
    internal static bool MatchText(string strText, string strPattern)
    {
        bool bUsePattern = false;

        if (strPattern.IndexOf("") != -1)
        {
            strPattern = strPattern.Replace("", "");
            bUsePattern = true;
        }

        if (strPattern.IndexOf("") != -1)
        {
            strPattern = strPattern.Replace("", "");
            bUsePattern = true;
        }

        if (bUsePattern)
        {
            return Regex.IsMatch(strText, strPattern, RegexOptions.IgnoreCase);
        }

        return strText.ToUpper() == strPattern.ToUpper();
    }
}
