using System.Collections;

/// <summary>
/// Orders by BaseValue, then by Offset. It never returns 0, so equal items compare as less in both
/// directions.
/// </summary>
internal class ItemComparer3 : IComparer
{
    public int Compare(object A_0, object A_1)
    {
        ColorAdjustment spr = (ColorAdjustment)A_0;
        ColorAdjustment spr2 = (ColorAdjustment)A_1;
        if (spr.BaseValue > spr2.BaseValue)
        {
            return 1;
        }
        if (spr.BaseValue != spr2.BaseValue)
        {
            return -1;
        }
        if (spr.Offset > spr2.Offset)
        {
            return 1;
        }
        return -1;
    }
}
