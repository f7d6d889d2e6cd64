/// <summary>
/// Static helpers that classify nodes of a spreadsheet tree and positions within a range.
/// MatchesCell decides from a node's payload code, or from its parent's kind, label and child
/// position, whether the node counts as a match, and climbs to the parent when a labelled parent
/// sends it there. IsBoldStyle walks up the ancestors looking for one labelled style. ClampRange
/// projects the context's current row and column onto a one-row or one-column range. MatchesPattern
/// compares text case-insensitively and switches to a regular expression when the pattern holds
/// either of two marker strings.
/// </summary>
internal class StyleMatcher
{
    public StyleMatcher()
    {
    }

    internal static bool MatchesCell(SpreadsheetNode node, bool matched)
    {
        // A missing node or a root node counts as a match, because there is no parent to test
        // against.
        if (node == null)
        {
            return true;
        }
        if (node.Parent() == null)
        {
            return true;
        }
        SpreadsheetNode parent = node.Parent();
        if (!matched)
        {
            byte code = node.Payload()[0];
            bool inspectParent = false;
            // Code 24 matches only when its second byte is 7; any other second byte skips the
            // parent check and ends as no match.
            if (code == 24)
            {
                if (node.Payload()[1] == 7)
                {
                    matched = true;
                }
            }
            else if (code == 69 || code == 77 || code == 89 || code == 91)
            {
                matched = true;
            }
            else
            {
                inspectParent = true;
            }

            if (inspectParent)
            {
                NodeKind3 kind = parent.NodeKind;
                if (kind == NodeKind3.Style || kind == NodeKind3.Font || kind == NodeKind3.Format)
                {
                    string label = parent.Label();
                    if (label != null)
                    {
                        if (label == "Jokerman")
                        {
                            // Under a Jokerman parent, any child but the first hands the decision
                            // to the parent, which is retried as already matched.
                            if (parent.Children()[0] != node)
                            {
                                return MatchesCell(parent, true);
                            }
                        }
                        else if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
                        {
                            if (parent.Children()[2] == node)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        if (!matched)
        {
            return false;
        }

        // Once the node is matched, the parent decides: row and cell parents accept it, and
        // labelled parents accept it by child position.
        switch (parent.NodeKind())
        {
            case NodeKind3.Row:
            case NodeKind3.Cell:
                return true;
            case NodeKind3.Style:
            case NodeKind3.Font:
            case NodeKind3.Format:
                switch (parent.Label())
                {
                    case "SwitzerlandBlack":
                    case "MSYaheiLight":
                        return true;
                    case "Terminal":
                        return parent.Children()[0] == node && parent.Payload()[0] == 34;
                    case "MSItalic":
                    case "MSBoldItalic":
                        return parent.Children()[0] == node;
                    case "SwitzerlandBold":
                    case "FreestyleScript":
                        // Accepts the node only at an odd child index, that is the second, fourth
                        // and so on.
                        for (int index = 0; index < parent.Children().Count; index++)
                        {
                            if (parent.Children()[index] == node && index % 2 == 1)
                            {
                                return true;
                            }
                        }
                        return false;
                }
                return false;
        }
        return false;
    }

    internal static int[] ClampRange(EvaluationContext2 context, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int[] position = new int[2];
        // With no context the position defaults to row 0, column 0.
        if (context != null)
        {
            position[0] = context.GetRow();
            position[1] = context.GetColumn();
        }
        if (position[0] >= firstRow && position[0] <= lastRow && position[1] >= firstColumn && position[1] <= lastColumn)
        {
            return position;
        }
        // Outside the range, a one-row range keeps the column and moves to that row: rows 3..3,
        // columns 1..5 and position (7,2) give (3,2). A column outside the range yields null.
        if (firstRow == lastRow)
        {
            if (firstColumn == lastColumn)
            {
                position[0] = firstRow;
                position[1] = firstColumn;
                return position;
            }
            if (position[1] < firstColumn || position[1] > lastColumn)
            {
                return null;
            }
            position[0] = firstRow;
            return position;
        }
        // A range that spans several rows and several columns has no projection, so it yields
        // null.
        if (firstColumn != lastColumn)
        {
            return null;
        }
        if (position[0] < firstRow || position[0] > lastRow)
        {
            return null;
        }
        position[1] = firstColumn;
        return position;
    }

    internal static bool IsBoldStyle(SpreadsheetNode node)
    {
        // Starts from the parent, so the node's own kind and label are never checked; the node
        // must not be null.
        while (node.Parent() != null)
        {
            node = node.Parent();
            if (node.NodeKind == NodeKind3.Style && node.Label() == "Benguiat")
            {
                return true;
            }
        }
        return false;
    }

    internal static bool MatchesPattern(string text, string pattern)
    {
        bool isRegex = false;
        if (pattern.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4)) != -1)
        {
            pattern = pattern.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4));
            isRegex = true;
        }
        if (pattern.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4)) != -1)
        {
            pattern = pattern.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4));
            isRegex = true;
        }
        // Without a marker, matching is whole-string equality after upper-casing both sides.
        if (!isRegex)
        {
            return text.ToUpper() == pattern.ToUpper();
        }
        return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }
}
