/*
 * Builds, clears and repairs the vertex sets that mark where board split lines meet rigid regions.
 * They are stored in the shared MultiRegionContext.SplitLineVertices dictionary, keyed by split
 * line plus region name. Collecting runs each split line's snapped endpoints through both adjacent
 * regions, and a rigid region's vertices can move those endpoints for the region handled next.
 * Restoring revisits stored four-element sets with missing vertices and rebuilds them from nearby
 * vertices found at the region's bottom layer.
 */
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    public static partial class SplitLineVerticesHelper
    {
        public static void CollectSplitLineVertices(SwBoardContext boardContext)
        {
            using (var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                // Start from an empty map so sets from earlier runs or removed split lines don't
                // remain; entries are then written per rigid region.
                boardContext.MultiRegionContext.SplitLineVertices.Clear();

                foreach (SplitLine splitLine in boardContext.BoardData.BoardSplitLines)
                {
                    // Item1 is the start point and Item2 the end point; the indexer needs a
                    // snapped entry for every split line.
                    var positions = boardContext.MultiRegionContext.SnappedSplitLines[splitLine];
                    var startPoint = positions.Item1;
                    var endPoint = positions.Item2;

                    BoardRegion leftRegion = boardContext.BoardData.BoardRegions[splitLine.LeftRegionName];
                    // The left region runs first, and the point arrays are shared references. Any
                    // X and Y it adjusts is what the right region receives, and the arrays held in
                    // SnappedSplitLines change too.
                    AddSplitLineVerticesForRegion(boardContext, leftRegion, splitLine, startPoint, endPoint);

                    BoardRegion rightRegion = boardContext.BoardData.BoardRegions[splitLine.RightRegionName];
                    AddSplitLineVerticesForRegion(boardContext, rightRegion, splitLine, startPoint, endPoint);
                }
            }
        }

        public static void DeleteSplitLineVertices(SwBoardContext boardContext)
        {
            foreach (var vertices in boardContext.MultiRegionContext.SplitLineVertices.Values)
            {
                // Each set is emptied before the dictionary entries themselves are removed.
                vertices.Clear();
            }
            boardContext.MultiRegionContext.SplitLineVertices.Clear();
        }

        public static void RestoreSplitLineVertices(SwBoardContext boardContext)
        {
            ModelDoc2 assembly = (ModelDoc2)boardContext.Assembly;
            ModelDoc2 boardOutlinePart = (ModelDoc2)boardContext.BoardOutlinePart;
            using (var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var splitLineVertices = boardContext.MultiRegionContext.SplitLineVertices;
                var restoredVertices = new Dictionary<SplitLine, PersistentSet<Vertex>>();

                // Loop over a copy because entries are replaced inside the loop.
                foreach (var pair in splitLineVertices.ToList())
                {
                    var splitLine = pair.Key.Item1;
                    PersistentSet<Vertex> vertices;

                    if (restoredVertices.TryGetValue(splitLine, out vertices))
                    {
                        splitLineVertices[pair.Key] = vertices;
                        continue;
                    }

                    var currentVertices = pair.Value;
                    var currentVerticesArray = currentVertices.ToArray();
                    // Only four-element sets with a null at slot 0, 1 or 3 are repaired. For
                    // example, a set with slot 1 null is retried, while a full set or a
                    // three-element set is left as is; slot 2 isn't checked.
                    if (currentVerticesArray.Length != 4 || currentVerticesArray[0] != null && currentVerticesArray[1] != null && currentVerticesArray[3] != null)
                        continue;

                    scope.Debug($"Trying to restore wrong vertices for split line between region '{splitLine.LeftRegionName}' and '{splitLine.RightRegionName}'");

                    var currentRegionName = pair.Key.Item2;
                    BoardRegion currentRegion = boardContext.BoardData.BoardRegions[currentRegionName];
                    Vertex startVertex, endVertex;

                    // Replacement vertices are searched for at the region's bottom layer height.
                    if (!FindCloseVerticesForSplitLine(boardContext, splitLine, currentRegion.RegionLayerZBottom, out startVertex, out endVertex))
                    {
                        scope.Debug($"Cannot find proper vertices for split line between region '{splitLine.LeftRegionName}' and '{splitLine.RightRegionName}'");
                        continue;
                    }

                    var startVertexCoords = (double[])startVertex.GetPoint();
                    var endVertexCoords = (double[])endVertex.GetPoint();

                    // The new points keep the found vertices' X and Y but sit at the region's top
                    // layer height, converted from board units to SolidWorks units; the found
                    // vertex coordinates are passed alongside.
                    var z = SwUnitConverter.PcbToSw(currentRegion.RegionLayerZTop);
                    double[] startPoint = {startVertexCoords[0], startVertexCoords[1], z};
                    double[] endPoint = {endVertexCoords[0], endVertexCoords[1], z};
                    currentVertices = CreateSplitLineVertexSelectionSet(boardContext, startPoint, startVertexCoords, endPoint, endVertexCoords);

                    // A rebuilt set is kept only with exactly four elements; otherwise the stored
                    // set stays unchanged.
                    if (currentVertices.Count() != 4)
                    {
                        scope.Debug($"Cannot find proper vertices for split line between region '{splitLine.LeftRegionName}' and '{splitLine.RightRegionName}'");
                        continue;
                    }

                    scope.Debug($"Restored vertices for split line between region '{splitLine.LeftRegionName}' and '{splitLine.RightRegionName}'");
                    splitLineVertices[pair.Key] = currentVertices;
                }
            }
        }

        /// <summary>
        /// Stores the vertex set for one rigid region on one side of a split line, then moves the
        /// shared endpoints onto the vertices found. Flex regions get no entry. sameBottomLayer
        /// tells the set builder whether the neighboring region has the same bottom Z.
        /// </summary>
        private static void AddSplitLineVerticesForRegion(SwBoardContext boardContext, BoardRegion region, SplitLine splitLine, double[] startPoint, double[] endPoint)
        {
            if (region.IsFlex)
                return;

            var nextRegionName = splitLine.LeftRegionName == region.Name ? splitLine.RightRegionName : splitLine.LeftRegionName;
            BoardRegion nextRegion = boardContext.BoardData.BoardRegions[nextRegionName];
            var sameBottomLayer = region.RegionLayerZBottom == nextRegion.RegionLayerZBottom;
            PersistentSet<Vertex> vertices = CreateSplitLineVertexSelectionSet(boardContext, startPoint, endPoint, region, sameBottomLayer);

            if (vertices != null)
            {
                // The key pairs the split line with this region's name, so a split line can hold
                // one set per side; an existing entry is overwritten.
                var tuple = new Tuple<SplitLine, string>(splitLine, region.Name);
                boardContext.MultiRegionContext.SplitLineVertices[tuple] = vertices;

                var vertexArray = vertices.ToArray();
                var vertexStartCoords = (double[])vertexArray[1]?.GetPoint();
                var vertexEndCoords = (double[])vertexArray[3]?.GetPoint();
                
                // Slots 1 and 3 hold the start and end vertices, and either may be null. Only when
                // both exist are the endpoints' X and Y replaced in place, leaving Z untouched.
                if (vertexStartCoords != null && vertexEndCoords != null)
                {
                    startPoint[0] = vertexStartCoords[0];
                    startPoint[1] = vertexStartCoords[1];
                    endPoint[0] = vertexEndCoords[0];
                    endPoint[1] = vertexEndCoords[1];
                }
            }
        }

    }
}
