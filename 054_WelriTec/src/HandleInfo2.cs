/// <summary>
/// Converts between a single integer handle index and a position type plus offset. Indexes 0, 1 and
/// 2 become LeftTop, RightBottom and Center; 3 through 0x84 become Formula with offset index minus
/// 3; every other index, negatives included, becomes Adjust with offset index minus 0x100.
/// GetHandleIndex reverses each mapping, and the readonly fields fix each instance after
/// construction.
/// </summary>
internal class HandleInfo2
{
    internal HandleInfo2() : this(WelriTec.Fields.Shape.HandlePositionType.Unknown, 0)
    {
    }

    internal HandleInfo2(WelriTec.Fields.Shape.HandlePositionType type, int offsetValue)
    {
        positionType = type;
        offset = offsetValue;
    }

    internal HandleInfo2(int index)
    {
        offset = 0;
        switch (index)
        {
            case 0:
                positionType = WelriTec.Fields.Shape.HandlePositionType.LeftTop;
                return;

            case 1:
                positionType = WelriTec.Fields.Shape.HandlePositionType.RightBottom;
                return;

            case 2:
                positionType = WelriTec.Fields.Shape.HandlePositionType.Center;
                return;
        }
        // For example, index 10 gives Formula with offset 7, and GetHandleIndex returns 3 + 7 =
        // 10.
        if (index > 2 && index < 0x85)
        {
            positionType = WelriTec.Fields.Shape.HandlePositionType.Formula;
            offset = index - 3;
            return;
        }
        // Index 0x90 lands here with offset -0x70, and 0x100 + (-0x70) gives back 0x90.
        positionType = WelriTec.Fields.Shape.HandlePositionType.Adjust;
        offset = index - 0x100;
    }

    internal int GetHandleIndex()
    {
        switch (positionType)
        {
            case WelriTec.Fields.Shape.HandlePositionType.LeftTop:
                return 0;

            case WelriTec.Fields.Shape.HandlePositionType.RightBottom:
                return 1;

            case WelriTec.Fields.Shape.HandlePositionType.Center:
                return 2;

            case WelriTec.Fields.Shape.HandlePositionType.Formula:
                return 3 + offset;

            case WelriTec.Fields.Shape.HandlePositionType.Adjust:
                return 0x100 + offset;
        }
        // Unknown, as set by the parameterless constructor, returns just the offset.
        return offset;
    }

    internal WelriTec.Fields.Shape.HandlePositionType GetPositionType()
    {
        return positionType;
    }

    internal int GetOffset()
    {
        return offset;
    }

    private readonly WelriTec.Fields.Shape.HandlePositionType positionType;

    private readonly int offset;
}
