/*
 * Finds the board outline vertices that lie on a split line at height z, and returns the ones
 * nearest to each end of the line. Edges of every solid body are scanned, and only edges lying
 * entirely on the segment in that plane give candidates.
 */
using System;
using SolidWorks.Interop.swconst;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Design;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	public static partial class SplitLineVerticesHelper
	{
		private static bool FindCloseVerticesForSplitLine(SwBoardContext boardContext, SplitLine splitLine, int z,
			out Vertex vertex1, out Vertex vertex2)
		{
			// Both outputs stay null unless candidates are found, so callers must check the return
			// value.
			vertex1 = null;
			vertex2 = null;
			// Endpoints and z are converted to SolidWorks units so they can be compared with
			// vertex coordinates.
			var soldVertexZCoordinate = SwUnitConverter.PcbToSw(z);
			var point1 = new[]
			{
				SwUnitConverter.PcbToSw(splitLine.StartPoint.X), SwUnitConverter.PcbToSw(splitLine.StartPoint.Y),
				soldVertexZCoordinate
			};
			var point2 = new[]
			{
				SwUnitConverter.PcbToSw(splitLine.EndPoint.X), SwUnitConverter.PcbToSw(splitLine.EndPoint.Y),
				soldVertexZCoordinate
			};

			var bodies = (object[])(boardContext.BoardOutlinePart.GetBodies2((int)swBodyType_e.swSolidBody, true));

			var vertices = new List<Vertex>();
			foreach (Body2 body in bodies)
			{
				var edges = body.GetEdges();

				foreach (dynamic rawEdge in edges)
				{
					Edge edge = (Edge)rawEdge;
					Vertex startVertex = (Vertex)edge.GetStartVertex();
					Vertex endVertex = (Vertex)edge.GetEndVertex();
					// Edges without both end vertices are skipped.
					if (startVertex == null || endVertex == null) continue;
					var sp = startVertex.GetPoint();
					var ep = endVertex.GetPoint();
					// Both ends must sit in the z plane and on the segment, each within 1e-6.
					if (Math.Abs(sp[2] - soldVertexZCoordinate) <= 1e-6 && Math.Abs(ep[2] - soldVertexZCoordinate) <= 1e-6 &&
					    GeometryUtilities.IsPointOnLineSegment2d(sp, point1, point2, 1e-6) &&
					    GeometryUtilities.IsPointOnLineSegment2d(ep, point1, point2, 1e-6))
					{
						// A vertex shared by neighbouring edges can be added more than once.
						vertices.Add(startVertex);
						vertices.Add(endVertex);
					}
				}
			}


			if (vertices.Any())
			{
				vertex1 = FindClosestVertex(point1, vertices);
				vertex2 = FindClosestVertex(point2, vertices);
			}
			else
			{
				MechatronicAddin.ErrorHandlingService.Logger.Trace(
					$"There are no vertices were found on split line (X:{point1[0]} Y:{point1[1]}) - (X:{point2[0]} Y:{point2[1]})");
			}

			// True only when both ends of the split line got a vertex.
			return vertex1 != null && vertex2 != null;
		}
	}
}
