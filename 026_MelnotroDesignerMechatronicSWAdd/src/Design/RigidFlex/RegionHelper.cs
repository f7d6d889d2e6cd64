using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Topology;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using ClipperLib;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	public static class RegionHelper
	{
		/// <summary>
		/// Perform board regions partitioning to locate on which side (top or bottom) each region is sketched.
		/// </summary>
		/// <param name="regionObjects">List of related sketch regions objects (body, contour), obtain via SketchRegion.GetRegionBodyCRC API method.</param>
		/// <param name="point">A certain board point located on target region (should be an inner point).</param>
		/// <returns>Set of regions related to target point.</returns>
		public static IEnumerable<RegionObjectInfo> FindRegionsByPoint(List<RegionObjectInfo> regionObjects, BoardPoint point)
		{
			foreach (RegionObjectInfo regionObjectInfo in regionObjects)
			{
				// The board point is cut to whole Clipper units before the inside test.
				IntPoint targetPoint = new IntPoint((long)point.X, (long)point.Y);
				if (regionObjectInfo.RegionContour.IsPointInside(targetPoint))
				{
					yield return regionObjectInfo;
				}
			}
		}

		/// <summary>
		/// Maps each board region to the sketch region on its own side of its split line; regions
		/// without a matched split line are logged and left out.
		/// </summary>
		public static Dictionary<BoardRegion, SketchRegion> FindRegionsMap(List<BoardRegion> boardRegions, List<SplitLine> splitLines, Sketch sketch)
		{
			Dictionary<BoardRegion, SketchRegion> regionSketchRegionMap = new Dictionary<BoardRegion, SketchRegion>();
			List<TopologyMathHelper.CommonEdgesInfo> snappedCommonEdges = TopologyMathHelper.FindCommonEdges(sketch.GetSketchRegions());

			foreach (BoardRegion region in boardRegions)
			{
				SplitLine splitline = TopologyMathHelper.FindRegionSplitline(region, splitLines);
				bool splitlineFlipped = false;
				TopologyMathHelper.CommonEdgesInfo splitlineCommonEdgesInfo = null;
				if (splitline != null)
				{
					splitlineCommonEdgesInfo = TopologyMathHelper.FindSplitlineCommonEdgesInfo(splitline, snappedCommonEdges, out splitlineFlipped);
				}

				if (splitlineCommonEdgesInfo != null)
				{
					// When the split line runs opposite to the sketch edges, left and right are
					// swapped.
					SketchRegion sketchRegion = splitlineFlipped
						? (splitline.LeftRegionName == region.Name ? splitlineCommonEdgesInfo.RightRegion : splitlineCommonEdgesInfo.LeftRegion)
						: (splitline.LeftRegionName == region.Name ? splitlineCommonEdgesInfo.LeftRegion : splitlineCommonEdgesInfo.RightRegion);
					// Add throws if the same board region appears twice in the input.
					regionSketchRegionMap.Add(region, sketchRegion);
				}
				else
				{
					MechatronicAddin.ErrorHandlingService.LogError($"Cannot find sketch region for board region {region.Name}");
				}
			}
			return regionSketchRegionMap;
		}

		/// <summary>
		/// Same mapping as region creation, but it reads the board sketch that already exists
		/// instead of building it.
		/// </summary>
		public static List<RegionObjectInfo> CalculateRegionObjectInfo(SwBoardContext boardContext, ModelDoc2 partDoc)
		{
			Sketch boardSketch = RigidFlexDocFeatures.GetBoardSketch(partDoc);
			Dictionary<BoardRegion, SketchRegion> regionSketchRegionMap = RegionHelper.FindRegionsMap(boardContext.BoardData.BoardRegions.Values.ToList(), boardContext.BoardData.BoardSplitLines, boardSketch);

			List<RegionObjectInfo> regionObjects = new List<RegionObjectInfo>();
			foreach (BoardRegion region in regionSketchRegionMap.Keys)
			{
				regionObjects.Add(new RegionObjectInfo
				{
					RegionPart = partDoc,
					BoardRegion = region,
					SketchRegion = regionSketchRegionMap[region],
					RegionContour = RigidFlexDocFeatures.GetSketchRegionContour(regionSketchRegionMap[region])
				});
			}

			return regionObjects;
		}

		/// <summary>
		/// Prepares map between board regions and provided Clipper shapes
		/// </summary>
		/// <remarks>
		/// Return type is Region-to-Contour map since this is what a caller is doing in next step.
		/// </remarks>
		public static Dictionary<BoardRegion, ComplexShape> GetRegionsShapesRF20(IDesignData board, IErrorHandlingService errorHandlingService)
		{
			// Only multi-region boards are allowed; any other board throws an information message.
			if (!MultiRegionUtilities.IsMultiRegion(board))
			{
				throw new InformationMessageException("Board is not multiregion");
			}

			errorHandlingService.Logger.Debug("Board region shapes are prepared on AD side (RF 2.0 option is on)");

			return board.BoardRegions.ToDictionary(x => x.Value, x => x.Value.Shape);
		}
	}
}
