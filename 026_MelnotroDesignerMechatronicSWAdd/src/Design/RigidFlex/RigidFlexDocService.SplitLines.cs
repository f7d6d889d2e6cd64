/*
 * Finds the four vertices that define a region's coordinate system along a split line, and tries
 * to repair the set when it is incomplete or holds duplicates. GetSplitLineVertices looks up the
 * persisted set for a split line and region pair. If that set is malformed, it clears duplicates
 * whose persistent reference no longer matches, then tries to repair it.
 * TryToFixCoordSystemVerticesByEdges rebuilds missing slots from a surviving vertex by picking a
 * horizontal and a vertical feature edge through it and taking their far ends. Failures are logged
 * and reported as a null result or an exception.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static partial class SplitLineVerticesHelper
    {
        /// <summary>
        /// Returns false when no vertex survives, when no edges meet the surviving vertex, or when
        /// no suitable edge or vertex can be found; slots that are already filled are never
        /// overwritten.
        /// </summary>
        private static bool TryToFixCoordSystemVerticesByEdges(SwBoardContext boardContext,
           Vertex[] vertices, List<byte[]> references, SplitLine splitLine, string regionName)
        {
            // At least one known vertex is needed as the anchor for the edge search.
            var notNullVertexCount = vertices.Count(v => v != null);
            if (notNullVertexCount == 0) return false;

            var splitLinePoints = boardContext.MultiRegionContext.SnappedSplitLines[splitLine];
            var regions = RigidFlexDocFeatures.GetRegions(boardContext.Assembly, boardContext.BoardOutlinePart as ModelDoc2, boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board);
            var regionData = regions.FirstOrDefault(x => x.Key.Name == regionName);
            // The region on the other side of the split line; its layer heights decide the
            // expected vertical edge height.
            var flexRegionName = splitLine.LeftRegionName == regionName ? splitLine.RightRegionName : splitLine.LeftRegionName;
            var flexRegion = regions.FirstOrDefault(x => x.Key.Name == flexRegionName).Key;

            var region = regionData.Key;
            var feature = regionData.Value;

            // Only the first non-null slot is used as the anchor; its index decides which slots
            // the found vertices go into.
            var validVertexIndex = GetNotNullVertexIndex(vertices);
            var validVertex = vertices[validVertexIndex];
            double[] validVertexPoint = validVertex.GetPoint();
            // Edges of the region's feature that touch the anchor point, each paired with a
            // length, are the candidates for both directions.
            var edges = SwDocFeatures.GetFeatureEdgesWithLength(feature, validVertexPoint);
            if (edges.Any())
            {
                Edge horizontalEdge = null;
                Edge verticalEdge = null;
                // With a second known vertex, the edges may be identified directly from the
                // existing geometry before falling back to matching by length.
                if (notNullVertexCount > 1)
                    TryToGetHorizontalVerticalEdges(vertices, validVertexIndex, edges, out horizontalEdge, out verticalEdge);

                // Fallback: the horizontal edge is matched by the snapped split line's length. The
                // vertical edge, if already chosen, is excluded so one edge cannot serve both
                // roles.
                if (horizontalEdge == null)
                {
                    var length = splitLinePoints.Item1.SwPointToPointDistance(splitLinePoints.Item2);
                    if (!TryToGetHorizontalEdge(edges.Where(e => e.Key != verticalEdge), length, out horizontalEdge))
                        return false;
                }

                // Fallback: the vertical edge is matched by the region's layer thickness and by a
                // height that depends on the anchor slot, excluding the chosen horizontal edge.
                if (verticalEdge == null)
                {
                    var length = SwUnitConverter.PcbToSw(region.RegionLayerZTop - region.RegionLayerZBottom);
                    var height = GetVerticalEdgeHeight(validVertexIndex, region, flexRegion);
                    if (!TryToGetVerticalEdge(edges.Where(e => e.Key != horizontalEdge), length, height, out verticalEdge))
                        return false;
                }

                // Each edge's far end, seen from the anchor, gives the vertex for the adjacent
                // slot.
                var horizontalVertex = GetSecondVertex(horizontalEdge, validVertexPoint);
                var verticalVertex = GetSecondVertex(verticalEdge, validVertexPoint);
                if (horizontalVertex == null && verticalVertex == null)
                    return false;

                // The far ends are re-resolved by their coordinates through the board context
                // before being stored.
                horizontalVertex = FindVertexByPoint(boardContext, horizontalVertex.GetPoint());
                verticalVertex = FindVertexByPoint(boardContext, verticalVertex.GetPoint());

                if (horizontalVertex == null && verticalVertex == null)
                    return false;

                AssignVertices(validVertexIndex, vertices, horizontalVertex, verticalVertex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Slots 1 and 3 are measured against the bottom faces and slots 0 and 2 against the top
        /// faces. If the faces coincide within 1e-6, the opposite face of the flex region is used.
        /// Example, board Z 0..1.6 and flex Z 0..0.1: slot 1 gives 0.1 − 0 = 0.1, and slot 0 gives
        /// |0.1 − 1.6| = 1.5.
        /// </summary>
        private static double GetVerticalEdgeHeight(int validVertexIndex, BoardRegion boardRegion, BoardRegion flexRegion)
        {
            var height = 0.0;
            if (validVertexIndex == 1 || validVertexIndex == 3)
            {
                if (Math.Abs(flexRegion.RegionLayerZBottom - boardRegion.RegionLayerZBottom) <= 0.000001)
                    height = flexRegion.RegionLayerZTop - boardRegion.RegionLayerZBottom;
                else height = flexRegion.RegionLayerZBottom - boardRegion.RegionLayerZBottom;
            }
            else
            {
                if (Math.Abs(flexRegion.RegionLayerZTop - boardRegion.RegionLayerZTop) <= 0.000001)
                    height = flexRegion.RegionLayerZBottom - boardRegion.RegionLayerZTop;
                else height = flexRegion.RegionLayerZTop - boardRegion.RegionLayerZTop;
            }

            // The sign is dropped because only the magnitude is compared, and the value is
            // converted into SolidWorks units.
            return SwUnitConverter.PcbToSw(Math.Abs(height));
        }

        /// <summary>
        /// Returns the end that does not match the point. If the point matches neither end, the
        /// start vertex is returned.
        /// </summary>
        private static Vertex GetSecondVertex(Edge edge, double[] point)
        {
            if (edge == null) return null;
            var verticeStart = edge.GetStartVertex();
            var startPoint = (double[])((Vertex)verticeStart).GetPoint();
            var verticeEnd = edge.GetEndVertex();
            var endPoint = (double[])((Vertex)verticeEnd).GetPoint();
            if (point.SwPointsAreClose(startPoint))
                return (Vertex)verticeEnd;

            return (Vertex)verticeStart;
        }

        /// <summary>
        /// Horizontal edges link slots 0–2 and 1–3, and vertical edges link slots 0–1 and 2–3. For
        /// example, anchor 2 puts the horizontal far end in slot 0 and the vertical far end in slot
        /// 3.
        /// </summary>
        private static void AssignVertices(int validVertexIndex, Vertex[] vertices, Vertex horizontalVertex, Vertex verticalVertex)
        {
            if (validVertexIndex == 0)
                AssignVertices(vertices, horizontalVertex, 2, verticalVertex, 1);
            else if (validVertexIndex == 1)
                AssignVertices(vertices, horizontalVertex, 3, verticalVertex, 0);
            else if (validVertexIndex == 2)
                AssignVertices(vertices, horizontalVertex, 0, verticalVertex, 3);
            else AssignVertices(vertices, horizontalVertex, 1, verticalVertex, 2);
        }

        /// <summary>
        /// Fills a slot only when a vertex was found and the slot is still empty.
        /// </summary>
        private static void AssignVertices(Vertex[] vertices,
            Vertex vertex1, int vertexNumber1, Vertex vertex2, int vertexNumber2)
        {
            if (vertex1 != null && vertices[vertexNumber1] == null)
                vertices[vertexNumber1] = vertex1;
            if (vertex2 != null && vertices[vertexNumber2] == null)
                vertices[vertexNumber2] = vertex2;
        }

        /// <summary>
        /// Warns only for split lines already recorded as failed.
        /// </summary>
        private static void LogFailedSplitLineWarning(SwBoardContext boardContext, SplitLine splitLine)
        {
            if (boardContext.MultiRegionContext.FailedSplitLines.Contains(splitLine))
                MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageUnableBuildSplitLineTryAdjust, splitLine.LeftRegionName, splitLine.RightRegionName));
        }

        /// <summary>
        /// Returns null when repair fails. On success after repair, verticesModelDoc is switched to
        /// the board outline part and verticesWereCorrected is set, so callers must use the
        /// returned document rather than the stored one.
        /// </summary>
        public static Vertex[] GetSplitLineVertices(this SwBoardContext boardContext, SplitLine splitLine,
            string regionName, out ModelDoc2 verticesModelDoc, out bool verticesWereCorrected)
        {
            var assemblyModelDoc2 = (ModelDoc2)boardContext.Assembly;
            verticesWereCorrected = false;

            // Sets are keyed by both split line and region, so each side of a split line has its
            // own set.
            var key = Tuple.Create(splitLine, regionName);
            if (!boardContext.MultiRegionContext.SplitLineVertices.TryGetValue(key, out var persistentSet))
            {
                LogFailedSplitLineWarning(boardContext, splitLine);
                throw new InformationMessageException(string.Format(LocalizedStrings.UnableDefineCoordSystem0Region, regionName));
            }

            verticesModelDoc = persistentSet.ModelDoc;
            var vertices = persistentSet.ToArray();
            // A valid set has exactly four distinct vertices with slots 0, 1 and 3 present; slot 2
            // may be null.
            if (vertices.Length != 4 || vertices[1] == vertices[3] || vertices[1] == vertices[0] ||
                vertices[3] == vertices[0] || vertices[0] == vertices[2] || vertices[1] == vertices[2] || vertices[3] == vertices[2] ||
                vertices[0] == null || vertices[1] == null || vertices[3] == null)
            {
                // Runs first so that duplicate entries become null slots that the repair step can
                // fill.
                UpdateBadReferencedVertices(verticesModelDoc, vertices, persistentSet.References);

                if (!TryToFixCoordSystemVertices(boardContext, vertices, persistentSet.References, splitLine, regionName))
                {
                    LogFailedSplitLineWarning(boardContext, splitLine);
                    // On SolidWorks versions before 2020, missing required slots add a warning
                    // suggesting an upgrade.
                    if (SolidAddIn.SolidWorksVersion < 2020 && vertices.Length >= 4 && (vertices[0] == null || vertices[1] == null || vertices[3] == null))
                        MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageUnableCreateCoordSystemUpgradeSW, regionName));

                    return null;
                }

                verticesWereCorrected = true;
                verticesModelDoc = (ModelDoc2)boardContext.BoardOutlinePart;
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Restored vertices for split line between region'{splitLine.RightRegionName}' " +
                    $"and '{splitLine.LeftRegionName}' to create coordinate system");
            }
            return vertices;
        }

        /// <summary>
        /// Checks all six index pairs; sets that do not have four entries are left unchanged.
        /// </summary>
        private static void UpdateBadReferencedVertices(ModelDoc2 modelDoc, Vertex[] vertices, List<byte[]> references)
        {
            if (vertices.Length != 4)
                return;

            UpdateBadReferencedVertices(modelDoc, vertices, 1, 3, references);
            UpdateBadReferencedVertices(modelDoc, vertices, 1, 0, references);
            UpdateBadReferencedVertices(modelDoc, vertices, 0, 3, references);
            UpdateBadReferencedVertices(modelDoc, vertices, 0, 2, references);
            UpdateBadReferencedVertices(modelDoc, vertices, 1, 2, references);
            UpdateBadReferencedVertices(modelDoc, vertices, 3, 2, references);
        }

        /// <summary>
        /// Acts only when both slots hold the same non-null vertex. Each slot's current persistent
        /// reference is compared with the bytes stored for that slot, and any slot whose bytes
        /// differ is cleared. If both match, both slots are kept.
        /// </summary>
        private static void UpdateBadReferencedVertices(ModelDoc2 modelDoc, Vertex[] vertices, int n1, int n2, List<byte[]> references)
        {
            var verticesArray = vertices;
            if (verticesArray[n1] != null && verticesArray[n1] == verticesArray[n2])
            {
                var referenceBytes = references[n1];
                byte[] verticeBytes = modelDoc.Extension.GetPersistReference3(vertices[n1]);
                if (!referenceBytes.SequenceEqual(verticeBytes))
                    vertices[n1] = null;

                referenceBytes = references[n2];
                verticeBytes = modelDoc.Extension.GetPersistReference3(vertices[n2]);
                if (!referenceBytes.SequenceEqual(verticeBytes))
                    vertices[n2] = null;
            }
        }
    }
}
