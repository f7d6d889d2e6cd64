/*
 * Finds candidate finder patterns in a grayscale image in two stages. The constructor first marks
 * sampling cells as dark or enclosed. It then grows regions by flood fill from light-to-dark
 * transitions on each cell's middle row and keeps regions whose bounding box is large and compact
 * enough, sorted largest first. PatternHelper then traces each survivor's outline from each of the
 * four bounding-box corners and keeps it only if two traced edges meet at about ninety degrees
 * with matching proportions. All region growth shares the visited grid and the pending stack, and
 * cell marking must finish before any region is grown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Finds dark regions in an image that may be finder patterns and keeps those
/// whose outline forms two near-equal sides at a right angle.
/// </summary>
internal class PatternDetector
{
    /// <summary>
    /// Side length, in pixels, of the cells the image is sampled in.
    /// </summary>
    internal static int cellSize = 20;

    private readonly ImageSource image;
    private readonly int width;
    private readonly int height;
    /// <summary>
    /// Luminance below this counts as dark; the constructor fixes it at 128 before any region is
    /// grown.
    /// </summary>
    private readonly int threshold;
    /// <summary>
    /// One entry per cell: 0 for an ordinary cell, 1 when the whole middle sample row of the cell
    /// is dark, and 2 when the cell and all eight neighbours are nonzero; ExpandRun stops at cells
    /// marked 2.
    /// </summary>
    private readonly byte[,] cells;
    /// <summary>
    /// Per-pixel flag, indexed [y][x], set once a pixel has started or joined a run, so no pixel
    /// seeds a second region.
    /// </summary>
    private readonly byte[][] visited;
    private readonly List<FinderPattern> candidates;
    /// <summary>
    /// Run starts still to be filled, each packed as x &lt;&lt; 16 | y; unpacking with &gt;&gt; 16
    /// and &amp; 65535 needs y below 65536 and x small enough to keep the value positive.
    /// </summary>
    private readonly Stack<int> pending = new Stack<int>();

    /// <summary>
    /// The candidates that passed all checks, largest first.
    /// </summary>
    public List<FinderPattern> CandidateList()
    {
        return candidates;
    }

    /// <summary>
    /// The steps must run in this order: cells are marked before FindCandidates because ExpandRun
    /// reads the marks, visited must exist before any fill, and weak candidates are removed only
    /// after every region has been grown and sorted.
    /// </summary>
    internal PatternDetector(ImageSource image)
    {
        this.image = image;
        width = image.GetWidth();
        height = image.GetHeight();
        candidates = new List<FinderPattern>();

        // height / cellSize is integer division, so adding 0.5 and truncating still gives the
        // floor; for a height of 105 this gives 5 rows, and the last sampled row is y = 90, inside
        // the image.
        int rows = (int)(height / cellSize + 0.5);
        int columns = width / cellSize;
        // One extra row and column so that ExpandRun can index the cell of any pixel, including
        // the partial cells at the right and bottom edges.
        cells = new byte[rows + 1, columns + 1];

        threshold = MarkCells(rows, columns);
        // Every later comparison uses 128 as the dark limit, whatever MarkCells returned.
        threshold = 128;

        visited = new byte[height][];
        for (int y = 0; y < height; y++)
            visited[y] = new byte[width];

        FindCandidates(rows);
        PatternHelper.RemoveWeakCandidates(candidates, image);
    }

    /// <summary>
    /// Marks cells whose middle row is fully dark with 1, and cells surrounded
    /// by such cells on every side with 2.
    /// </summary>
    private int MarkCells(int rows, int columns)
    {
        // Counts cells marked 1; enclosed cells are marked only once at least nine exist, the
        // smallest count that can fill a 3 by 3 block.
        int darkCells = 0;

        for (int row = 0; row < rows; row++)
        {
            int y = row * cellSize + cellSize / 2;
            int column = 0;
            int inCell = 0;
            int dark = 0;

            // Pixels are taken in chunks of cellSize along the sample row; a partial chunk left at
            // the right end never reaches the count and stays unmarked.
            for (int x = 0; x < width; x++)
            {
                if (image.GetPixel(x, y) < threshold)
                    dark++;

                if (++inCell == cellSize)
                {
                    if (dark == cellSize)
                    {
                        cells[row, column] = 1;
                        darkCells++;
                    }

                    inCell = 0;
                    dark = 0;
                    column++;
                }
            }
        }

        if (darkCells < 9)
            return threshold;

        // Only interior cells are tested, so every index from -1 to +1 around them stays inside
        // the array.
        for (int row = 1; row < rows - 1; row++)
        {
            for (int column = 1; column < columns - 1; column++)
            {
                bool enclosed = true;

                for (int dy = -1; dy <= 1 && enclosed; dy++)
                {
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        // Cells already changed to 2 are still nonzero, so marking in place gives
                        // the same result in any scan order.
                        if (cells[row + dy, column + dx] == 0)
                        {
                            enclosed = false;
                            break;
                        }
                    }
                }

                if (enclosed)
                    cells[row, column] = 2;
            }
        }

        return threshold;
    }

    /// <summary>
    /// Queues the start of every dark run in a row between the given columns.
    /// </summary>
    /// <returns>The number of runs found, or -1 if the row lies outside the image</returns>
    private int PushRunStarts(int x, int end, int y)
    {
        // -1 is kept apart from 0 so that FillFrom does not look two rows further when the
        // adjacent row is outside the image.
        if (y < 0 || y >= height)
            return -1;

        int runs = 0;

        // Moves left to the start of any dark run that reaches past the parent run's left end, so
        // the search also covers runs that begin further left.
        while (image.GetPixel(x - 1, y) < threshold || image.GetPixel(x - 2, y) < threshold)
            x--;

        // Returning 0 here makes FillFrom try the row two steps away.
        if (x < 0)
            return runs;

        for (; x <= end; x++)
        {
            // A run start is a dark pixel with two light pixels before it; a single light pixel
            // inside a run does not split it.
            if (image.GetPixel(x - 2, y) < threshold ||
                image.GetPixel(x - 1, y) < threshold ||
                image.GetPixel(x, y) >= threshold)
                continue;

            // Runs already visited are not queued but are still counted, so a row that only
            // touches filled pixels does not trigger the look two rows away.
            if (visited[y][x] == 0)
                pending.Push(x << 16 | y);

            runs++;
        }

        return runs;
    }

    /// <summary>
    /// Adds the dark run starting at a point to the pattern and queues the runs
    /// that touch it from the rows above and below.
    /// </summary>
    private void FillFrom(int x, int y, FinderPattern pattern)
    {
        // A start can be queued more than once before it is filled; the later pops return here.
        if (visited[y][x] != 0)
            return;

        int end = ExpandRun(x, y, pattern);

        // When the adjacent row has no run over this span, the row beyond it is tried, so a
        // one-pixel light line does not split a region.
        if (PushRunStarts(x, end, y - 1) == 0)
            PushRunStarts(x, end, y - 2);

        if (PushRunStarts(x, end, y + 1) == 0)
            PushRunStarts(x, end, y + 2);
    }

    /// <summary>
    /// Walks right along a dark run, adding its pixels to the pattern.
    /// </summary>
    /// <returns>The last column of the run</returns>
    private int ExpandRun(int x, int y, FinderPattern pattern)
    {
        // The start pixel is marked even if the loop adds nothing, for example when its cell is
        // marked 2, so it is never tried again.
        visited[y][x] = 1;
        int row = y / cellSize;

        // Continues while the current or the next pixel is dark, bridging single light pixels, and
        // stops at the image edge or at an enclosed cell marked 2.
        while (x < width &&
               cells[row, x / cellSize] != 2 &&
               (image.GetPixel(x, y) < threshold || image.GetPixel(x + 1, y) < threshold))
        {
            visited[y][x] = 1;
            pattern.AddPixel(x++, y);
        }

        // x has passed the last pixel added, so x - 1 is the end of the run; if nothing was added
        // this is one left of the start.
        return x - 1;
    }

    /// <summary>
    /// Samples the middle row of every cell row and grows a region from each
    /// light-to-dark transition not yet visited.
    /// </summary>
    private void FindCandidates(int rows)
    {
        // One pattern collects a whole region; a new one is made only after a region has been
        // grown, whether or not it was kept.
        FinderPattern pattern = new FinderPattern();

        for (int row = 0; row < rows; row++)
        {
            int y = row * cellSize + cellSize / 2;
            // Starting at 255 treats the left edge as light, so a dark pixel at x = 0 counts as a
            // transition.
            int previous = 255;

            for (int x = 0; x < width; x++)
            {
                int current = image.GetPixel(x, y);

                if (previous >= threshold && current < threshold && visited[y][x] == 0)
                {
                    FillFrom(x, y, pattern);

                    // Drains the stack of run starts so that the whole connected region is filled
                    // before the next transition is tried.
                    while (pending.Count != 0)
                    {
                        int packed = pending.Pop();
                        FillFrom(packed >> 16, packed & 65535, pattern);
                    }

                    if (HasPlausibleShape(pattern))
                        candidates.Add(pattern);

                    pattern = new FinderPattern();
                }

                previous = current;
            }
        }

        // ScoreComparer orders by GetSize, largest first, and RemoveWeakCandidates keeps that
        // order.
        candidates.Sort(new ScoreComparer());
    }

    /// <summary>
    /// Rejects regions that are too small or too elongated.
    /// </summary>
    private bool HasPlausibleShape(FinderPattern pattern)
    {
        // The width and height of the bounding box are swapped when needed so that shortSide is
        // the smaller one.
        double shortSide = Math.Abs(pattern.Right - pattern.Left);
        double longSide = Math.Abs(pattern.Bottom - pattern.Top);

        if (shortSide > longSide)
        {
            double swap = shortSide;
            shortSide = longSide;
            longSide = swap;
        }

        // A zero-width box fails here first, so the division on the next test never divides by
        // zero.
        if (shortSide * longSide < 36d)
            return false;
        // Rejects strips; a 20 by 170 box has ratio 8.5 and is rejected.
        if (longSide / shortSide > 8d)
            return false;
        if (shortSide < 15d)
            return false;
        if (longSide < 15d)
            return false;

        return true;
    }

    /// <summary>
    /// Orders patterns by size, largest first.
    /// </summary>
    private class ScoreComparer : IComparer<FinderPattern>
    {
        public int Compare(FinderPattern x, FinderPattern y)
        {
            // Subtracting x from y gives a negative result when x is larger, which puts larger
            // patterns first.
            return (int)(y.GetSize() - x.GetSize());
        }
    }

    /// <summary>
    /// Traces the outline of a candidate to confirm that it has a right-angled corner.
    /// </summary>
    private static class PatternHelper
    {
        /// <summary>
        /// Each traced leg must cover at least this share of the matching bounding-box dimension.
        /// </summary>
        private const float MinimumCoverage = 0.9f;
        /// <summary>
        /// Lower bound of the accepted ratio bands; the upper bounds used are 1.05 or 2 minus this
        /// value.
        /// </summary>
        private const float Tolerance = 0.95f;

        /// <summary>
        /// Removes every candidate whose outline cannot be confirmed.
        /// </summary>
        internal static void RemoveWeakCandidates(List<FinderPattern> patterns, ImageSource image)
        {
            for (int i = 0; i < patterns.Count; i++)
            {
                if (!Classify(patterns[i], image))
                {
                    // After a removal the index steps back one so that the element moved into this
                    // slot is still checked.
                    patterns.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Looks one pixel away in a direction and reports whether that pixel is dark.
        /// </summary>
        private static ScanResult<bool, Point> Step(Direction direction, Point point, ImageSource image)
        {
            int dx = 0;
            int dy = 0;

            // The offsets follow the code, not the names: North is up-left, NorthEast is up, East
            // is up-right, SouthEast is left, South is right, SouthWest is down-left, West is down
            // and NorthWest is down-right.
            switch (direction)
            {
                case Direction.North:
                    dx--;
                    dy--;
                    break;
                case Direction.NorthEast:
                    dy--;
                    break;
                case Direction.East:
                    dx++;
                    dy--;
                    break;
                case Direction.SouthEast:
                    dx--;
                    break;
                case Direction.South:
                    dx++;
                    break;
                case Direction.SouthWest:
                    dx--;
                    dy++;
                    break;
                case Direction.West:
                    dy++;
                    break;
                case Direction.NorthWest:
                    dx++;
                    dy++;
                    break;
                default:
                    throw new ParseException(GaldeVik.BarCodeFormatException.GetMessage("", 10));
            }

            Point next = new Point(point.X + dx, point.Y + dy);
            // Out-of-image points count as light, so a dark result always lies inside the image.
            bool dark = PointGeometry.IsInsideImage(next, image) && image.GetPixel(next) < 128;

            return new ScanResult<bool, Point>(dark, next);
        }

        /// <summary>
        /// Walks diagonally inward from a corner of the bounding box until a dark pixel is met.
        /// </summary>
        private static ScanResult<bool, Point> FindCornerEdge(FinderPattern pattern, Direction direction, ImageSource image)
        {
            int x;
            int y;
            int dx = 0;
            int dy = 0;

            // Each start direction picks the bounding-box corner opposite its movement, so the
            // walk heads diagonally into the box, using the same offsets as Step.
            switch (direction)
            {
                case Direction.North:
                    x = pattern.Right;
                    y = pattern.Bottom;
                    dx--;
                    dy--;
                    break;
                case Direction.East:
                    x = pattern.Left;
                    y = pattern.Bottom;
                    dx++;
                    dy--;
                    break;
                case Direction.SouthWest:
                    x = pattern.Right;
                    y = pattern.Top;
                    dx--;
                    dy++;
                    break;
                case Direction.NorthWest:
                    x = pattern.Left;
                    y = pattern.Top;
                    dx++;
                    dy++;
                    break;
                default:
                    throw new ParseException(GaldeVik.BarCodeFormatException.GetMessage("", 18));
            }

            Point point = new Point(x, y);
            int steps = 0;

            // Stops at the first pixel of luminance 128 or below, after 50 steps, or when X
            // reaches the width or Y drops below 0.
            while (steps < 50 &&
                   point.X < image.GetWidth() &&
                   point.Y >= 0 &&
                   image.GetLuminance(point) > 128)
            {
                point.X += dx;
                point.Y += dy;
                steps++;
            }

            // Success only if a dark pixel was met before the step limit; on failure the point is
            // where the walk stopped.
            return new ScanResult<bool, Point>(steps < 50, point);
        }

        /// <summary>
        /// Looks two pixels to the side of the last points of a trail for a dark pixel.
        /// </summary>
        private static ScanResult<bool, Point> ProbeBeside(Direction direction, IEnumerable<Point> trail, ImageSource image)
        {
            List<Point> points = new List<Point>();
            foreach (Point point in trail)
                points.Add(point);

            // Only the last five trail points are kept, and the loop below tests the first four of
            // them, so the newest point is never probed; a trail with fewer than two points gives
            // no match.
            while (points.Count > 5)
                points.RemoveAt(0);

            for (int i = 0; i < points.Count - 1; i++)
            {
                int dx = 0;
                int dy = 0;

                // The offsets are the matching Step offsets doubled: NorthEast is two up,
                // SouthEast two left, South two right and West two down.
                switch (direction)
                {
                    case Direction.NorthEast:
                        dy -= 2;
                        break;
                    case Direction.SouthEast:
                        dx -= 2;
                        break;
                    case Direction.South:
                        dx += 2;
                        break;
                    case Direction.West:
                        dy += 2;
                        break;
                    default:
                        throw new ParseException(GaldeVik.BarCodeFormatException.GetMessage("", 3));
                }

                Point candidate = new Point(points[i].X + dx, points[i].Y + dy);
                bool dark = PointGeometry.IsInsideImage(candidate, image) && image.GetPixel(candidate) < 128;
                ScanResult<bool, Point> result = new ScanResult<bool, Point>(dark, candidate);

                if (result.First())
                    return result;
            }

            // (-1, -1) marks "no match" and is never used as a position.
            return new ScanResult<bool, Point>(false, new Point(-1, -1));
        }

        /// <summary>
        /// Follows an edge, trying the first three directions in order and the fourth
        /// as a straight move; when a probe direction is given it is used to recover
        /// after the straight move fails or has been taken five times in a row.
        /// </summary>
        private static Point Trace(Point point, Direction[] steps, Direction? probe, List<Point> trail, ImageSource image)
        {
            // Counts moves made in a row with the fourth, straight direction; any other move or
            // probe jump resets it.
            int straight = 0;

            // A dark step or probe jump always lands inside the image, so this test matters only
            // for a starting point outside it.
            while (PointGeometry.IsInsideImage(point, image))
            {
                bool moved = false;

                for (int i = 0; i < 3; i++)
                {
                    ScanResult<bool, Point> step = Step(steps[i], point, image);
                    if (step.First())
                    {
                        straight = 0;
                        point = step.Second();
                        moved = true;
                        break;
                    }
                }

                if (moved)
                {
                    // Returning to a point already traced means the outline has closed, and
                    // tracing ends; each test scans the whole trail.
                    if (trail.Contains(point))
                        break;
                    trail.Add(point);
                    continue;
                }

                ScanResult<bool, Point> last = Step(steps[3], point, image);

                // When the straight move also fails, tracing ends unless a probe direction can
                // jump two pixels to the side.
                if (!last.First())
                {
                    if (probe == null)
                        break;

                    ScanResult<bool, Point> side = ProbeBeside(probe.Value, trail, image);
                    if (!side.First())
                        break;

                    straight = 0;
                    point = side.Second();
                    trail.Add(point);
                    continue;
                }

                // After five straight moves in a row, a probe jump is preferred when one is found;
                // with no probe, tracing ends.
                if (straight >= 5)
                {
                    if (probe == null)
                        break;

                    ScanResult<bool, Point> side = ProbeBeside(probe.Value, trail, image);
                    if (!side.First())
                        break;

                    straight = 0;
                    last = side;
                }

                point = last.Second();
                if (trail.Contains(point))
                    break;

                trail.Add(point);
                straight++;
            }

            return point;
        }

        /// <summary>
        /// Traces the corner and both sides of a candidate starting from one corner
        /// of its bounding box and checks that they form a right angle.
        /// </summary>
        private static Evaluation<bool, int, FinderPattern.PatternKind> Evaluate(
            FinderPattern pattern, ImageSource image, Direction start,
            Direction[] vertexSteps, int vertexShiftX, int vertexShiftY,
            Direction[] sideSteps, Direction sideProbe, int sideShiftX, int sideShiftY,
            Direction[] baseSteps, Direction baseProbe, int baseShiftY, int baseShiftX,
            FinderPattern.PatternKind kind)
        {
            // Each corner check fails at once, returning null, if no dark pixel lies within 50
            // diagonal steps of the corner.
            ScanResult<bool, Point> corner = FindCornerEdge(pattern, start, image);
            if (!corner.First())
                return null;

            Point origin = corner.Second();
            List<Point> trail = new List<Point>();

            // The vertex trace uses no probe, so it ends at the first dead end or at a return to a
            // traced point; its end is then nudged by ImageProbe with the given shifts and limit
            // 128.
            Point vertex = Trace(origin, vertexSteps, null, trail, image);
            vertex = ImageProbe.MoveAlongX(vertex, vertexShiftX, (ByteImage)image, 128);
            vertex = ImageProbe.MoveAlongY(vertex, vertexShiftY, (ByteImage)image, 128);
            // The trail is cleared before each trace so that the next trace is not stopped by
            // points of the one before.
            trail.Clear();

            Point side = Trace(origin, sideSteps, sideProbe, trail, image);
            side = ImageProbe.MoveAlongX(side, sideShiftX, (ByteImage)image, 128);
            side = ImageProbe.MoveAlongY(side, sideShiftY, (ByteImage)image, 128);

            float sideLength = PointGeometry.Distance(vertex, side);
            // For a box 100 pixels tall, the side leg must be at least 90 long.
            if (sideLength < MinimumCoverage * (pattern.Bottom - pattern.Top))
                return null;

            trail.Clear();

            Point baseEnd = Trace(vertex, baseSteps, baseProbe, trail, image);
            baseEnd = ImageProbe.MoveAlongY(baseEnd, baseShiftY, (ByteImage)image, 128);
            baseEnd = ImageProbe.MoveAlongX(baseEnd, baseShiftX, (ByteImage)image, 128);

            float baseLength = PointGeometry.Distance(vertex, baseEnd);
            if (baseLength < MinimumCoverage * (pattern.Right - pattern.Left))
                return null;

            // Both legs and the distance between their ends must fit a right triangle; legs 30 and
            // 40 give a hypotenuse of 50, and an end distance of 49 gives 0.98, which is accepted.
            if (!PointGeometry.IsProportional(vertex, side, baseEnd, Tolerance))
                return null;

            double angle = GeometryMath.Angle(vertex, side, baseEnd);
            // The constant is 180 divided by pi and converts radians to degrees; the angle must
            // lie within 1.75 degrees of 90.
            angle = (float)angle * 57.29577951308232;
            if (angle < 88.25 || angle > 91.75)
                return null;

            BarPattern alongSide = image.ScanLine(vertex, side);
            BarPattern alongBase = image.ScanLine(vertex, baseEnd);

            // The score is the total count of the two scan lines; Classify prefers the lowest.
            float sideRatio = sideLength / baseLength;
            if (sideRatio >= Tolerance && sideRatio <= 1.05f)
                return new Evaluation<bool, int, FinderPattern.PatternKind>(true, alongSide.Count + alongBase.Count, kind);

            // When the legs differ, each is measured against its own box dimension; a 100 by 50
            // box with legs 95 and 48 gives 0.95 over 0.96, about 0.99, which is accepted.
            float heightRatio = sideLength / Math.Abs(pattern.Bottom - pattern.Top);
            float widthRatio = baseLength / Math.Abs(pattern.Right - pattern.Left);
            if (!(heightRatio / widthRatio >= Tolerance && heightRatio / widthRatio <= 1.05f))
                return null;

            return new Evaluation<bool, int, FinderPattern.PatternKind>(true, alongSide.Count + alongBase.Count, kind);
        }

        /// <summary>
        /// Each corner variant passes Evaluate its start corner, the step orders for the vertex,
        /// side and base traces, the two probe directions, the shifts applied to each trace end,
        /// and the kind to assign on success.
        /// </summary>
        private static Evaluation<bool, int, FinderPattern.PatternKind> EvaluateFromBottomLeft(FinderPattern pattern, ImageSource image)
        {
            return Evaluate(pattern, image, Direction.East,
                new[] { Direction.SouthWest, Direction.West, Direction.NorthWest, Direction.South }, -1, 1,
                new[] { Direction.North, Direction.NorthEast, Direction.East, Direction.South }, Direction.NorthEast, -1, -1,
                new[] { Direction.NorthWest, Direction.South, Direction.East, Direction.NorthEast }, Direction.South, 1, 1,
                FinderPattern.PatternKind.BottomLeft);
        }

        private static Evaluation<bool, int, FinderPattern.PatternKind> EvaluateFromTopLeft(FinderPattern pattern, ImageSource image)
        {
            return Evaluate(pattern, image, Direction.NorthWest,
                new[] { Direction.North, Direction.NorthEast, Direction.East, Direction.South }, -1, -1,
                new[] { Direction.SouthWest, Direction.West, Direction.NorthWest, Direction.South }, Direction.West, -1, 1,
                new[] { Direction.East, Direction.South, Direction.NorthWest, Direction.West }, Direction.South, -1, 1,
                FinderPattern.PatternKind.TopLeft);
        }

        private static Evaluation<bool, int, FinderPattern.PatternKind> EvaluateFromTopRight(FinderPattern pattern, ImageSource image)
        {
            return Evaluate(pattern, image, Direction.SouthWest,
                new[] { Direction.East, Direction.NorthEast, Direction.North, Direction.SouthEast }, 1, -1,
                new[] { Direction.NorthWest, Direction.West, Direction.SouthWest, Direction.SouthEast }, Direction.West, 1, 1,
                new[] { Direction.North, Direction.SouthEast, Direction.SouthWest, Direction.West }, Direction.SouthEast, -1, -1,
                FinderPattern.PatternKind.TopRight);
        }

        private static Evaluation<bool, int, FinderPattern.PatternKind> EvaluateFromBottomRight(FinderPattern pattern, ImageSource image)
        {
            return Evaluate(pattern, image, Direction.North,
                new[] { Direction.NorthWest, Direction.West, Direction.SouthWest, Direction.SouthEast }, 1, 1,
                new[] { Direction.East, Direction.NorthEast, Direction.North, Direction.SouthEast }, Direction.NorthEast, 1, -1,
                new[] { Direction.SouthWest, Direction.SouthEast, Direction.North, Direction.NorthEast }, Direction.SouthEast, 1, -1,
                FinderPattern.PatternKind.BottomRight);
        }

        /// <summary>
        /// Tries all four corners and assigns the kind of the best match to the pattern.
        /// </summary>
        /// <returns>False if no corner could be confirmed</returns>
        private static bool Classify(FinderPattern pattern, ImageSource image)
        {
            // Very large regions are rejected before any tracing.
            if (pattern.GetSize() > 2e+06f)
                return false;

            Evaluation<bool, int, FinderPattern.PatternKind> bottomLeft = EvaluateFromBottomLeft(pattern, image);
            Evaluation<bool, int, FinderPattern.PatternKind> topLeft = EvaluateFromTopLeft(pattern, image);
            Evaluation<bool, int, FinderPattern.PatternKind> topRight = EvaluateFromTopRight(pattern, image);
            Evaluation<bool, int, FinderPattern.PatternKind> bottomRight = EvaluateFromBottomRight(pattern, image);

            if (bottomLeft == null && topLeft == null && topRight == null && bottomRight == null)
                return false;

            List<Evaluation<bool, int, FinderPattern.PatternKind>> matches = new List<Evaluation<bool, int, FinderPattern.PatternKind>>();
            if (bottomLeft != null)
                matches.Add(bottomLeft);
            if (topLeft != null)
                matches.Add(topLeft);
            if (topRight != null)
                matches.Add(topRight);
            if (bottomRight != null)
                matches.Add(bottomRight);

            if (matches.Count == 1)
            {
                pattern.SetKind(matches[0].Third);
                return true;
            }

            // The lowest score wins; because the test is strict, a tie goes to the earliest match
            // in the order bottom-left, top-left, top-right, bottom-right.
            int best = -1;
            int bestScore = int.MaxValue;
            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].Second < bestScore)
                {
                    bestScore = matches[i].Second;
                    best = i;
                }
            }

            pattern.SetKind(matches[best].Third);
            return true;
        }

        /// <summary>
        /// Simple point tests used while tracing.
        /// </summary>
        private static class PointGeometry
        {
            internal static bool IsInsideImage(Point point, ImageSource image)
            {
                return point.X >= 0 && point.X < image.GetWidth() &&
                       point.Y >= 0 && point.Y < image.GetHeight();
            }

            internal static float Distance(Point first, Point second)
            {
                int dx = first.X - second.X;
                int dy = first.Y - second.Y;
                // Squares are taken in int, so very distant points could overflow before the
                // square root.
                return (float)Math.Sqrt((double)(dx * dx + dy * dy));
            }

            /// <summary>
            /// Checks that the distance between the two ends matches the hypotenuse
            /// of a right triangle with the given vertex, within the tolerance.
            /// </summary>
            internal static bool IsProportional(Point vertex, Point first, Point second, float tolerance)
            {
                double toFirst = GeometryMath.Distance(vertex, first);
                double toSecond = GeometryMath.Distance(vertex, second);
                double between = GeometryMath.Distance(first, second);
                double hypotenuse = Math.Sqrt(toFirst * toFirst + toSecond * toSecond);
                double ratio = between / hypotenuse;

                // Accepts ratios from the tolerance up to 2 minus it, which is 0.95 to 1.05 here.
                if (ratio >= tolerance)
                    return ratio <= 2f - tolerance;

                return false;
            }
        }

        /// <summary>
        /// The names do not match the offsets Step applies; see the mapping in Step before changing
        /// any step table.
        /// </summary>
        private enum Direction
        {
            North = 0,
            NorthEast = 1,
            East = 2,
            SouthEast = 3,
            South = 4,
            SouthWest = 5,
            West = 6,
            NorthWest = 7,
        }
    }
}
