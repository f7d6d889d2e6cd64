/*
 * Reads a SolidWorks board sketch and turns it into board data: the whole board shape, its outer
 * contour, and the holes or cutouts inside it. Sketch regions are wrapped in RegionDescription.
 * When there are several, SelectBoardOutlineRegion picks the board region, and its inner loops are
 * reduced to ShapeBoundsHash values. Sketch contours are separate API objects from region loops,
 * so a contour is tied to a loop only when the bounds computed from its edges equal that loop's
 * bounds.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Contracts;
    using Melnotro.Designer.Mechatronic.Core;
    using SolidWorks.Interop.sldworks;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class SwShapeFactory
    {
        /// <summary>
        /// A sketch with exactly one region takes the single-region path. Any other count,
        /// including zero, passes every region to the multi-region builder.
        /// </summary>
        public static GeometricShape GetBoardSketchShape(Sketch sketch)
        {
            GC.Collect();
            object[] regions = (object[])sketch.GetSketchRegions();
            if (regions.Length == 1)
            {
                return SwShapeFactory.OneRegionBoardSketchShape(new SwShapeFactory.RegionDescription((SketchRegion)regions[0]));
            }
            return SwShapeFactory.MultiRegionBoardSketchShape(regions.Select<object, SwShapeFactory.RegionDescription>(r => new SwShapeFactory.RegionDescription((SketchRegion)r)).ToArray<SwShapeFactory.RegionDescription>());
        }

        public static SketchContour GetBoardSketchOuterContour(Sketch sketch)
        {
            object[] regions = (object[])sketch.GetSketchRegions();
            object[] contours = (object[])sketch.GetSketchContours();
            // Fast path: with one region and one contour, that contour must be the outline, so no
            // bounds matching is needed.
            if (regions.Length == 1 && contours.Length == 1)
            {
                return (SketchContour)contours[0];
            }
            SwShapeFactory.RegionDescription[] sortedArray = regions.Select<object, SwShapeFactory.RegionDescription>(r => new SwShapeFactory.RegionDescription((SketchRegion)r)).ToArray<SwShapeFactory.RegionDescription>();
            SwShapeFactory.RegionDescription regionDescription = SwShapeFactory.SelectBoardOutlineRegion(sortedArray);
            object[] outerEdges = regionDescription.OuterLoop.GetEdges();
            SwShapeFactory.ShapeBoundsHash outerBounds = SwShapeFactory.GetBoundsFromEdges(outerEdges);
            // Finds the contour whose edge bounds equal the chosen region's outer-loop bounds.
            // Returns null when no contour matches, and returns the first match if several share
            // those bounds.
            return (SketchContour)contours.FirstOrDefault((object c) => SwShapeFactory.GetBoundsFromEdges((object[])((SketchContour)c).GetEdges()).Equals(outerBounds));
        }

        /// <summary>
        /// Only the first region that has inner loops decides the result: true if its outer loop
        /// has any edges. Regions without inner loops are skipped, and false is returned when no
        /// region has an inner loop.
        /// </summary>
        public static bool IsBoardSketchOuterContourValid(Sketch sketch)
        {
            object[] regions = (object[])sketch.GetSketchRegions();
            object[] contours = (object[])sketch.GetSketchContours();
            foreach (SwShapeFactory.RegionDescription region in regions.Select<object, SwShapeFactory.RegionDescription>(r => new SwShapeFactory.RegionDescription((SketchRegion)r)).ToArray<SwShapeFactory.RegionDescription>())
            {
                if (region.CountInnerLoops > 0)
                {
                    dynamic outerEdges = region.OuterLoop.GetEdges();
                    // GetEdges returns an untyped object, so the null check and Length are
                    // resolved at run time through dynamic.
                    return outerEdges != null && outerEdges.Length > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null in either of two cases: MakeValidContour cannot produce a contour, or the
        /// offset copy does not come out as exactly one shape, for example when inflating splits it
        /// into two pieces or leaves none.
        /// </summary>
        public static GeometricShape SimplifyAndInflateShape(this GeometricShape shape, int offset)
        {
            bool isCorrected = default(bool);
            GeometricShape geometricShape = ShapeChecker.MakeValidContour(shape, out isCorrected, (List<BoardPoint>)null);
            if (geometricShape == null)
            {
                return null;
            }
            List<GeometricShape> inflatedShapes = new Contours(geometricShape).GetInflatedCopy(offset).ToShapes();
            if (inflatedShapes.Count != 1)
            {
                return null;
            }
            return inflatedShapes.First<GeometricShape>();
        }

        public static List<SwHoleGeometry> GetBoardSketchHoles(Sketch sketch)
        {
            // Materialised once so the lazy loop walk in GetInternalLoopsBounds is not repeated
            // for every Contains call below.
            SwShapeFactory.ShapeBoundsHash[] internalLoopsBoundsArray = SwShapeFactory.GetInternalLoopsBounds(sketch).ToArray<SwShapeFactory.ShapeBoundsHash>();
            List<SwHoleGeometry> holes = new List<SwHoleGeometry>();
            object[] contours = (object[])sketch.GetSketchContours();
            foreach (SketchContour contour in contours)
            {
                object[] edges = (object[])contour.GetEdges();
                SwShapeFactory.ShapeBoundsHash boundsFromEdges = SwShapeFactory.GetBoundsFromEdges(edges);
                if (internalLoopsBoundsArray.Contains<SwShapeFactory.ShapeBoundsHash>(boundsFromEdges))
                {
                    // False means hole positions are taken without the X inversion applied in
                    // GetSketchContoursAsHoles.
                    SwHoleGeometry holeInfoGeometry = SwShapeFactory.GetHoleInfoGeometry(contour, false);
                    if (holeInfoGeometry != null)
                    {
                        holes.Add(holeInfoGeometry);
                    }
                }
            }
            // Every inner loop must yield one hole. For example, three inner loops but only two
            // recognised holes throws. So does the reverse case, when two contours share one
            // loop's bounds and both produce holes.
            if (internalLoopsBoundsArray.Length != holes.Count)
            {
                throw new InformationMessageException("Can't parse internal contours at board outline sketch");
            }
            return holes;
        }

        /// <summary>
        /// Uses the same loop-to-contour matching as the overload above, but fills only the cutouts
        /// list. It does not check counts, so contours that RecognizeCutout rejects are dropped
        /// silently.
        /// </summary>
        public static void GetBoardSketchHoles(Sketch sketch, List<BoardHole> holes, List<BoardCutout> cutouts)
        {
            SwShapeFactory.ShapeBoundsHash[] internalLoopsBounds = SwShapeFactory.GetInternalLoopsBounds(sketch).ToArray<SwShapeFactory.ShapeBoundsHash>();
            object[] contours = (object[])sketch.GetSketchContours();
            foreach (SketchContour contour in contours)
            {
                object[] edges = (object[])contour.GetEdges();
                SwShapeFactory.ShapeBoundsHash boundsFromEdges = SwShapeFactory.GetBoundsFromEdges(edges);
                if (internalLoopsBounds.Contains<SwShapeFactory.ShapeBoundsHash>(boundsFromEdges))
                {
                    BoardCutout boardCutout = SwShapeFactory.RecognizeCutout(contour);
                    if (boardCutout != null)
                    {
                        cutouts.Add(boardCutout);
                    }
                }
            }
        }

        /// <summary>
        /// Treats every contour in the sketch as a hole candidate, without filtering by region
        /// loops. A null contour array yields an empty list.
        /// </summary>
        public static List<SwHoleGeometry> GetSketchContoursAsHoles(Sketch sketch)
        {
            List<SwHoleGeometry> holes = new List<SwHoleGeometry>();
            object[] contours = (object[])sketch.GetSketchContours();
            if (contours == null)
            {
                return holes;
            }
            // Decided once per sketch and applied to every hole's X position.
            bool isInverted = NeedToInvertXLocation(sketch);
            foreach (SketchContour contour in contours)
            {
                object[] edges = (object[])contour.GetEdges();
                SwHoleGeometry holeInfoGeometry = SwShapeFactory.GetHoleInfoGeometry(contour, isInverted);
                if (holeInfoGeometry != null)
                {
                    holes.Add(holeInfoGeometry);
                }
            }
            return holes;
        }

        private static int GetConstructionsCount(Sketch sketch)
        {
            // Counts the sketch segments flagged as construction geometry.
            return ((object[])sketch.GetSketchSegments()).Cast<SketchSegment>().Where<SketchSegment>(s => s.ConstructionGeometry).Count<SketchSegment>();
        }

        /// <summary>
        /// Lazy iterator that walks the chosen region's loops as a linked list from GetFirstLoop
        /// through GetNext. It yields the bounds of each loop that is not the outer one.
        /// </summary>
        private static IEnumerable<SwShapeFactory.ShapeBoundsHash> GetInternalLoopsBounds(Sketch sketch)
        {
            object[] regions = (object[])sketch.GetSketchRegions();
            SwShapeFactory.RegionDescription[] internalShellsRegions = regions.Select<object, SwShapeFactory.RegionDescription>(r => new SwShapeFactory.RegionDescription((SketchRegion)r)).ToArray<SwShapeFactory.RegionDescription>();
            SwShapeFactory.RegionDescription regionDescription = SwShapeFactory.SelectBoardOutlineRegion(internalShellsRegions);
            Loop2 loop = (Loop2)regionDescription.Region.GetFirstLoop();
            while (loop != null)
            {
                if (!loop.IsOuter())
                {
                    SwShapeFactory.ShapeBoundsHash loopBounds = SwShapeFactory.GetBoundsFromEdges(loop.GetEdges());
                    yield return loopBounds;
                }
                loop = (Loop2)loop.GetNext();
            }
        }
    }
}
