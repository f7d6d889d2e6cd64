/// <summary>
/// Scores how the border lines on cell edges of a worksheet relate, for pairs or triples of edges.
/// Each entry point reads border formats through BandAt, which takes a cell's own edge or else the
/// facing edge of the neighbouring cell. It turns which of those borders are Double into a sign of
/// -1, 0 or 1, then scales that sign in Weigh by the strongest line style among the first two
/// borders. Every member is static and no state is shared, and the third border only ever affects
/// the sign, never the magnitude.
/// </summary>
internal class BoardEvaluator
{
    /// <summary>
    /// The first two borders are read on the same slot and the third on its own slot; when a Double
    /// decides the magnitude, the result is scaled down to ±0.333.
    /// </summary>
    internal static float EvaluateNeighborhood(Worksheet2 sheet, int firstRow, int firstColumn, int secondRow, int secondColumn, BorderEdge slot, int thirdRow, int thirdColumn, BorderEdge thirdSlot)
    {
        BorderFormat first = BandAt(sheet, firstRow, firstColumn, slot);
        BorderFormat second = BandAt(sheet, secondRow, secondColumn, slot);
        BorderFormat third = BandAt(sheet, thirdRow, thirdColumn, thirdSlot);
        return ScoreTriple(first, second, third);
    }

    /// <summary>
    /// Reads the same three borders as EvaluateNeighborhood but signs by how many are Double, at
    /// full factor 1.
    /// </summary>
    internal static float EvaluateNeighborhoodDetail(Worksheet2 sheet, int firstRow, int firstColumn, int secondRow, int secondColumn, BorderEdge slot, int thirdRow, int thirdColumn, BorderEdge thirdSlot)
    {
        BorderFormat first = BandAt(sheet, firstRow, firstColumn, slot);
        BorderFormat second = BandAt(sheet, secondRow, secondColumn, slot);
        BorderFormat third = BandAt(sheet, thirdRow, thirdColumn, thirdSlot);
        return EvaluateBoundedPair(first, second, slot, third, thirdSlot);
    }

    /// <summary>
    /// Negative only when the second border is Double and the first is not: first Thin, second
    /// Double gives sign -1, and Weigh returns -1 × 1 = -1; every other combination gives 0.
    /// </summary>
    internal static float EvaluateCross(Worksheet2 sheet, int firstRow, int firstColumn, int secondRow, int secondColumn, BorderEdge slot)
    {
        BorderFormat first = BandAt(sheet, firstRow, firstColumn, slot);
        BorderFormat second = BandAt(sheet, secondRow, secondColumn, slot);
        return ScorePairAgainstSecond(first, second);
    }

    /// <summary>
    /// Mirror of EvaluateCross: negative only when the first border is Double and the second is
    /// not.
    /// </summary>
    internal static float EvaluateCrossSide(Worksheet2 sheet, int firstRow, int firstColumn, int secondRow, int secondColumn, BorderEdge slot)
    {
        BorderFormat first = BandAt(sheet, firstRow, firstColumn, slot);
        BorderFormat second = BandAt(sheet, secondRow, secondColumn, slot);
        return ScorePairAgainstFirst(first, second);
    }

    /// <summary>
    /// Example: first Double, second Thick, third not Double gives a count of 1 with third false,
    /// so the sign is -1, and the Double then yields -1.
    /// </summary>
    internal static float EvaluateBoundedPair(BorderFormat first, BorderFormat second, BorderEdge slot, BorderFormat third, BorderEdge thirdSlot)
    {
        int sign = CompareDoubleCount(IsDouble(first), IsDouble(second), IsDouble(third));
        return Weigh(sign, first, second, 1f);
    }

    internal static float ScoreCell(BorderFormat band)
    {
        if (band == null)
        {
            return 0f;
        }
        switch (band.akqc())
        {
            case AlignmentKind4.Thin:
            case AlignmentKind4.Medium:
            case AlignmentKind4.MediumDashed:
            case AlignmentKind4.MediumDashDot:
                return 1f;
            case AlignmentKind4.Dashed:
            case AlignmentKind4.Dotted:
            case AlignmentKind4.Hair:
            case AlignmentKind4.DashDot:
            case AlignmentKind4.DashDotDot:
            case AlignmentKind4.SlantedDashDot:
                return 0.5f;
            case AlignmentKind4.Thick:
                return 2f;
            case AlignmentKind4.Double:
                return 3f;
            default:
                return 0f;
        }
    }

