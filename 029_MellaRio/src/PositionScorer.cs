/*
 * Scores table-cell border lines by how many of the chosen borders use the slanted dash-dot style
 * and how heavy those borders are. Each entry point looks up two borders on the same edge at two
 * positions, and sometimes a third border on its own edge, through GetEdgeBorder. It then hands
 * them to one scoring routine. Each routine builds an integer sign from the slant flags, then
 * scales it by a factor picked from the highest ValueOf weight among the first two borders, so the
 * third border only affects the sign.
 */
using System;

internal class PositionScorer
{
    /// <summary>
    /// Reads the given edge at both positions and thirdEdge at the third position, then scores them
    /// with ScoreTriple. The result is -0.333, 0, or plus or minus a weight-based factor.
    /// </summary>
    internal static float ScoreLinePair(Allocator allocator, int row, int column, int otherRow, int otherColumn, BorderEdge edge, int thirdRow, int thirdColumn, BorderEdge thirdEdge)
    {
        BorderFormat first = GetEdgeBorder(allocator, row, column, edge);
        BorderFormat second = GetEdgeBorder(allocator, otherRow, otherColumn, edge);
        BorderFormat third = GetEdgeBorder(allocator, thirdRow, thirdColumn, thirdEdge);
        return ScoreTriple(first, second, third);
    }

    /// <summary>
    /// Scores two borders of the same edge with ScorePair. Traced through, this yields -1 only when
    /// the second border is slanted and the first is not, and 0 otherwise.
    /// </summary>
    internal static float ScoreLine(Allocator allocator, int row, int column, int otherRow, int otherColumn, BorderEdge edge)
    {
        BorderFormat first = GetEdgeBorder(allocator, row, column, edge);
        BorderFormat second = GetEdgeBorder(allocator, otherRow, otherColumn, edge);
        return ScorePair(first, second);
    }

    /// <summary>
    /// Mirrors ScoreLine by using ScorePairReverse, which gives -1 only when the first border is
    /// slanted and the second is not, and 0 otherwise.
    /// </summary>
    internal static float ScoreStep(Allocator allocator, int row, int column, int otherRow, int otherColumn, BorderEdge edge)
    {
        BorderFormat first = GetEdgeBorder(allocator, row, column, edge);
        BorderFormat second = GetEdgeBorder(allocator, otherRow, otherColumn, edge);
        return ScorePairReverse(first, second);
    }

    /// <summary>
    /// Reads the same three borders as ScoreLinePair but scores them with ScoreCombined, which
    /// counts slanted borders instead of comparing them.
    /// </summary>
    internal static float ScoreFullRay(Allocator allocator, int row, int column, int otherRow, int otherColumn, BorderEdge edge, int thirdRow, int thirdColumn, BorderEdge thirdEdge)
    {
        BorderFormat first = GetEdgeBorder(allocator, row, column, edge);
        BorderFormat second = GetEdgeBorder(allocator, otherRow, otherColumn, edge);
        BorderFormat third = GetEdgeBorder(allocator, thirdRow, thirdColumn, thirdEdge);
        return ScoreCombined(first, second, edge, third, thirdEdge);
    }

