/*
 * Finds the board edges that meet split-line vertices, using a four-slot vertex array in which
 * some slots may be null. One path starts from a filled slot and, for each axis whose partner slot
 * is filled, takes the first edge with an endpoint close to that partner vertex. The other path
 * picks an edge from edge/value pairs only when exactly one value lies within 2e-06 of an expected
 * length, and it logs a warning when several edges qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static partial class SplitLineVerticesHelper
    {
        /// <summary>
        /// Slots pair as 0↔2 and 1↔3 for the horizontal edge, and as 0↔1 and 2↔3 for the vertical
        /// edge. A null partner means the board starts on that side, so that edge stays null. Edges
        /// are matched only by endpoint position; the dictionary values are ignored here.
        /// </summary>
        private static void TryToGetHorizontalVerticalEdges(Vertex[] vertices, int validVertexIndex, 
            Dictionary<Edge, double> edges, out Edge horizontalEdge, out Edge verticalEdge)
        {
            horizontalEdge = null;
            verticalEdge = null;
            bool boardStartOnTop = (validVertexIndex == 0 && vertices[2] == null) ||
                                   (validVertexIndex == 2 && vertices[0] == null)
                                   || (validVertexIndex == 1 && vertices[3] == null)
                                   || (validVertexIndex == 3 && vertices[1] == null);

            bool boardStartOnLeft = (validVertexIndex == 0 && vertices[1] == null) ||
                                    (validVertexIndex == 1 && vertices[0] == null)
                                    || (validVertexIndex == 2 && vertices[3] == null)
                                    || (validVertexIndex == 3 && vertices[2] == null);

            if (!boardStartOnTop)
            {
                Vertex oppositeVertex = vertices[1];
                // The default handles index 3, whose partner is slot 1. The chosen partner is
                // non-null because boardStartOnTop was false. For example, index 2 with slot 0
                // filled uses slot 0.
                switch (validVertexIndex)
                {
                    case 0:
                        oppositeVertex = vertices[2];
                        break;
                    case 1:
                        oppositeVertex = vertices[3];
                        break;
                    case 2:
                        oppositeVertex = vertices[0];
                        break;
                }

                double[] oppositePoint = oppositeVertex.GetPoint();

                // If no edge touches the partner point, the result stays null. If several edges
                // touch it, the first one in dictionary enumeration order wins.
                horizontalEdge = edges.Where(e => (SwMathExtenstions.SwPointsAreClose(oppositePoint, e.Key.GetStartVertex().GetPoint())
                                                   || SwMathExtenstions.SwPointsAreClose(oppositePoint, e.Key.GetEndVertex().GetPoint())))
                    .Select(e => e.Key).FirstOrDefault();
            }
            if (!boardStartOnLeft)
            {
                Vertex oppositeVertex = vertices[2];
                // The default handles index 3, whose partner is slot 2.
                switch (validVertexIndex)
                {
                    case 0:
                        oppositeVertex = vertices[1];
                        break;
                    case 1:
                        oppositeVertex = vertices[0];
                        break;
                    case 2:
                        oppositeVertex = vertices[3];
                        break;
                }
                double[] oppositePoint = oppositeVertex.GetPoint();

                verticalEdge = edges.Where(e => (SwMathExtenstions.SwPointsAreClose(oppositePoint, e.Key.GetStartVertex().GetPoint())
                                                 || SwMathExtenstions.SwPointsAreClose(oppositePoint, e.Key.GetEndVertex().GetPoint())))
                    .Select(e => e.Key).FirstOrDefault();
            }
        }

        private static bool TryToGetHorizontalEdge(IEnumerable<KeyValuePair<Edge, double>> edges,
            double spliLineLength, out Edge horizontalEdge)
        {
            horizontalEdge = null;
            // The tolerance is absolute, so a split line of 0.01 accepts values from 0.009998 to
            // 0.010002. The query is lazy and is evaluated again by Any, Count and First.
            var horEdges = edges.Where(e => Math.Abs(spliLineLength - e.Value) <= 2e-06);
            if (!horEdges.Any())
                return false;
            if (horEdges.Count() > 1)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn(
                    "Cannot restore splitline vertices by graphics (there are several edges as candidate for splitline edge)");
                return false;
            }
            horizontalEdge = horEdges.First().Key;
            return true;
        }

        private static bool TryToGetVerticalEdge(IEnumerable<KeyValuePair<Edge, double>> edges, double edgeHeight1,
            double edgeHeight2, out Edge verticalEdge)
        {
            verticalEdge = null;
            // An edge that matches either height counts once. Two edges that each match a
            // different height are still treated as ambiguous.
            var vertEdges = edges.Where(e => Math.Abs(edgeHeight1 - e.Value) <= 2e-06 || Math.Abs(edgeHeight2 - e.Value) <= 2e-06);
            if (!vertEdges.Any())
                return false;
            if (vertEdges.Count() == 1)
            {
                verticalEdge = vertEdges.First().Key;
                return true;
            }
            MechatronicAddin.ErrorHandlingService.Logger.Warn(
                "Cannot restore splitline vertices by graphics (there are several edges as candidate for vertical edge)");
            return false;
        }

        private static int GetNotNullVertexIndex(this Vertex[] vertices)
        {
            // Returns the first filled slot, so [null, v, null, w] gives 1. Returns -1 when every
            // slot is null or the array is empty.
            for (int i = 0; i < vertices.Count(); i++)
            {
                if (vertices[i] != null)
                    return i;
            }
            return -1;
        }

    }
}
