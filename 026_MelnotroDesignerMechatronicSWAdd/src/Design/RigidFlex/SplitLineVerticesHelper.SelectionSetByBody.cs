/*
 * Finds the edges of a named board region's solid that run along a split line at the region's top
 * and bottom layer heights, and returns their end vertices as a persistent selection set on the
 * board outline part. The region's feature is looked up by name, then its faces are scanned edge
 * by edge. An edge matches a layer when both of its vertices sit at that layer's Z and both
 * split-line points lie on it in 2D. Null is returned when the region or either edge is not found.
 */
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using System;
using Melnotro.Designer.Mechatronic.Design;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static partial class SplitLineVerticesHelper
    {
        #region Vertex Selection Set Utils

        /// <summary>
        /// Each point is a coordinate array whose index 2 is Z. The top pair is tested at the
        /// region's top Z and the bottom pair at its bottom Z.
        /// </summary>
        private static PersistentSet<Vertex> CreateSplitLineVertexSelectionSetByBody(
            SwBoardContext boardContext, BoardRegion boardRegion, double[] startPointTop, double[] endPointTop, double[] startPointBottom, double[] endPointBottom)
        {
            var region = RigidFlexDocFeatures.GetRegions(boardContext.Assembly,
                boardContext.BoardOutlinePart as ModelDoc2,
                boardContext.MultiRegionContext.ComponentAssemblies,
                boardContext.MultiRegionContext.IsRF20Board).FirstOrDefault(x => x.Key.Name == boardRegion.Name);
            // A region with no feature has no faces to search, so the method gives up.
            var featRegion = region.Value;
            if (featRegion == null)
            {
                return null;
            }
            // Layer heights are converted from PCB units to SolidWorks units so they can be
            // compared with vertex coordinates read from the model.
            double startRegionZ = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZTop);
            double endRegionZ = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZBottom);

            Body2 body2 = featRegion.GetBody();

            // Each Top or Bottom vertex is the edge end nearer the start point, and its
            // InlineWithEndPoint partner is the other end of the same edge.
            Vertex splitVertexTop = null;
            Vertex splitVertexBottom = null;

            Vertex splitVertexTopInlineWithEndPoint = null;
            Vertex splitVertexBottomInlineWithEndPoint = null;

            // Get all the faces
            var swFaces = SwDocFeatures.GetFeatureFaces(featRegion);

            // Go through the faces
            foreach (Face2 swFace in swFaces)
            {
                // Get the edge
                dynamic edges = swFace.GetEdges();

                // Iterate
                if (edges != null)
                {
                    foreach (Edge swEdge in edges)
                    {
                        // Get the vertex
                        var vertex1 = (Vertex)swEdge.GetStartVertex();
                        var vertex2 = (Vertex)swEdge.GetEndVertex();

                        if (vertex1 != null && vertex2 != null)
                        {
                            dynamic vertexPoint1 = vertex1.GetPoint();
                            dynamic vertexPoint2 = vertex2.GetPoint();

                            // Orders the edge so vertex1 is nearer the start point, using the
                            // bottom points for both layers. For example, an edge from (10,0) to
                            // (0,0) with start (0,0) and end (10,0) is 10 from start but 0 from
                            // end, so it is swapped.
                            double tempDistance = SwMathExtenstions.SwPointToPointDistance(vertexPoint1, startPointBottom);
                            if (SwMathExtenstions.SwPointToPointDistance(vertexPoint1, endPointBottom) < tempDistance)
                            {
                                MathUtilities.Swap(ref vertexPoint1, ref vertexPoint2);
                                MathUtilities.Swap(ref vertex1, ref vertex2);
                            }

                            // edge on the split line at the bottom layer check
                            if (splitVertexBottom == null &&
                                Math.Abs(vertexPoint1[2] - endRegionZ) <= 0.000001 &&
                                Math.Abs(vertexPoint2[2] - endRegionZ) <= 0.000001 &&
                                GeometryUtilities.IsPointOnLineSegment2d(startPointBottom, vertexPoint1, vertexPoint2, 0.000001) &&
                                GeometryUtilities.IsPointOnLineSegment2d(endPointBottom, vertexPoint1, vertexPoint2, 0.000001))
                            {
                                // Only the first matching edge per layer is kept, because the null
                                // test skips any later matches.
                                splitVertexBottom = vertex1;
                                splitVertexBottomInlineWithEndPoint = vertex2;
                            }

                            // edge on the split line at the top layer check
                            if (splitVertexTop == null &&
                                Math.Abs(vertexPoint1[2] - startRegionZ) <= 0.000001 &&
                                Math.Abs(vertexPoint2[2] - startRegionZ) <= 0.000001 &&
                                GeometryUtilities.IsPointOnLineSegment2d(startPointTop, vertexPoint1, vertexPoint2, 0.000001) &&
                                GeometryUtilities.IsPointOnLineSegment2d(endPointTop, vertexPoint1, vertexPoint2, 0.000001))
                            {
                                splitVertexTop = vertex1;
                                splitVertexTopInlineWithEndPoint = vertex2;
                            }

                            // Stops scanning this face's edges once both layers are matched; the
                            // check after the loop then stops the face loop too.
                            if (splitVertexTop != null && splitVertexBottom != null)
                            {
                                break;
                            }
                        }
                    }

                    if (splitVertexTop != null && splitVertexBottom != null)
                    {
                        break;
                    }
                }
            }

            // Both edges are required, so a partial match yields no set.
            if (splitVertexTop == null || splitVertexBottom == null)
            {
                return null;
            }

            // The set belongs to the board outline part's document, where the region's vertices
            // live.
            var selectionSet = new PersistentSet<Vertex>((ModelDoc2)boardContext.BoardOutlinePart);
            selectionSet.Add(splitVertexTop);
            selectionSet.Add(splitVertexBottom);
            // The partner vertices are assigned together with their split vertices, so they are
            // non-null here.
            selectionSet.Add(splitVertexTopInlineWithEndPoint);
            selectionSet.Add(splitVertexBottomInlineWithEndPoint);
            return selectionSet;
        }

        #endregion
    }
}
