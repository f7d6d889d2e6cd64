/*
 * Finds and repairs the four corner vertices of a split line (start and end, each on the top and
 * bottom face) on the board model. Each corner point is probed along the Z axis, and the resulting
 * selection is captured as a persistent SolidWorks selection set. When corners are missing, the
 * lookup on the board outline's solid bodies lets a single missing corner be rebuilt from the
 * other three as a parallelogram. The repair expects the array order start-top, start-bottom,
 * end-top, end-bottom and writes the found vertex back into that array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static partial class SplitLineVerticesHelper
    {
        private static PersistentSet<Vertex> CreateSplitLineVertexSelectionSet(SwBoardContext boardContext, double[] startPointTop, double[] startPointBottom, double[] endPointTop, double[] endPointBottom)
        {
            var swModel = ((ModelDoc2)boardContext.Assembly);
            // Two probe directions along Z, 1000 board units down and 1000 up, converted to
            // SolidWorks units; every corner is probed with both.
            var vectors = new List<double[]> {
                new[]{ 0.0, 0.0, SwUnitConverter.PcbToSw(-1000) },
                new[]{ 0.0, 0.0, SwUnitConverter.PcbToSw(1000) } };

            var startPointTopVectors = SelectVertexByDirections(swModel, startPointTop, vectors, true);
            var startPointBottomVectors = SelectVertexByDirections(swModel, startPointBottom, vectors, true);
            var endPointTopVectors = SelectVertexByDirections(swModel, endPointTop, vectors, true);
            var endPointBottomVectors = SelectVertexByDirections(swModel, endPointBottom, vectors, true);

            // The first pass can leave items selected, so clearing here means the set below holds
            // only what the second pass selects, using the first pass's results.
            swModel.ClearSelection2(true);
            SelectVertexByDirection(swModel, startPointTop, startPointTopVectors, false);
            SelectVertexByDirection(swModel, startPointBottom, startPointBottomVectors, false);
            SelectVertexByDirection(swModel, endPointTop, endPointTopVectors, false);
            SelectVertexByDirection(swModel, endPointBottom, endPointBottomVectors, false);

            var set = new PersistentSet<Vertex>(swModel);
            set.AddCurrentSelection();
            // The selection is cleared again once the set has captured it, so callers start with
            // an empty selection.
            swModel.ClearSelection2(true);

            return set;
        }

        private static Vertex FindVertexByPoint(SwBoardContext boardContext, double[] point)
        {
            // Returns the first vertex, across all solid bodies of the board outline part, that
            // lies close to the point, or null when none matches.
            foreach (Body2 body in ((object[])boardContext.BoardOutlinePart.GetBodies2((int)swBodyType_e.swSolidBody, true)))
            {
                foreach (var v in body.GetVertices())
                {
                    if (v != null && SwMathExtenstions.SwPointsAreClose(point, v.GetPoint()))
                    {
                        return v;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when the array ends with at most one gap that this method accepts. Returns
        /// false for a wrong length, for all four missing, or for an unresolved gap.
        /// </summary>
        private static bool TryToFixCoordSystemVertices(SwBoardContext boardContext, Vertex[] vertices, List<byte[]> references, SplitLine splitLine, string regionName)
        {
            if (vertices.Length != 4)
            {
                return false;
            }

            var nullCount = vertices.Where(v => v is null).Count();
            if (nullCount == 0)
            {
                return true;
            }
            if (nullCount == 4)
            {
                return false;
            }

            // Two or three missing corners go to the edge-based repair, which works on the same
            // array. The count is taken again afterwards, and more than one remaining gap means
            // failure.
            if (nullCount > 1)
            {
                if (!TryToFixCoordSystemVerticesByEdges(boardContext, vertices, references, splitLine, regionName))
                {
                    return false;
                }

                nullCount = vertices.Where(v => v is null).Count();
                if (nullCount > 1)
                {
                    return false;
                }
            }

            // A missing end-top corner is left null and still reported as success.
            if (vertices[2] is null)
            {
                return true;
            }

            var StartPointTop = vertices[0] is null ? null : (double[])vertices[0].GetPoint();
            var StartPointBottom = vertices[1] is null ? null : (double[])vertices[1].GetPoint();
            var EndPointTop = vertices[2] is null ? null : (double[])vertices[2].GetPoint();
            var EndPointBottom = vertices[3] is null ? null : (double[])vertices[3].GetPoint();

            double x, y, z;
            int i = 0;
            // Each branch closes the parallelogram: the missing corner equals its two neighbours
            // summed minus the opposite corner. Start-top (0,0,1), start-bottom (0,0,0) and
            // end-top (5,0,1) give end-bottom (5,0,0) in the last branch, with i = 3.
            if (StartPointTop is null)
            {
                x = StartPointBottom[0] + EndPointTop[0] - EndPointBottom[0];
                y = StartPointBottom[1] + EndPointTop[1] - EndPointBottom[1];
                z = StartPointBottom[2] + EndPointTop[2] - EndPointBottom[2];
            }
            else if (StartPointBottom is null)
            {
                x = StartPointTop[0] + EndPointBottom[0] - EndPointTop[0];
                y = StartPointTop[1] + EndPointBottom[1] - EndPointTop[1];
                z = StartPointTop[2] + EndPointBottom[2] - EndPointTop[2];
                i = 1;
            }
            else
            {
                x = StartPointBottom[0] + EndPointTop[0] - StartPointTop[0];
                y = StartPointBottom[1] + EndPointTop[1] - StartPointTop[1];
                z = StartPointBottom[2] + EndPointTop[2] - StartPointTop[2];
                i = 3;
            }

            var point = new[] { x, y, z };
            // The computed point must coincide with an existing board vertex; otherwise false is
            // returned and the array is left as it was.
            var vertex = FindVertexByPoint(boardContext, point);
            if (vertex != null)
            {
                vertices[i] = vertex;
                return true;
            }

            return false;
        }
    }
}