    private static BorderFormat BandAt(Worksheet2 sheet, int row, int column, BorderEdge slot)
    {
        int rowOffset;
        int columnOffset;
        BorderEdge opposite;
        // Maps the slot to the neighbour that shares that edge and to the neighbour's facing edge.
        switch (slot)
        {
            case BorderEdge.Left:
                rowOffset = 0;
                columnOffset = -1;
                opposite = BorderEdge.Right;
                break;
            case BorderEdge.Right:
                rowOffset = 0;
                columnOffset = 1;
                opposite = BorderEdge.Left;
                break;
            case BorderEdge.Top:
                rowOffset = -1;
                columnOffset = 0;
                opposite = BorderEdge.Bottom;
                break;
            case BorderEdge.Bottom:
                rowOffset = 1;
                columnOffset = 0;
                opposite = BorderEdge.Top;
                break;
            default:
                // An unknown slot yields null without any cell lookup.
                return null;
        }
        // The cell's own edge wins whenever xkk returns a context, even if that context has no
        // band there; the neighbour is consulted only when the context is null.
        EvaluationContext2 context = sheet.xkk(row, column);
        if (context != null)
        {
            return GetBand(context, slot);
        }
        // Example: the Left edge of (5,3) with no context falls back to the Right edge of (5,2).
        return GetBand(sheet.xkk(row + rowOffset, column + columnOffset), opposite);
    }

    private static BorderFormat GetBand(EvaluationContext2 context, BorderEdge slot)
    {
        if (context == null)
        {
            return null;
        }
        CellFormat7 format = context.llr();
        // A missing format, or one where apav is false, counts as no border.
        if (format == null || !format.apav())
        {
            return null;
        }
        return format.apaj().arvp(slot);
    }

    private static bool IsDouble(BorderFormat band)
    {
        return band != null && band.akqc() == AlignmentKind4.Double;
    }

    private static float ScoreTriple(BorderFormat first, BorderFormat second, BorderFormat third)
    {
        // Example: first Double and second Thin gives sign -1, and Weigh returns -0.333; with no
        // Double among all three, the sign is 1.
        int sign = CompareDoubleTriple(IsDouble(first), IsDouble(second), IsDouble(third));
        return Weigh(sign, first, second, 0.333f);
    }

    private static float ScorePairAgainstSecond(BorderFormat first, BorderFormat second)
    {
        int sign = OnlySecondDouble(IsDouble(first), IsDouble(second));
        return Weigh(sign, first, second, 1f);
    }

    private static float ScorePairAgainstFirst(BorderFormat first, BorderFormat second)
    {
        int sign = OnlyFirstDouble(IsDouble(first), IsDouble(second));
        return Weigh(sign, first, second, 1f);
    }

    private static float Weigh(int sign, BorderFormat first, BorderFormat second, float doubleFactor)
    {
        // Tiers are tested from strongest down, so the stronger of the two borders decides: Thin
        // with Dashed hits the 1 tier and returns sign × 0.5.
        if (ScoreCell(first) == 3f || ScoreCell(second) == 3f)
        {
            return sign * doubleFactor;
        }
        if (ScoreCell(first) == 2f || ScoreCell(second) == 2f)
        {
            return sign * 1f;
        }
        if (ScoreCell(first) == 1f || ScoreCell(second) == 1f)
        {
            return sign * 0.5f;
        }
        if (ScoreCell(first) == 0.5f || ScoreCell(second) == 0.5f)
        {
            return sign * 0.25f;
        }
        // When neither border scores, the result is 0 whatever the sign.
        return 0f;
    }

    private static int OnlySecondDouble(bool first, bool second)
    {
        return !first && second ? -1 : 0;
    }

    private static int OnlyFirstDouble(bool first, bool second)
    {
        return first && !second ? -1 : 0;
    }

    /// <summary>
    /// Both Double gives 0, exactly one gives -1, and when neither is Double the third decides
    /// between -1 and 1.
    /// </summary>
    private static int CompareDoubleTriple(bool first, bool second, bool third)
    {
        if (first && second)
        {
            return 0;
        }
        if (first || second)
        {
            return -1;
        }
        return third ? -1 : 1;
    }

    /// <summary>
    /// No Double gives -1; a single Double gives 0 only if it is the third, else -1; two or more
    /// give 1.
    /// </summary>
    private static int CompareDoubleCount(bool first, bool second, bool third)
    {
        int count = 0;
        if (first)
        {
            count++;
        }
        if (second)
        {
            count++;
        }
        if (third)
        {
            count++;
        }
        if (count == 0)
        {
            return -1;
        }
        if (count == 1)
        {
            return third ? 0 : -1;
        }
        return 1;
    }
}
