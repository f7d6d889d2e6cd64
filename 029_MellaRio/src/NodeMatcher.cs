/*
 * Static tests over formula nodes, cell ranges and names. ShouldDescend judges a node by its own
 * data bytes, then by its parent's kind and function name, which it looks up in the shared
 * FunctionTable.ArgumentModes dictionary to choose a rule for which arguments qualify. ClipRange
 * projects a cell onto a one-row or one-column range, IsNamedSpecialNode searches ancestors, and
 * MatchesPattern compares text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class NodeMatcher {
    public NodeMatcher() {
    }

    /// <summary>
    /// A null or root node passes at once; force skips the data-byte checks and goes straight to
    /// the parent tests.
    /// </summary>
    internal static bool ShouldDescend(FormulaNode2 node, bool force) {
        if (node == null || node.GetParent() == null)
            return true;

        if (!force) {
            byte code = node.GetData()[0];
            if (code == 24) {
                if (node.GetData()[1] != 7)
                    return false;
            }
            else if (code != 69 && code != 77 && code != 89 && code != 91) {
                // Other leading bytes fail, except two cases under a function-kind parent: one
                // named "0" hands a non-first argument to its parent with force set, and one named
                // "FALSE" accepts its third argument.
                NodeKind parentKind = node.GetParent().GetKind();
                if (parentKind == NodeKind.Function || parentKind == NodeKind.FunctionVar || parentKind == NodeKind.MacroFunction) {
                    string name = node.GetParent().GetName();
                    if (name == "0") {
                        if (node.GetParent().GetChildren()[0] != node)
                            return ShouldDescend(node.GetParent(), true);
                    }
                    else if (name == "FALSE") {
                        if (node.GetParent().GetChildren()[2] == node)
                            return true;
                    }
                }
                return false;
            }
        }

        FormulaNode2 parent = node.GetParent();
        switch (parent.GetKind()) {
            case NodeKind.Reference:
            case NodeKind.Area:
                return true;
            case NodeKind.Function:
            case NodeKind.FunctionVar:
            case NodeKind.MacroFunction:
                break;
            default:
                return false;
        }

        string functionName = parent.GetName();
        if (functionName == null)
            return false;

        // Built on first use in a static field, so every later call shares the same seven entries.
        if (FunctionTable.ArgumentModes == null) {
            FunctionTable.ArgumentModes = new Dictionary<string, int>(7)
            {
                {"ACCRINTM", 0},
                {"AMORDEGRC", 1},
                {"AMORLINC", 2},
                {"COUPDAYBS", 3},
                {"COUPDAYS", 4},
                {"COUPDAYSNC", 5},
                {"COUPNCD", 6}
            };
        }

        int mode;
        if (!FunctionTable.ArgumentModes.TryGetValue(functionName, out mode))
            return false;

        // Modes 5 and 6 accept odd positions: with children a, b, c, d only b and d pass; mode 2
        // also needs the parent's first data byte to be 34.
        switch (mode) {
            case 0:
            case 1:
                return true;
            case 2:
                return parent.GetChildren()[0] == node && parent.GetData()[0] == 34;
            case 3:
            case 4:
                return parent.GetChildren()[0] == node;
            case 5:
            case 6:
                for (int position = 0; position < parent.GetChildren().Count; position++) {
                    if (parent.GetChildren()[position] == node && position % 2 == 1)
                        return true;
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the cell's row and column when inside the range; otherwise it moves the cell onto a
    /// one-row or one-column range along the matching axis, or returns null. A null cell counts as
    /// (0, 0).
    /// </summary>
    internal static int[] ClipRange(Cell3 cell, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        int[] position = new int[2];
        if (cell != null) {
            position[0] = cell.GetRow();
            position[1] = cell.GetColumn();
        }

        if (position[0] >= firstRow && position[0] <= lastRow && position[1] >= firstColumn && position[1] <= lastColumn)
            return position;

        // Example: rows 5 to 5, columns 2 to 8; cell (9, 4) becomes (5, 4), while (9, 10) gives
        // null.
        if (firstRow == lastRow) {
            if (firstColumn == lastColumn) {
                position[0] = firstRow;
                position[1] = firstColumn;
                return position;
            }
            if (position[1] < firstColumn || position[1] > lastColumn)
                return null;
            position[0] = firstRow;
            return position;
        }

        if (firstColumn != lastColumn)
            return null;
        if (position[0] < firstRow || position[0] > lastRow)
            return null;
        position[1] = firstColumn;
        return position;
    }

    internal static bool IsNamedSpecialNode(FormulaNode2 node) {
        // Only ancestors are tested; the name compared is 0 formatted as "0.00" under the current
        // culture.
        while (node.GetParent() != null) {
            node = node.GetParent();
            if (node.GetKind() == NodeKind.Function && node.GetName() == 0.ToString("0.00"))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A "0" in pattern becomes "*" and the result is used as a case-insensitive regex; otherwise
    /// text and pattern must match ignoring case.
    /// </summary>
    internal static bool MatchesPattern(string text, string pattern) {
        bool isPattern = false;
        if (pattern.IndexOf(0.ToString()) != -1) {
            pattern = pattern.Replace(0.ToString(), "*");
            isPattern = true;
        }
        if (pattern.IndexOf(0.ToString()) != -1) {
            pattern = pattern.Replace(0.ToString(), "*");
            isPattern = true;
        }
        if (isPattern)
            return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
        return text.ToUpper() == pattern.ToUpper();
    }
}
