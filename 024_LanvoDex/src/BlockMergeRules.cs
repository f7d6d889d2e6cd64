/*
 * Two blocks merge only when both horizontal SpatialRelations tests pass and the group that
 * flow.kqt returns for the union of their bounds fails ajlg.
 */
using System.Drawing;

internal class BlockMergeRules
{
    internal static bool AreMergeable(Block2 first, Block2 second, DocumentFlow flow)
    {
        bool result = SpatialRelations.IsHorizontallyInside(first, second);
        result &= SpatialRelations.HorizontalOverlapRatio(first, second);
        if (result)
        {
            ElementGroup between = flow.kqt(RectangleF.Union(first.GetBounds(), second.GetBounds()));
            result &= !between.ajlg();
        }
        return result;
    }

    public BlockMergeRules()
    {
    }
}
