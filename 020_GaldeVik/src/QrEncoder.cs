/*
 * Finds QR symbols in a scanned image and decodes them to text. Render builds finder-pattern
 * candidates from the run lengths of each scanned segment, drops overlapping and distorted
 * candidates, and groups right-angle triples into detectors. DecodeSymbol then samples a module
 * grid for each detector through a perspective transform. DecodeMatrix reads the format and
 * version information, unmasks the grid, reads codewords in zigzag order, deinterleaves them into
 * blocks, corrects each block with Reed–Solomon and parses the data bytes. The matrix, formatInfo
 * and version fields hold state for one symbol and are filled on demand, so each symbol gets its
 * own instance.
 */
using System;
using System.Drawing;
using System.Text;

internal class QrEncoder
{
    // Fields
    private BitGrid matrix;
    /// <summary>
    /// Cached result of Generate. It stays null while neither format copy can be read, so a later
    /// call tries again.
    /// </summary>
    private FormatInfo formatInfo;
    /// <summary>
    /// Version read from the version-information blocks and cached by ChooseMaskPattern. -1 means
    /// not yet read or unreadable. Versions up to 6 are computed from the size and are never stored
    /// here.
    /// </summary>
    private int version = -1;

    // Methods
    internal QrEncoder()
    {
    }

    /// <summary>
    /// Scans every segment the enumerator yields, then decodes every surviving finder triple and
    /// appends one record per decoded symbol to results, which is also returned. Fewer than three
    /// candidates, fewer than three valid candidates, or no groups all return results unchanged.
    /// Example: five candidates, two of which overlap others, leave three valid ones, which is
    /// enough to try grouping.
    /// </summary>
    internal static PathBuilderList Render(IEdgeEnumerator edges, ScanImage image, PathBuilderList results)
    {
        CandidateList candidates = new CandidateList();
        while (edges.MoveNext())
        {
            Document2 line = edges.CurrentSegment();
            int row = line.RowIndex();
            IntList runs = line.GetRuns(row);
            // Scanning starts at run 0, and candidates from all segments collect in one list.
            ScanRow(runs, 0, line, candidates, image);
        }
        if (candidates.Count < 3)
        {
            return results;
        }
        // Candidates found again on neighbouring scan lines are invalidated here, so one finder
        // pattern is not used several times.
        RemoveDuplicates(candidates, image);
        CandidateList valid = new CandidateList();
        for (int i = 0; i < candidates.Count; i++)
        {
            FinderCandidate candidate = candidates.Get(i);
            if (candidate.IsValid())
            {
                valid.Add(candidate);
            }
        }
        if (valid.Count < 3)
        {
            return results;
        }
        GroupList groups = FindGroups(valid, image);
        if (groups.Count <= 0)
        {
            return results;
        }
        for (int i = 0; i < groups.Count; i++)
        {
            Detector detector = groups.Get(i);
            // Each group gets a fresh instance, because DecodeMatrix caches format and version in
            // fields that belong to one symbol.
            StringBuilder text = new QrEncoder().DecodeSymbol(detector, image);
            if (text == null)
            {
                continue;
            }
            TextVinRecord record = new TextVinRecord(text.ToString().ToCharArray(), EncodingMode.QrCode);
            // When the detector reports corners, they replace whatever points the record was
            // created with.
            Point[] corners = detector.Corners();
            if (corners != null)
            {
                record.Points().Clear();
                for (int j = 0; j < corners.Length; j++)
                {
                    record.Points().Add(corners[j]);
                }
            }
            results.Add((BarcodeItem)record);
        }
        return results;
    }

