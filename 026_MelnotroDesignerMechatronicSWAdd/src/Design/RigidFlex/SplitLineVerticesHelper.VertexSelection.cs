/*
 * Finds the SolidWorks vertices at the ends of a split line through a board region's thickness.
 * Corner points combine the line's start and end XY with the region's top and bottom Z, converted
 * from PCB units. A position-based lookup must return four vertices at the expected Z, or a
 * body-based lookup is used. Ray selection casts from a board point along candidate directions and
 * keeps the direction whose selected vertex is nearest the ray origin.
 */
#region using Directives

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static partial class SplitLineVerticesHelper
    {
        /// <summary>
        /// Linear scan that returns null for an empty list; both points are re-read from SolidWorks
        /// on every comparison, including the current best.
        /// </summary>
        private static Vertex FindClosestVertex(double[] point, List<Vertex> vertices)
        {
            Vertex closest = null;

            foreach (Vertex vertex in vertices)
            {
                if (closest == null)
                {
                    closest = vertex;
                    continue;
                }

                dynamic dynamicVertexPoint = vertex.GetPoint();
                dynamic dynamicClosestPoint = closest.GetPoint();

                // Strict less-than keeps the earlier vertex when distances are equal.
                if (SwMathExtenstions.Get2dLineLength(dynamicVertexPoint, point) <
                    SwMathExtenstions.Get2dLineLength(dynamicClosestPoint, point))
                {
                    closest = vertex;
                }
            }

            return closest;
        }

        /// <summary>
        /// Spreads the seven values of the ray's array form into the positional arguments of the
        /// SolidWorks call and passes the selection flags through unchanged.
        /// </summary>
        private static bool SelectByRay(this ModelDocExtension extension, RaySelection raySelection, int typeWanted, bool append, int mark, int option)
        {
            var p = raySelection.ToArray();
            return extension.SelectByRay(p[0], p[1], p[2], p[3], p[4], p[5], p[6], typeWanted, append, mark, option);
        }

        /// <summary>
        /// With exactly one direction, returns it on the first vertex hit; with several, returns
        /// the direction whose selected vertex is closest to boardPoint, or null when no ray
        /// selects a vertex.
        /// </summary>
        private static double[] SelectVertexByDirections(ModelDoc2 modelDoc, double[] boardPoint, List<double[]> directions, bool clearSelection)
        {
            SelectionMgr selectionMgr = (SelectionMgr)modelDoc.SelectionManager;

            double[] bestDirection = null;
            double minDistance = double.MaxValue;

            foreach (double[] direction in directions)
            {
                if (clearSelection)
                {
                    // Because append is true, clearing first makes the vertex read back below
                    // belong to this ray.
                    modelDoc.ClearSelection2(true);
                }

                RaySelection raySelection = new RaySelection(boardPoint[0], boardPoint[1], boardPoint[2],
                    direction[0], direction[1], direction[2]);

                if (modelDoc.Extension.SelectByRay(raySelection, (int)swSelectType_e.swSelVERTICES, true, 0, 0))
                {
                    // A single candidate needs no comparison, so the hit vertex is never read.
                    if (directions.Count == 1)
                    {
                        return direction;
                    }

                    // Index 1 with mark -1 reads the first selected object whatever its mark;
                    // non-vertex objects are skipped.
                    if (selectionMgr.GetSelectedObject6(1, -1) is Vertex selectedVertex)
                    {
                        var vertexPoint = (double[])selectedVertex.GetPoint();
                        double distance = SwMathExtenstions.SwPointToPointDistance(vertexPoint, raySelection.From);

                        // Ties keep the earlier direction; hits at 0.002 and then 0.001 from the
                        // origin select the second direction.
                        if (minDistance > distance)
                        {
                            minDistance = distance;
                            bestDirection = direction;
                        }
                    }
                }
            }

            return bestDirection;
        }

        private static double[] SelectVertexByDirection(ModelDoc2 modelDoc, double[] boardPoint, double[] direction, bool clearSelection)
        {
            // A null direction returns null without touching the selection.
            if (direction == null)
            {
                return null;
            }

            return SelectVertexByDirections(modelDoc, boardPoint, new List<double[]> { direction }, clearSelection);
        }

        private static PersistentSet<Vertex> CreateSplitLineVertexSelectionSet(SwBoardContext boardContext, double[] startPoint, double[] endPoint,
            BoardRegion boardRegion, bool isBottomSplitLine)
        {
            // Region Z limits are converted with PcbToSw before being paired with the start and
            // end XY.
            double top = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZTop);
            double bottom = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZBottom);
            double[] startPointTop = new double[] { startPoint[0], startPoint[1], top };
            double[] startPointBottom = new double[] { startPoint[0], startPoint[1], bottom };
            double[] endPointTop = new double[] { endPoint[0], endPoint[1], top };
            double[] endPointBottom = new double[] { endPoint[0], endPoint[1], bottom };

            PersistentSet<Vertex> persistentSet = CreateSplitLineVertexSelectionSet(boardContext, boardRegion,
                startPointTop, startPointBottom, endPointTop, endPointBottom, isBottomSplitLine);

            // Only a null result from the position-based lookup triggers the body-based one.
            if (persistentSet != null)
            {
                return persistentSet;
            }

            // Select by body
            return CreateSplitLineVertexSelectionSetByBody(boardContext, boardRegion,
                startPointTop, endPointTop, startPointBottom, endPointBottom);
        }

        /// <summary>
        /// Returns the set only when it holds exactly four vertices and the checked pair lies
        /// within 1e-6 of the expected Z; any other count, or a mismatch, gives null.
        /// </summary>
        private static PersistentSet<Vertex> CreateSplitLineVertexSelectionSet(SwBoardContext boardContext, BoardRegion boardRegion,
            double[] startPointTop, double[] startPointBottom, double[] endPointTop, double[] endPointBottom, bool isBottomSplitLine)
        {
            double top = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZTop);
            double bottom = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZBottom);

            PersistentSet<Vertex> persistentSet = CreateSplitLineVertexSelectionSet(boardContext,
                startPointTop, startPointBottom, endPointTop, endPointBottom);

            var vertices = persistentSet.ToArray();
            bool allVertices = vertices.Count() == 4;

            // Points are read only when all four vertices exist, so the null values are never
            // dereferenced.
            double[] endPointBottomLocal = allVertices ? (double[])vertices[1].GetPoint() : null;
            double[] endPointTopLocal = allVertices ? (double[])vertices[3].GetPoint() : null;
            double[] startPointBottomLocal = allVertices ? (double[])vertices[0].GetPoint() : null;
            double[] startPointTopLocal = allVertices ? (double[])vertices[2].GetPoint() : null;

            if (allVertices)
            {
                // A bottom split line checks vertices 1 and 3 against the bottom Z, and any other
                // line checks vertices 0 and 2 against the top Z. For example, a bottom of 0.0016
                // and a vertex Z of 0.0016000004 differ by 4e-10 and pass.
                if (isBottomSplitLine)
                {
                    if (Math.Abs(endPointBottomLocal[2] - bottom) <= 1e-06 &&
                        Math.Abs(endPointTopLocal[2] - bottom) <= 1e-06)
                    {
                        return persistentSet;
                    }
                }
                else if (Math.Abs(startPointBottomLocal[2] - top) <= 1e-06 &&
                    Math.Abs(startPointTopLocal[2] - top) <= 1e-06)
                {
                    return persistentSet;
                }
            }

            // Null sends the caller to the body-based lookup.
            return null;
        }
    }
}
