/*
 * Returns a board region's Z range. The range is shifted into region-local coordinates only for a
 * multi-region board on an RF20 model when the region name is known; otherwise the board-level
 * range is returned unchanged.
 */
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    internal static class SwBoardContextExtensions
    {
        public static BoardZRange GetLocalRegionZRange(this SwBoardContext boardContext, string boardRegionName)
        {
            var range = boardContext.BoardData.GetBoardRegionZRange(boardRegionName);
            if (boardContext.BoardData.IsMultiRegion() && boardContext.IsRF20Model
                && !string.IsNullOrEmpty(boardRegionName) && boardContext.BoardData.BoardRegions.TryGetValue(boardRegionName, out BoardRegion region))
            {
                // Convert applies d minus RegionLayerZBottom; a value of 2.0 in a region whose
                // bottom is 1.6 becomes 0.4.
                range = range.Convert(d => d - region.RegionLayerZBottom);
            }
            return range;
        }
    }
}
