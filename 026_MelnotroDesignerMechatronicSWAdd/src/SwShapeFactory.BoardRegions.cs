/*
 * Builds board outline shapes and line lists from SolidWorks sketch regions, contours and face
 * loops. Region selection reduces several sketch regions to one, and that region's outer-loop
 * edges go to GetSketchShape. GetSketchShape walks the edges from vertex to vertex, orients each
 * segment to follow the walk, and merges the segments with ShapeUtils.JoinShapes. GetLoopLines
 * separately turns the straight edges of a face loop into oriented BoardLine pairs.
 * GetBoundsFromEdges collects the X and Y coordinates of edge points into a ShapeBoundsHash.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Edge = SolidWorks.Interop.sldworks.Edge;
using Vertex = SolidWorks.Interop.sldworks.Vertex;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
	public static partial class SwShapeFactory
	{
		/// <summary>
		/// Only X and Y are recorded; Z is dropped. An edge with no vertices is sampled at the
		/// parameters stored at indices 6 and 7 of GetCurveParams2 and at their midpoint, so it
		/// still adds points.
		/// </summary>
		private static ShapeBoundsHash GetBoundsFromEdges(object[] edges)
		{
			var map = new ShapeBoundsHash();

			foreach (Edge edge in edges)
			{
				var startVertex = (Vertex) edge.GetStartVertex();
				var endVertex = (Vertex) edge.GetEndVertex();

				if (startVertex == null && endVertex == null)
				{
					edge.IGetCurve();
					double[] parameters = (double[]) edge.GetCurveParams2();
					double param1 = parameters[6];
					double param2 = parameters[7];
					dynamic pt1 = edge.Evaluate2(param1, 0);
					dynamic pt2 = edge.Evaluate2(param2, 0);
					dynamic ptMiddle = edge.Evaluate2((param1 + param2) / 2, 0);
					map.AddValue(pt1[0], pt1[1]);
					map.AddValue(pt2[0], pt2[1]);
					map.AddValue(ptMiddle[0], ptMiddle[1]);
				}
				else
				{
					// Each vertex present is added on its own, so an edge with one vertex adds one
					// point.
					if (startVertex != null)
					{
						var pt = (double[]) startVertex.GetPoint();
						map.AddValue(pt[0], pt[1]);
					}
					if (endVertex != null)
					{
						var pt = (double[]) endVertex.GetPoint();
						map.AddValue(pt[0], pt[1]);
					}
				}
			}
			return map;
		}

		private static GeometricShape OneRegionBoardSketchShape(RegionDescription region)
		{
			// An outer loop is required; without it there is no contour to trace.
			if (region.OuterLoop == null)
			{
				throw new InformationMessageException("Board outline contour is not found");
			}
			GeometricShape sketchShape = GetSketchShape(region.OuterLoop.GetEdges());
			return sketchShape;
		}

		private static GeometricShape SingleBoardSketchShapeWithConstructions(Sketch sketch)
		{
			object[] contours = (object[]) sketch.GetSketchContours();
			if (!contours.Any())
			{
				throw new InformationMessageException("Board outline contour is not found");
			}
			// Only the first contour is traced, and any others are ignored.
			object[] edges = ((object[]) ((SketchContour) contours.First()).GetEdges()).ToArray();
			GeometricShape sketchShape = GetSketchShape(edges);
			return sketchShape;
		}

		/// <summary>
		/// A single region is returned unchanged. Otherwise the one region with inner loops wins,
		/// but only if its inner-loop count equals the number of regions without inner loops. For
		/// example, one region with 2 holes plus 2 hole regions gives 2 == 2, so the outer region
		/// is returned. A count mismatch, or no region with inner loops, falls back to
		/// TryToGetRegion.
		/// </summary>
		private static RegionDescription SelectBoardOutlineRegion(RegionDescription[] regions)
		{
			RegionDescription outerRegion = null;
			int outerRegionCounts = 0;
			int innerRegionCounts = 0;
			if (regions.Count() == 1)
			{
				return regions.First();
			}

			foreach (var region in regions)
			{
				if (region.CountInnerLoops > 0)
				{
					outerRegion = region;
					outerRegionCounts++;
				}
				else
				{
					innerRegionCounts++;
				}
			}

			// Two or more regions with inner loops are rejected before any fallback is tried.
			if (outerRegionCounts > 1)
			{
				throw new InformationMessageException("Board sketch with multiple outer contours are not supported.");
			}
			if (outerRegion == null)
			{
				if (TryToGetRegion(regions, out var checkedRegion)) return checkedRegion;
				throw new InformationMessageException("Board outline contour is not found");
			}
			if (outerRegion.CountInnerLoops != innerRegionCounts)
			{
				if (TryToGetRegion(regions, out var checkedRegion)) return checkedRegion;
				throw new InformationMessageException("Can't parse contours at board outline sketch");
			}
			return outerRegion;
		}

		/// <summary>
		/// If any region's sketch contains construction geometry, the first region in the array is
		/// returned, not the one that matched. The warning is logged only if the same message is
		/// not already present.
		/// </summary>
		private static bool TryToGetRegion(RegionDescription[] regions, out RegionDescription region)
		{
			region = null;
			if (regions.Count() > 1)
			{
				foreach (var item in regions)
				{
					if (((object[]) item.Region.Sketch.GetSketchSegments()).Cast<SketchSegment>().Any(s => s.ConstructionGeometry))
					{
						if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(w =>
							    w.Message == LocalizedStrings.MessageMoreThanOneRegionFound))
						{
							MechatronicAddin.ErrorHandlingService.LogWarning(
								LocalizedStrings.MessageMoreThanOneRegionFound);
						}

						region = regions.First();
						return true;
					}
				}
			}

			return false;
		}

		private static GeometricShape MultiRegionBoardSketchShape(RegionDescription[] regions)
		{
			var selectedRegion = SelectBoardOutlineRegion(regions);
			return selectedRegion == null ? null : OneRegionBoardSketchShape(selectedRegion);
		}

		/// <summary>
		/// Returns null for an empty loop. Non-line edges are skipped, so the list can be shorter
		/// than the edge count.
		/// </summary>
		public static List<BoardLine> GetLoopLines(Loop2 loop)
		{
			object[] edges = loop.GetEdges();
			if (edges == null || edges.Length == 0)
			{
				return null;
			}

			Face2 face = loop.GetFace();
			List<BoardLine> lines = new List<BoardLine>(edges.Length);
			foreach (Edge item in edges)
			{
				var curve = item.GetCurve() as Curve;
				CurveParamData data = item.GetCurveParams3();
				var tag = data.CurveTag;
				if (data.CurveType != (int) swCurveTypes_e.swCURVE_LINE)
				{
					continue;
				}
				GeometricShape shape = GetLineShape(curve, data);
				// Each false sense flips the line once, so when both are false the original
				// direction is restored.
				if (!data.Sense)
					shape.Reverse();
				if (!item.EdgeInFaceSense(face))
					shape.Reverse();

				lines.Add(new BoardLine(shape.GetStartPoint(), shape.GetEndPoint()));
			}

			return lines;
		}

		[MethodImpl(MethodImplOptions.NoOptimization)]
		public static GeometricShape GetSketchShape(object[] contourEdges)
		{
			if (contourEdges == null || contourEdges.Length == 0)
			{
				return null;
			}

			List<GeometricShape> contourSegments = new List<GeometricShape>();

			Edge currentEdge = contourEdges[0] as Edge;

			ISet<Edge> processedEdges = new HashSet<Edge>();

			Vertex prevVertex = null;
			// Each pass handles one edge and then moves to an unprocessed edge at the far vertex.
			// The walk ends when no such edge remains.
			while (currentEdge != null)
			{
				processedEdges.Add(currentEdge); //prevent endless loop
				GeometricShape segment = GetSketchShape(contourEdges, currentEdge);

				Vertex nextVertex = null;
				// The first edge keeps its own direction, and its end vertex becomes the junction.
				if (prevVertex == null)
				{
					nextVertex = currentEdge.GetEndVertex() as Vertex;
				}
				else if (prevVertex == (currentEdge.GetEndVertex() as Vertex))
				{
					nextVertex = currentEdge.GetStartVertex() as Vertex;
					segment?.Reverse();
				}
				else if (prevVertex == (currentEdge.GetStartVertex() as Vertex))
				{
					nextVertex = currentEdge.GetEndVertex() as Vertex;
				}
				else
				{
					// The edge touches neither end of the previous junction, so the edges do not
					// form one chain.
					throw new InformationMessageException("Disjoined sketchs are not supported");
				}

				currentEdge = null;
				if (nextVertex != null)
				{
					object[] edges = nextVertex.GetEdges() as object[];
					// The current edge is already in processedEdges and is skipped. If several
					// edges are unprocessed, the last one listed is chosen.
					foreach (var item in edges)
					{
						Edge e = (Edge) item;

						if (!processedEdges.Contains(e)) //prevent endless loop
						{
							currentEdge = e;
						}
					}
				}

				prevVertex = nextVertex;

				if (segment != null)
				{
					contourSegments.Add(segment);
				}
			}

			var sketchShape = ShapeUtils.JoinShapes(contourSegments);
			return sketchShape;
		}
	}
}