    /// <summary>
    /// Resolves the border on one side of a cell. If the allocator returns no cell at (row,
    /// column), the border is taken from the neighbouring cell's facing edge: a Left edge at (4, 2)
    /// falls back to the Right edge of (4, 1). An unrecognised edge value yields null.
    /// </summary>
    private static BorderFormat GetEdgeBorder(Allocator allocator, int row, int column, BorderEdge edge)
    {
        Cell cell;
        switch (edge)
        {
            case BorderEdge.Left:
                cell = allocator.GetCellOrCreate(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, BorderEdge.Left);
                }
                cell = allocator.GetCellOrCreate(row, column - 1);
                return GetBorder(cell, BorderEdge.Right);
            case BorderEdge.Right:
                cell = allocator.GetCellOrCreate(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, BorderEdge.Right);
                }
                cell = allocator.GetCellOrCreate(row, column + 1);
                return GetBorder(cell, BorderEdge.Left);
            case BorderEdge.Top:
                cell = allocator.GetCellOrCreate(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, BorderEdge.Top);
                }
                cell = allocator.GetCellOrCreate(row - 1, column);
                return GetBorder(cell, BorderEdge.Bottom);
            case BorderEdge.Bottom:
                cell = allocator.GetCellOrCreate(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, BorderEdge.Bottom);
                }
                cell = allocator.GetCellOrCreate(row + 1, column);
                return GetBorder(cell, BorderEdge.Top);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns null when there is no cell, when CloneRange gives no format, or when the format has
    /// no annotation. Only after those checks is the edge's border read from the annotation.
    /// </summary>
    private static BorderFormat GetBorder(Cell cell, BorderEdge edge)
    {
        CellFormat7 format = null;
        if (cell != null)
        {
            format = cell.CloneRange();
        }
        if (format == null || !format.HasAnnotation())
        {
            return null;
        }
        return format.Annotation().ysb(edge);
    }

    /// <summary>
    /// A null border counts as not slanted, so a missing border never raises a slant flag.
    /// </summary>
    private static bool IsSlanted(BorderFormat border)
    {
        return border != null && border.Style() == ImageLayer.SlantedDashDot;
    }

    private static float ScoreTriple(BorderFormat first, BorderFormat second, BorderFormat third)
    {
        bool firstSlanted = IsSlanted(first);
        bool secondSlanted = IsSlanted(second);
        bool thirdSlanted = IsSlanted(third);
        // The sign is 0 when both of the first two borders are slanted and -1 when exactly one is.
        // When neither is, it is -1 or +1 depending on whether the third is slanted.
        int score = CompareSlanted(firstSlanted, secondSlanted, thirdSlanted);
        // Only SlantedDashDot weighs 3, so this branch runs whenever either of the first two
        // borders is slanted, shrinking the sign to -0.333 or 0. The checks run from heaviest to
        // lightest, so the heavier of the two borders picks the factor. For example, Double beside
        // Thin matches the weight-1 test and gives sign × 0.5, and with no known style the result
        // is 0.
        if (ValueOf(first) == 3f || ValueOf(second) == 3f)
        {
            return score * 0.333f;
        }
        if (ValueOf(first) == 2f || ValueOf(second) == 2f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 1f || ValueOf(second) == 1f)
        {
            return score * 0.5f;
        }
        if (ValueOf(first) == 0.5f || ValueOf(second) == 0.5f)
        {
            return score * 0.25f;
        }
        return 0f;
    }

    private static float ScorePair(BorderFormat first, BorderFormat second)
    {
        bool firstSlanted = IsSlanted(first);
        bool secondSlanted = IsSlanted(second);
        int score = CompareSlanted(firstSlanted, secondSlanted);
        // The sign is nonzero only when the second border is slanted, so this weight-3 branch is
        // the only one that can return a nonzero value.
        if (ValueOf(first) == 3f || ValueOf(second) == 3f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 2f || ValueOf(second) == 2f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 1f || ValueOf(second) == 1f)
        {
            return score * 0.5f;
        }
        if (ValueOf(first) == 0.5f || ValueOf(second) == 0.5f)
        {
            return score * 0.25f;
        }
        return 0f;
    }

    private static float ScorePairReverse(BorderFormat first, BorderFormat second)
    {
        bool firstSlanted = IsSlanted(first);
        bool secondSlanted = IsSlanted(second);
        int score = CompareSlantedReverse(firstSlanted, secondSlanted);
        // The sign is -1 only with a slanted first border, which always takes this branch; every
        // other path multiplies 0.
        if (ValueOf(first) == 3f || ValueOf(second) == 3f)
        {
            return score;
        }
        if (ValueOf(first) == 2f || ValueOf(second) == 2f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 1f || ValueOf(second) == 1f)
        {
            return score * 0.5f;
        }
        if (ValueOf(first) == 0.5f || ValueOf(second) == 0.5f)
        {
            return score * 0.25f;
        }
        return 0f;
    }

    internal static float ScoreCombined(BorderFormat first, BorderFormat second, BorderEdge edge, BorderFormat third, BorderEdge thirdEdge)
    {
        bool firstSlanted = IsSlanted(first);
        bool secondSlanted = IsSlanted(second);
        bool thirdSlanted = IsSlanted(third);
        int score = CountSlanted(firstSlanted, secondSlanted, thirdSlanted);
        // When either of the first two borders is slanted, the count sign passes through unscaled:
        // first and third slanted give a count of 2 and a result of 1, while the first alone gives
        // -1. With neither slanted, the count is 0 (sign -1) or 1 from the third (sign 0). So a
        // Double first border with nothing slanted gives -0.5.
        if (ValueOf(first) == 3f || ValueOf(second) == 3f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 2f || ValueOf(second) == 2f)
        {
            return score * 1f;
        }
        if (ValueOf(first) == 1f || ValueOf(second) == 1f)
        {
            return score * 0.5f;
        }
        if (ValueOf(first) == 0.5f || ValueOf(second) == 0.5f)
        {
            return score * 0.25f;
        }
        return 0f;
    }

    /// <summary>
    /// Weights border styles into four tiers: 0.5 for thin, medium, dashed, dotted, thick and
    /// medium-dashed, and 1 for double and the lighter dash-dot styles. MediumDashDotDot weighs 2
    /// and SlantedDashDot weighs 3, while null and any other style weigh 0.
    /// </summary>
    internal static float ValueOf(BorderFormat border)
    {
        if (border == null)
        {
            return 0f;
        }
        switch (border.Style())
        {
            case ImageLayer.Thin:
            case ImageLayer.Medium:
            case ImageLayer.Dashed:
            case ImageLayer.Dotted:
            case ImageLayer.Thick:
            case ImageLayer.MediumDashed:
                return 0.5f;
            case ImageLayer.Double:
            case ImageLayer.DashDot:
            case ImageLayer.MediumDashDot:
            case ImageLayer.DashDotDot:
                return 1f;
            case ImageLayer.MediumDashDotDot:
                return 2f;
            case ImageLayer.SlantedDashDot:
                return 3f;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Returns -1 only when the second flag is set and the first is not.
    /// </summary>
    private static int CompareSlanted(bool firstSlanted, bool secondSlanted)
    {
        if (!firstSlanted && secondSlanted)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 only when the first flag is set and the second is not.
    /// </summary>
    private static int CompareSlantedReverse(bool firstSlanted, bool secondSlanted)
    {
        if (firstSlanted && !secondSlanted)
        {
            return -1;
        }
        return 0;
    }

    private static int CompareSlanted(bool firstSlanted, bool secondSlanted, bool thirdSlanted)
    {
        if (firstSlanted && secondSlanted)
        {
            return 0;
        }
        if (firstSlanted || secondSlanted)
        {
            return -1;
        }
        // Neither of the first two is slanted here, so a slanted third gives -1 and otherwise the
        // result is +1.
        return thirdSlanted ? -1 : 1;
    }

    /// <summary>
    /// Maps the number of slanted flags to a sign. None gives -1; one gives 0 if it is the third
    /// flag and -1 otherwise; two or three give 1.
    /// </summary>
    private static int CountSlanted(bool firstSlanted, bool secondSlanted, bool thirdSlanted)
    {
        int count = 0;
        if (firstSlanted)
        {
            count++;
        }
        if (secondSlanted)
        {
            count++;
        }
        if (thirdSlanted)
        {
            count++;
        }
        if (count == 0)
        {
            return -1;
        }
        if (count == 1)
        {
            return thirdSlanted ? 0 : -1;
        }
        return 1;
    }
}