    /// <summary>
    /// Prepares the detector and estimates the module count per side; a negative estimate gives
    /// null. Any exception while sampling or decoding is caught and also gives null, so one
    /// unreadable symbol does not stop the remaining groups in Render.
    /// </summary>
    private StringBuilder DecodeSymbol(Detector detector, ScanImage image)
    {
        StringBuilder result;
        detector.Prepare();
        int dimension = detector.EstimateDimension();
        if (dimension < 0)
        {
            return null;
        }
        try
        {
            BitGrid grid = SampleGrid(image, detector, dimension);
            if (grid != null)
            {
                result = DecodeMatrix(grid);
            }
            else
            {
                result = null;
            }
        }
        catch
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Grids narrower than 21 modules, the smallest QR size, are rejected. The order of steps
    /// matters: the grid must be set before format and version are read, and both are read before
    /// EncodeData unmasks the grid in place. Each block is then corrected, its data codewords are
    /// concatenated in block order, and the result is parsed with the version set on the parser.
    /// </summary>
    private StringBuilder DecodeMatrix(BitGrid grid)
    {
        if (grid.ColumnCount() < 21)
        {
            return null;
        }
        SetMatrix(grid);
        // Despite its name, this returns the symbol version. When it returns -1, EncodeData
        // receives -1 as its fallback and returns null.
        int versionNumber = ChooseMaskPattern();
        int ecLevel = Generate().ErrorLevel();
        byte[] codewords = EncodeData(versionNumber);
        if (codewords == null)
        {
            return null;
        }
        DataBlock[] blocks = SplitBlocks(codewords, versionNumber, ecLevel);
        // Sums only the data codewords (BitCount) of each block; the ECC codewords are not copied
        // out.
        int totalData = 0;
        for (int i = 0; i < blocks.Length; i++)
        {
            totalData += blocks[i].BitCount;
        }
        byte[] data = new byte[totalData];
        int offset = 0;
        for (int i = 0; i < blocks.Length; i++)
        {
            DataBlock block = blocks[i];
            byte[] bytes = block.Data;
            int count = block.BitCount;
            try
            {
                // The error-correction count is block length minus data count. A block that cannot
                // be corrected makes the whole result null.
                bytes = CorrectErrors(bytes, bytes.Length - count);
            }
            catch (Exception)
            {
                return null;
            }
            // Only the leading count bytes are data. The trailing ECC bytes are dropped after
            // correction.
            for (int j = 0; j < count; j++)
            {
                data[offset++] = bytes[j];
            }
        }
        QrBitstreamParser parser = new QrBitstreamParser();
        parser.SetVersion(versionNumber);
        BitStreamReader reader = new BitStreamReader(data);
        return parser.Parse(reader);
    }

    /// <summary>
    /// Copies the bytes to ints and decodes them with a Reed–Solomon decoder over GF(256) built
    /// from 285, the polynomial x^8+x^4+x^3+x^2+1 used by QR, with eccCount check symbols. It then
    /// narrows the values back to bytes. Any exception from Decode propagates to the catch in
    /// DecodeMatrix.
    /// </summary>
    private static byte[] CorrectErrors(byte[] bytes, int eccCount)
    {
        GaloisField field = new GaloisField(285, 256);
        ReedSolomonBase decoder = new ReedSolomonBase(field);
        int[] values = new int[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            values[i] = bytes[i];
        }
        values = decoder.Decode(values, eccCount);
        byte[] result = new byte[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            result[i] = (byte)values[i];
        }
        return result;
    }

    /// <summary>
    /// Maps module coordinates to image coordinates with a quadrilateral-to-quadrilateral transform
    /// and samples each module. Finder centers sit 3.5 modules in from their corners, so the
    /// top-left, top-right and bottom-left finders are anchored at (3.5, 3.5), (dim−3.5, 3.5) and
    /// (3.5, dim−3.5). Example: for dimension 25 the anchors use 3.5 and 21.5, and a found
    /// alignment pattern is anchored at 18.5.
    /// </summary>
    private static BitGrid SampleGrid(ScanImage image, Detector detector, int dimension)
    {
        PointF alignment = detector.FindAlignmentPattern(image);
        float dimMinusThree = dimension - 3.5f;
        float bottomRightX;
        float bottomRightY;
        float sourceBottomRightX;
        float sourceBottomRightY;
        // An alignment position of -1 means none was found. The fourth point is then the
        // parallelogram completion TR − TL + BL. Example: TL (10,10), TR (110,12) and BL (8,110)
        // give (108,112).
        if (alignment.X == -1f || alignment.Y == -1f)
        {
            bottomRightX = detector.TopRight().GetX() - detector.TopLeft().GetX() + detector.BottomLeft().GetX();
            bottomRightY = detector.TopRight().GetY() - detector.TopLeft().GetY() + detector.BottomLeft().GetY();
            sourceBottomRightX = sourceBottomRightY = dimMinusThree;
        }
        else
        {
            bottomRightX = alignment.X;
            bottomRightY = alignment.Y;
            // The alignment pattern center lies three modules further in than a fourth finder
            // center would.
            sourceBottomRightX = sourceBottomRightY = dimMinusThree - 3f;
        }
        float topLeftX = detector.TopLeft().GetX();
        float topLeftY = detector.TopLeft().GetY();
        float topRightX = detector.TopRight().GetX();
        float topRightY = detector.TopRight().GetY();
        float bottomLeftX = detector.BottomLeft().GetX();
        float bottomLeftY = detector.BottomLeft().GetY();
        // One threshold covers the whole image bounds. A module whose sampled pixel is below it is
        // set in the grid.
        int threshold = image.GetThreshold(image.Bounds());
        CoordinateScaler transform = new CoordinateScaler(MatrixFactory.QuadrilateralToQuadrilateral(
            3.5f, 3.5f, dimMinusThree, 3.5f, sourceBottomRightX, sourceBottomRightY, 3.5f, dimMinusThree,
            topLeftX, topLeftY, topRightX, topRightY, bottomRightX, bottomRightY, bottomLeftX, bottomLeftY));
        float width = image.Bounds().Width;
        transform.SetScale(width, (float)image.Bounds().Height);
        // The symbol's outer corners, at module coordinates 0 and dimension, are stored on the
        // detector.
        PointF topLeft = transform.TransformPoint(0f, 0f);
        PointF topRight = transform.TransformPoint(dimension, 0f);
        PointF bottomRight = transform.TransformPoint(dimension, dimension);
        PointF bottomLeft = transform.TransformPoint(0f, dimension);
        detector.SetCorners(topLeft, topRight, bottomRight, bottomLeft);
        BitGrid grid = new BitGrid(dimension);
        for (int y = 0; y < dimension; y++)
        {
            float sampleY = y + 0.5f;
            for (int x = 0; x < dimension; x++)
            {
                // Adding 0.5 samples the center of each module. The transformed point is truncated
                // to integer pixel coordinates.
                PointF point = transform.TransformPoint(x + 0.5f, sampleY);
                int value = image.GetPixel((int)point.X, (int)point.Y);
                if (value < threshold)
                {
                    grid.SetBit(y, x);
                }
            }
        }
        return grid;
    }

    /// <summary>
    /// Pairwise pass in which each still-valid candidate invalidates every later valid candidate
    /// that overlaps it, so the earliest copy survives. Invalidated entries stay in the list, and
    /// Render filters them out.
    /// </summary>
    private static void RemoveDuplicates(CandidateList candidates, ScanImage image)
    {
        for (int i = 0; i < candidates.Count; i++)
        {
            FinderCandidate first = candidates.Get(i);
            if (!first.IsValid())
            {
                continue;
            }
            for (int j = i + 1; j < candidates.Count; j++)
            {
                FinderCandidate second = candidates.Get(j);
                if (second.IsValid() && first.Overlaps(second, image))
                {
                    second.SetValid(false);
                }
            }
        }
    }

    /// <summary>
    /// Greedily forms groups of three ungrouped candidates whose distances form a roughly isosceles
    /// right triangle. The longest side is treated as the hypotenuse. The two shorter sides must
    /// differ by at most the tolerance, and the longest side must match the square root of the sum
    /// of their squared lengths within it. The tolerance is round(0.75 × module size) of the
    /// candidate at the right angle; module size 4 gives 3 pixels.
    /// </summary>
    private static GroupList FindGroups(CandidateList candidates, ScanImage image)
    {
        // Distorted candidates get module size float.MaxValue here, which the checks against 100
        // below then skip.
        ValidateCandidates(candidates);
        int groupCount = 0;
        if (candidates.Count < 3)
        {
            return new GroupList();
        }
        for (int i = 0; i < candidates.Count; i++)
        {
            // Candidates that already have a group id, or whose module size is over 100, are never
            // combined.
            if (candidates.Get(i).GroupId() != -1 || candidates.Get(i).ModuleSize() > 100f)
            {
                continue;
            }
            for (int j = 0; j < candidates.Count; j++)
            {
                if (j == i || candidates.Get(j).GroupId() != -1 || candidates.Get(j).ModuleSize() > 100f)
                {
                    continue;
                }
                for (int k = 0; k < candidates.Count; k++)
                {
                    if (k == i || k == j || candidates.Get(k).GroupId() != -1 || candidates.Get(k).ModuleSize() > 100f)
                    {
                        continue;
                    }
                    int distIJ = Detector.SquaredDistance(candidates.Get(i), candidates.Get(j));
                    int distIK = Detector.SquaredDistance(candidates.Get(i), candidates.Get(k));
                    int distJK = Detector.SquaredDistance(candidates.Get(j), candidates.Get(k));
                    float lenIJ = (float)Math.Sqrt((double)distIJ);
                    float lenIK = (float)Math.Sqrt((double)distIK);
                    float lenJK = (float)Math.Sqrt((double)distJK);
                    float longest = Math.Max(Math.Max(lenIJ, lenIK), lenJK);
                    bool matches = true;
                    // If two sides tie as longest within 0.01, each matching branch runs and the
                    // last one sets matches.
                    float tolerance = -1f;
                    if (Math.Abs(longest - lenIJ) <= 0.01f)
                    {
                        tolerance = (float)Math.Round(candidates.Get(k).ModuleSize() / 2d + candidates.Get(k).ModuleSize() / 4d);
                        matches = Math.Abs(lenIK - lenJK) <= tolerance;
                        if (matches)
                        {
                            double hypotenuse = Math.Sqrt((double)(distIK + distJK));
                            matches = Math.Abs(lenIJ - hypotenuse) <= tolerance;
                        }
                    }
                    if (Math.Abs(longest - lenIK) <= 0.01f)
                    {
                        tolerance = (float)Math.Round(candidates.Get(j).ModuleSize() / 2d + candidates.Get(j).ModuleSize() / 4d);
                        matches = Math.Abs(lenIJ - lenJK) <= tolerance;
                        if (matches)
                        {
                            double hypotenuse = Math.Sqrt((double)(distIJ + distJK));
                            matches = Math.Abs(lenIK - hypotenuse) <= tolerance;
                        }
                    }
                    if (Math.Abs(longest - lenJK) <= 0.01f)
                    {
                        tolerance = (float)Math.Round(candidates.Get(i).ModuleSize() / 2d + candidates.Get(i).ModuleSize() / 4d);
                        matches = Math.Abs(lenIJ - lenIK) <= tolerance;
                        if (matches)
                        {
                            double hypotenuse = Math.Sqrt((double)(distIJ + distIK));
                            matches = Math.Abs(lenJK - hypotenuse) <= tolerance;
                        }
                    }
                    if (matches)
                    {
                        candidates.Get(i).SetGroupId(groupCount);
                        candidates.Get(j).SetGroupId(groupCount);
                        candidates.Get(k).SetGroupId(groupCount);
                        groupCount++;
                        // After a match the k loop ends and the check below ends the j loop. Later
                        // values of i skip candidate i because it now has a group id.
                        break;
                    }
                }
                if (candidates.Get(i).GroupId() != -1)
                {
                    break;
                }
            }
        }
        GroupList groups = new GroupList();
        for (int id = 0; id < groupCount; id++)
        {
            CandidateList members = new CandidateList();
            for (int i = 0; i < candidates.Count; i++)
            {
                if (candidates.Get(i).GroupId() == id)
                {
                    members.Add(candidates.Get(i));
                }
            }
            if (members.Count < 3)
            {
                continue;
            }
            // Sorted members go to a Detector together with the image. Groups whose detector is
            // not valid are dropped.
            members.Sort();
            Detector detector = new Detector(members, image);
            if (detector.IsValid())
            {
                groups.Add(detector);
            }
        }
        // Removes near-duplicate groups. A later group is deleted when each of its three finder
        // centers lies within 6 × the smaller module size + 1 pixels of an earlier group's. j is
        // stepped back so the group that shifts into its place is still checked. Module size 3
        // gives a 19-pixel tolerance.
        for (int i = 0; i < groups.Count; i++)
        {
            PointF topLeft = new PointF(groups.Get(i).TopLeft().GetX(), groups.Get(i).TopLeft().GetY());
            PointF topRight = new PointF(groups.Get(i).TopRight().GetX(), groups.Get(i).TopRight().GetY());
            PointF bottomLeft = new PointF(groups.Get(i).BottomLeft().GetX(), groups.Get(i).BottomLeft().GetY());
            for (int j = i + 1; j < groups.Count; j++)
            {
                PointF otherTopLeft = new PointF(groups.Get(j).TopLeft().GetX(), groups.Get(j).TopLeft().GetY());
                PointF otherTopRight = new PointF(groups.Get(j).TopRight().GetX(), groups.Get(j).TopRight().GetY());
                PointF otherBottomLeft = new PointF(groups.Get(j).BottomLeft().GetX(), groups.Get(j).BottomLeft().GetY());
                float tolerance = Math.Min(groups.Get(i).ModuleSize(), groups.Get(j).ModuleSize()) * 6f + 1f;
                if (Math.Abs(otherTopLeft.X - topLeft.X) <= tolerance
                    && Math.Abs(otherTopLeft.Y - topLeft.Y) <= tolerance
                    && Math.Abs(otherTopRight.X - topRight.X) <= tolerance
                    && Math.Abs(otherTopRight.Y - topRight.Y) <= tolerance
                    && Math.Abs(otherBottomLeft.X - bottomLeft.X) <= tolerance
                    && Math.Abs(otherBottomLeft.Y - bottomLeft.Y) <= tolerance)
                {
                    groups.RemoveAt(j);
                    j--;
                }
            }
        }
        return groups;
    }

    /// <summary>
    /// Marks a candidate unusable when its horizontal and vertical sizes differ by more than one
    /// module. Example: sizes 28 and 21 with module size 4.
    /// </summary>
    private static void ValidateCandidates(CandidateList candidates)
    {
        foreach (FinderCandidate candidate in candidates)
        {
            if (Math.Abs(candidate.HorizontalSize() - candidate.VerticalSize()) > candidate.ModuleSize())
            {
                candidate.SetModuleSize(float.MaxValue);
            }
        }
    }

    /// <summary>
    /// Walks the runs from start, looking for five consecutive runs in the finder ratio 1:1:3:1:1.
    /// Each hit is confirmed with run profiles traced outward from its center in the direction that
    /// IsVertical selects. A confirmed candidate gets its coordinate on that line refined and its
    /// extent set before it is added.
    /// </summary>
    private static void ScanRow(IntList runs, int start, Document2 line, CandidateList candidates, ScanImage image)
    {
        for (int index = start; index < runs.Count; index++)
        {
            // Positions with fewer than four runs left are skipped; TryCreateCandidate also
            // requires five.
            if (index + 4 > runs.Count)
            {
                continue;
            }
            FinderCandidate candidate = TryCreateCandidate(runs, index, 5, line);
            if (candidate == null)
            {
                continue;
            }
            Point center = candidate.Center();
            // For a vertical candidate, the two profiles run up and down from the center along x =
            // center.X. Otherwise they run left and right along y = center.Y, toward the image
            // bounds.
            ShapeElement before = new ShapeElement(center.X, center.Y,
                candidate.IsVertical() ? center.X : 0,
                candidate.IsVertical() ? 0 : center.Y,
                image, (ScanOptions2)null, (Border)null);
            ShapeElement after = new ShapeElement(center.X, center.Y,
                candidate.IsVertical() ? center.X : image.Bounds().Width,
                candidate.IsVertical() ? image.Bounds().Height : center.Y,
                image, (ScanOptions2)null, (Border)null);
            IntList backward = before.ComputeRow(before.GetValue());
            // Both profiles are computed with the starting pixel's value from before, so they
            // classify runs the same way.
            IntList forward = after.ComputeRow(before.GetValue());
            if (backward.Count < 3 || forward.Count < 3)
            {
                continue;
            }
            IntList pattern = new IntList();
            pattern.Add(backward.Get(2));
            pattern.Add(backward.Get(1));
            // Both profiles begin at the center pixel, so their first runs are merged and one is
            // subtracted to avoid counting that pixel twice. Example: 7 and 6 give a center run of
            // 12.
            pattern.Add(backward.Get(0) + forward.Get(0) - 1);
            pattern.Add(forward.Get(1));
            pattern.Add(forward.Get(2));
            if (!IsFinderPattern(pattern, 0, 5))
            {
                continue;
            }
            // The refined coordinate adds all backward runs after the first, then half the merged
            // center run. Example: backward 7, 4, 4, 30 and forward 6, 4, 4 give 38 + 6 = 44.
            float position = 0f;
            for (int i = 1; i < backward.Count; i++)
            {
                position += backward.Get(i);
            }
            position += (backward.Get(0) + forward.Get(0) - 1) / 2f;
            if (candidate.IsVertical())
            {
                candidate.SetCenter((float)center.X, position);
            }
            else
            {
                candidate.SetCenter(position, (float)center.Y);
            }
            // The extent is the total length of the five confirmed runs, the same sum as the
            // pattern list.
            int extent = backward.Get(2);
            extent += backward.Get(1);
            extent += backward.Get(0);
            extent += forward.Get(0);
            extent--;
            extent += forward.Get(1);
            extent += forward.Get(2);
            candidate.SetExtent(extent);
            candidates.Add(candidate);
            // Together with the loop increment, this moves to the run after the five just used.
            index += 4;
        }
    }

    /// <summary>
    /// Builds a candidate from runs start to start+length−1 when they fit the finder ratio; length
    /// is 5 at every call shown. The module size is the sum of the four outer runs divided by 4,
    /// and the tolerance is round(0.75 × module size). Example: runs 4, 4, 12, 4, 4 give module
    /// size 4 and tolerance 3, and every difference is 0, so a candidate is made. A center run of
    /// 16 differs by 4 and fails.
    /// </summary>
    private static FinderCandidate TryCreateCandidate(IntList runs, int start, int length, Document2 line)
    {
        if (start + length > runs.Count)
        {
            return null;
        }
        int[] widths = new int[length];
        int total = 0;
        for (int i = 0; i < length; i++)
        {
            widths[i] = runs.Get(start + i);
            total += widths[i];
        }
        total -= widths[2];
        float moduleSize = total / 4f;
        float maxVariance = (int)Math.Round(moduleSize / 2d + moduleSize / 4d);
        if (!(Math.Abs(widths[2] - moduleSize * 3f) < maxVariance
            && Math.Abs(widths[0] - moduleSize) < maxVariance
            && Math.Abs(widths[1] - moduleSize) < maxVariance
            && Math.Abs(widths[3] - moduleSize) < maxVariance
            && Math.Abs(widths[4] - moduleSize) < maxVariance))
        {
            return null;
        }
        // Besides each outer run matching the module size, every pair of outer runs must differ by
        // no more than the tolerance. Comparing a run with itself always passes.
        int[] outer = new int[4];
        outer[0] = widths[0];
        outer[1] = widths[1];
        outer[2] = widths[3];
        outer[3] = widths[4];
        for (int i = 0; i < 4; i++)
        {
            for (int j = i; j < 4; j++)
            {
                if (Math.Abs(outer[i] - outer[j]) > maxVariance)
                {
                    return null;
                }
            }
        }
        return new FinderCandidate(runs, start, start + length - 1, line);
    }

    /// <summary>
    /// Applies the same ratio test as TryCreateCandidate to the rebuilt cross profile and returns
    /// only whether it passes.
    /// </summary>
    private static bool IsFinderPattern(IntList runs, int start, int length)
    {
        if (start + length > runs.Count)
        {
            return false;
        }
        int[] widths = new int[length];
        int total = 0;
        for (int i = 0; i < length; i++)
        {
            widths[i] = runs.Get(start + i);
            total += widths[i];
        }
        total -= widths[2];
        float moduleSize = total / 4f;
        float maxVariance = (int)Math.Round(moduleSize / 2d + moduleSize / 4d);
        if (!(Math.Abs(widths[2] - moduleSize * 3f) < maxVariance
            && Math.Abs(widths[0] - moduleSize) < maxVariance
            && Math.Abs(widths[1] - moduleSize) < maxVariance
            && Math.Abs(widths[3] - moduleSize) < maxVariance
            && Math.Abs(widths[4] - moduleSize) < maxVariance))
        {
            return false;
        }
        int[] outer = new int[4];
        outer[0] = widths[0];
        outer[1] = widths[1];
        outer[2] = widths[3];
        outer[3] = widths[4];
        for (int i = 0; i < 4; i++)
        {
            for (int j = i; j < 4; j++)
            {
                if (Math.Abs(outer[i] - outer[j]) > maxVariance)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Deinterleaves the codewords read from the symbol into error-correction blocks. Data
    /// codewords were stored round-robin: the first of each block, then the second of each, and so
    /// on. Long blocks carry one extra data codeword, stored after all rounds of short length, and
    /// then the ECC codewords follow round-robin. Example: two short blocks of 11 data codewords
    /// and two long blocks of 12 take 44 bytes in rounds, then 2 extra bytes, then the ECC rounds.
    /// </summary>
    private DataBlock[] SplitBlocks(byte[] codewords, int versionNumber, int ecLevel)
    {
        int shortBlocks = CodeTables.ShortBlockCounts[versionNumber - 1][ecLevel];
        int longBlocks = CodeTables.LongBlockCounts[versionNumber - 1][ecLevel];
        DataBlock[] blocks = new DataBlock[shortBlocks + longBlocks];
        int blockCount = 0;
        for (int i = 0; i < shortBlocks; i++)
        {
            int dataCount = this.GetDataCodewordsPerBlock(versionNumber, ecLevel, false);
            int eccCount = this.GetEccPerBlock(versionNumber, ecLevel);
            blocks[blockCount++] = new DataBlock(dataCount, new byte[eccCount + dataCount]);
        }
        for (int i = 0; i < longBlocks; i++)
        {
            int dataCount = this.GetDataCodewordsPerBlock(versionNumber, ecLevel, true);
            int eccCount = this.GetEccPerBlock(versionNumber, ecLevel);
            blocks[blockCount++] = new DataBlock(dataCount, new byte[eccCount + dataCount]);
        }
        // Scans back from the end to the last block with the short length. One past it is the
        // first long block, or the block count when no block is long.
        int shorterLength = blocks[0].Data.Length;
        int longerStart = blocks.Length - 1;
        while (longerStart >= 0)
        {
            if (blocks[longerStart].Data.Length == shorterLength)
            {
                break;
            }
            longerStart--;
        }
        longerStart++;
        int dataPerShortBlock = shorterLength - this.GetEccPerBlock(versionNumber, ecLevel);
        int offset = 0;
        for (int i = 0; i < dataPerShortBlock; i++)
        {
            for (int j = 0; j < blockCount; j++)
            {
                blocks[j].Data[i] = codewords[offset++];
            }
        }
        for (int j = longerStart; j < blockCount; j++)
        {
            blocks[j].Data[dataPerShortBlock] = codewords[offset++];
        }
        // With short blocks first, blocks[0] has the short length, so this loop runs once per ECC
        // codeword. Long blocks write one index further because of their extra data byte.
        int maxLength = blocks[0].Data.Length;
        for (int i = dataPerShortBlock; i < maxLength; i++)
        {
            for (int j = 0; j < blockCount; j++)
            {
                int index = j < longerStart ? i : i + 1;
                blocks[j].Data[index] = codewords[offset++];
            }
        }
        return blocks;
    }

    internal void SetMatrix(BitGrid grid)
    {
        grid.ColumnCount();
        matrix = grid;
    }

    /// <summary>
    /// Reads the 15 format bits from the copy around the top-left finder. It takes row 8 at columns
    /// 0–5, 7 and 8, then column 8 at rows 7 and 5 down to 0, skipping index 6, which carries the
    /// timing pattern. If FormatInfo.Create rejects these bits, it reads the second copy: column 8
    /// from the bottom row up seven modules, then row 8 over the last eight columns.
    /// </summary>
    internal FormatInfo Generate()
    {
        if (formatInfo != null)
        {
            return formatInfo;
        }
        int bits = 0;
        for (int i = 0; i < 6; i++)
        {
            bits = this.CopyBit(8, i, bits);
        }
        bits = this.CopyBit(8, 7, bits);
        bits = this.CopyBit(8, 8, bits);
        bits = this.CopyBit(7, 8, bits);
        for (int j = 5; j >= 0; j--)
        {
            bits = this.CopyBit(j, 8, bits);
        }
        formatInfo = FormatInfo.Create(bits);
        if (formatInfo != null)
        {
            return formatInfo;
        }
        int dimension = matrix.ColumnCount();
        bits = 0;
        int limit = dimension - 7;
        for (int j = dimension - 1; j >= limit; j--)
        {
            bits = this.CopyBit(j, 8, bits);
        }
        for (int i = dimension - 8; i < dimension; i++)
        {
            bits = this.CopyBit(8, i, bits);
        }
        formatInfo = FormatInfo.Create(bits);
        return formatInfo;
    }

    /// <summary>
    /// Despite its name, this returns the symbol version. The size gives the provisional value
    /// (dimension − 17) / 4; for example, 45 modules give 7. Values up to 6 are returned directly,
    /// since those sizes carry no version blocks. Otherwise it decodes the 18-bit block beside the
    /// top-right finder, and if that fails, the block beside the bottom-left finder.
    /// </summary>
    internal int ChooseMaskPattern()
    {
        if (version != -1)
        {
            return version;
        }
        int dimension = matrix.ColumnCount();
        int provisional = (dimension - 17) >> 2;
        if (provisional <= 6)
        {
            return provisional;
        }
        int bits = 0;
        for (int j = 5; j >= 0; j--)
        {
            for (int i = dimension - 9; i >= dimension - 11; i--)
            {
                bits = this.CopyBit(j, i, bits);
            }
        }
        version = DecodeVersion(bits);
        if (version > 0 && version <= 40)
        {
            return version;
        }
        bits = 0;
        for (int i = 5; i >= 0; i--)
        {
            for (int j = dimension - 9; j >= dimension - 11; j--)
            {
                bits = this.CopyBit(j, i, bits);
            }
        }
        version = DecodeVersion(bits);
        if (version <= 0 || version > 40)
        {
            return -1;
        }
        return version;
    }

    /// <summary>
    /// Returns the version whose code matches exactly, or the closest code when the value
    /// FormatInfo.ComputeChecksum gives for the pair is at most 3; otherwise it returns -1. Table
    /// index i stands for version i + 7.
    /// </summary>
    private static int DecodeVersion(int versionBits)
    {
        int bestDifference = int.MaxValue;
        int bestVersion = 0;
        for (int i = 0; i < CodeTables.VersionInfoCodes.Length; i++)
        {
            int code = CodeTables.VersionInfoCodes[i];
            if (code == versionBits)
            {
                return i + 7;
            }
            int difference = FormatInfo.ComputeChecksum(versionBits, code);
            if (difference < bestDifference)
            {
                bestVersion = i + 7;
                bestDifference = difference;
            }
        }
        if (bestDifference > 3)
        {
            return -1;
        }
        return bestVersion;
    }

    /// <summary>
    /// Appends one module to bits as the new lowest bit, so successive calls build the value most
    /// significant bit first. Example: 0b101 with a set module gives 0b1011.
    /// </summary>
    private int CopyBit(int i, int j, int bits)
    {
        if (!matrix.GetBit(i, j))
        {
            return bits << 1;
        }
        return bits << 1 | 1;
    }

    /// <summary>
    /// Unmasks the matrix in place, then reads codewords along the zigzag path. It takes two-column
    /// strips from the right edge, alternating upward and downward, reads the right column of each
    /// row before the left, and skips modules marked in the function pattern. Format and version
    /// are read before unmasking, and a second call on the same grid would toggle the mask back.
    /// Bits left after the last full byte are never stored.
    /// </summary>
    internal byte[] EncodeData(int requestedVersion)
    {
        FormatInfo format = this.Generate();
        int versionNumber = this.ChooseMaskPattern();
        if (versionNumber == -1)
        {
            // A caller-supplied version is used only when the symbol's own version cannot be read
            // and the value lies in 1 to 40.
            if (requestedVersion <= 0 || requestedVersion >= 41)
            {
                return null;
            }
            versionNumber = requestedVersion;
        }
        int dimension = matrix.ColumnCount();
        if (format.MaskPattern() < 8 && format.MaskPattern() >= 0)
        {
            this.Unmask((byte)format.MaskPattern(), matrix, dimension);
        }
        BitGrid functionPattern = this.BuildFunctionPattern(versionNumber);
        bool readingUp = true;
        int totalCodewords = CodeTables.TotalCodewords[versionNumber - 1];
        byte[] result = new byte[totalCodewords];
        int resultOffset = 0;
        int currentByte = 0;
        int bitsRead = 0;
        for (int column = dimension - 1; column > 0; column -= 2)
        {
            // Column 6 holds the vertical timing pattern, so that strip shifts one column left to
            // columns 5 and 4, and every later strip stays shifted.
            if (column == 6)
            {
                column--;
            }
            for (int count = 0; count < dimension; count++)
            {
                int row = readingUp ? dimension - 1 - count : count;
                for (int offset = 0; offset < 2; offset++)
                {
                    if (functionPattern.GetBit(row, column - offset))
                    {
                        continue;
                    }
                    bitsRead++;
                    currentByte <<= 1;
                    if (matrix.GetBit(row, column - offset))
                    {
                        currentByte |= 1;
                    }
                    if (bitsRead == 8)
                    {
                        result[resultOffset++] = (byte)currentByte;
                        bitsRead = 0;
                        currentByte = 0;
                    }
                }
            }
            readingUp = !readingUp;
        }
        return result;
    }

    /// <summary>
    /// Undoes the data mask by toggling every module whose position satisfies the mask's formula. j
    /// is passed to ToggleBit first, the argument position that GetBit uses for the row, so j is
    /// the row and i the column. For example, mask 1 toggles every even row, and values above 7
    /// change nothing.
    /// </summary>
    private void Unmask(byte mask, BitGrid grid, int dimension)
    {
        if (mask > 7)
        {
            return;
        }
        for (int i = 0; i < dimension; i++)
        {
            for (int j = 0; j < dimension; j++)
            {
                bool flip;
                // product feeds masks 5 and 6. Mask 5 flips only when i × j is divisible by both 2
                // and 3, for example i = 2 and j = 3.
                int product = j * i;
                switch (mask)
                {
                    case 0:
                        flip = (j + i) % 2 == 0;
                        break;
                    case 1:
                        flip = (j & 1) == 0;
                        break;
                    case 2:
                        flip = i % 3 == 0;
                        break;
                    case 3:
                        flip = (j + i) % 3 == 0;
                        break;
                    case 4:
                        flip = (j / 2 + i / 3) % 2 == 0;
                        break;
                    case 5:
                        flip = (product & 1) == 0 && product % 3 == 0;
                        break;
                    case 6:
                        flip = (product % 2 + product % 3) % 2 == 0;
                        break;
                    default:
                        flip = ((j + i) % 2 + j * i % 3) % 2 == 0;
                        break;
                }
                if (flip)
                {
                    grid.ToggleBit(j, i);
                }
            }
        }
    }

    /// <summary>
    /// Sets a width × height rectangle whose top-left module is at column left, row top.
    /// </summary>
    private static void SetRegion(BitGrid grid, int left, int top, int width, int height)
    {
        int bottom = top + height;
        int right = left + width;
        for (int y = top; y < bottom; y++)
        {
            for (int x = left; x < right; x++)
            {
                grid.SetBit(y, x);
            }
        }
    }

    /// <summary>
    /// Builds a grid of the same size that marks modules carrying no data: the finder and format
    /// areas in three corners, the alignment patterns, both timing lines and, above version 6, the
    /// two version blocks. EncodeData skips every set module. Example: version 7 gives 45 modules
    /// per side.
    /// </summary>
    private BitGrid BuildFunctionPattern(int versionNumber)
    {
        int dimension = 17 + 4 * versionNumber;
        BitGrid grid = new BitGrid(dimension);
        // The 9×9 top-left area covers the finder, separator and format modules. The bottom-left
        // area is 9 wide by 8 tall, and the top-right area is 8 wide by 9 tall.
        SetRegion(grid, 0, 0, 9, 9);
        SetRegion(grid, 0, dimension - 8, 9, 8);
        SetRegion(grid, dimension - 8, 0, 8, 9);
        IntList centers = this.GetAlignmentPositions(versionNumber);
        int max = centers.Count;
        for (int x = 0; x < max; x++)
        {
            int left = centers.Get(x) - 2;
            for (int y = 0; y < max; y++)
            {
                // Skips the alignment positions that would fall on finder patterns: the first x
                // with the first or last y, and the last x with the first y.
                if ((x == 0 && (y == 0 || y == max - 1)) || (x == max - 1 && y == 0))
                {
                    continue;
                }
                SetRegion(grid, left, centers.Get(y) - 2, 5, 5);
            }
        }
        // Row 6 and column 6 between the finders hold the timing patterns, each dimension − 17
        // modules long starting at index 9.
        SetRegion(grid, 9, 6, dimension - 17, 1);
        SetRegion(grid, 6, 9, 1, dimension - 17);
        if (versionNumber > 6)
        {
            // The version blocks are 6×3 beside the bottom-left finder and 3×6 beside the
            // top-right finder.
            SetRegion(grid, 0, dimension - 11, 6, 3);
            SetRegion(grid, dimension - 11, 0, 3, 6);
        }
        return grid;
    }

    /// <summary>
    /// Copies the centers from the version's table row, stopping at the first negative entry, which
    /// ends the list.
    /// </summary>
    private IntList GetAlignmentPositions(int versionNumber)
    {
        int[] positions = CodeTables.AlignmentPatternCenters[versionNumber - 1];
        IntList result = new IntList();
        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[i] < 0)
            {
                break;
            }
            result.Add(positions[i]);
        }
        return result;
    }

    /// <summary>
    /// Every block has the same number of ECC codewords, so the total is divided evenly by the
    /// block count.
    /// </summary>
    private int GetEccPerBlock(int versionNumber, int ecLevel)
    {
        return CodeTables.EccCodewords[versionNumber - 1][ecLevel] / (CodeTables.ShortBlockCounts[versionNumber - 1][ecLevel] + CodeTables.LongBlockCounts[versionNumber - 1][ecLevel]);
    }

    /// <summary>
    /// Divides the data codewords by the block count; long blocks get one more when the division
    /// leaves a remainder. Example: 46 data codewords in 4 blocks give 11 for short blocks and 12
    /// for long ones.
    /// </summary>
    private int GetDataCodewordsPerBlock(int versionNumber, int ecLevel, bool isLongBlock)
    {
        int blockCount = CodeTables.ShortBlockCounts[versionNumber - 1][ecLevel] + CodeTables.LongBlockCounts[versionNumber - 1][ecLevel];
        int dataTotal = CodeTables.TotalCodewords[versionNumber - 1] - CodeTables.EccCodewords[versionNumber - 1][ecLevel];
        int count = dataTotal / blockCount;
        if (isLongBlock && dataTotal % blockCount != 0)
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Holds one error-correction block. Data holds the data codewords followed by the ECC
    /// codewords, and BitCount holds the number of data codewords as SplitBlocks passes it.
    /// </summary>
    private class DataBlock
    {
        internal int BitCount;

        internal byte[] Data;

        internal DataBlock(int bitCount, byte[] data)
        {
            this.BitCount = bitCount;
            this.Data = data;
        }
    }
}
