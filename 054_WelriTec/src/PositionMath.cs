/// <summary>
/// Offset arithmetic where each helper subtracts an item's own offset from some end or start; for
/// example, ComputeOffset(gap, 10, 5) gives 15 minus the gap's offset. ShiftBounds adds the deltas
/// to a field's start and end, and for an anchored field it then recomputes the start as
/// ComputeGap.
/// </summary>
internal class PositionMath
{
    internal static int ComputeGap(TextField field)
    {
        return field.GetFirstChild().GetEnd() - field.GetOffset();
    }

    internal static void ShiftBounds(TextField field, int startDelta, int endDelta)
    {
        if (field.IsAnchored())
        {
            field.SetStart(ComputeGap(field));
        }
        field.SetStart(field.GetStart() + startDelta);
        field.SetEnd(field.GetEnd() + endDelta);
        if (field.IsAnchored())
        {
            field.SetStart(ComputeGap(field));
        }
    }

    internal static int ComputeTrailingGap(GridCell cell)
    {
        return cell.GetTrack().ParentRow().GetContainer().GetEnd() - cell.GetOffset();
    }

    internal static int ComputeOffset(Gap gap, int start, int length)
    {
        return length + start - gap.GetOffset();
    }
}
