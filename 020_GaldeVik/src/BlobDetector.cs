/*
 * Finds connected dark regions in a binarized image and returns them sorted by bounding-box area,
 * largest first. The constructor does all the work. MarkGrid flags cells of CellSize pixels whose
 * sampled middle line is fully dark, and gives a 2 to cells wholly surrounded by such cells.
 * ScanRows then walks the middle line of each cell row and starts a fill at every light-to-dark
 * transition. FillRow fills one horizontal run with FillRun and seeds neighbouring rows through
 * PushSeeds, and the shared pending stack holds those seeds until it is drained. The per-pixel
 * marks keep a covered pixel from starting another fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BlobDetector
{
    private int threshold;
    private int height;
    private byte[,] grid;
    internal static int CellSize = 20;
    /// <summary>
    /// One byte per pixel, set to 1 once a fill has covered it; ScanRows and FillRow skip pixels
    /// already marked.
    /// </summary>
    private byte[][] marks;
    private int width;
    private BarcodeRunList regions;
    private Stack pending = new Stack();
    private ImageBinarizer2 binarizer;
    [SpecialName]
    public BarcodeRunList Regions()
    {
        return regions;
    }
    internal BlobDetector(ImageBinarizer2 binarizer)
    {
        this.binarizer = binarizer;
        width = binarizer.ImageBounds().Width;
        height = binarizer.ImageBounds().Height;
        regions = new BarcodeRunList();
        // Both counts drop any partial cell: a 105 high, 130 wide image gives 5 rows and 6
        // columns, and the grid gets one spare row and column.
        int rows = (int)(height / CellSize + 0.5);
        int columns = width / CellSize;
        grid = new byte[rows + 1, columns + 1];
        threshold = MarkGrid(rows, columns);
        threshold = 128;
        marks = new byte[height][];
        for (int i = 0; i < height; i++)
        {
            marks[i] = new byte[width];
        }
        ScanRows(rows);
    }
    private int PushSeeds(int x, int right, int y)
    {
        if (y < 0 || y >= height)
        {
            return -1;
        }
        int count = 0;
        // Widens the span leftward past any dark pixel within two steps, so a one-pixel light gap
        // does not end it.
        while (binarizer.GetPixel(x - 1, y) < threshold || binarizer.GetPixel(x - 2, y) < threshold)
        {
            x--;
        }
        if (x < 0)
        {
            return count;
        }
        // Only a dark pixel preceded by two light pixels becomes a seed. Count also includes
        // starts that are already marked, so a return of 0 means no dark run begins in the span.
        for (; x <= right; x++)
        {
            if (binarizer.GetPixel(x - 2, y) < threshold || binarizer.GetPixel(x - 1, y) < threshold)
            {
                continue;
            }
            if (binarizer.GetPixel(x, y) >= threshold)
            {
                continue;
            }
            if (marks[y][x] == 0)
            {
                // Packs x into the upper 16 bits and y into the lower 16, which ScanRows unpacks;
                // x 37, y 410 gives 2425242, and y must stay below 65536.
                pending.Push(x << 16 | y);
            }
            count++;
        }
        return count;
    }
    private int MarkGrid(int rows, int columns)
    {
        int darkCells = 0;
        for (int row = 0; row < rows; row++)
        {
            // Only the middle line of each cell row is sampled, so a cell gets 1 when all CellSize
            // pixels of that line are dark.
            int y = row * CellSize + CellSize / 2;
            int run = 0;
            int column = 0;
            int dark = 0;
            for (int x = 0; x < width; x++)
            {
                int value = binarizer.GetPixel(x, y);
                if (value < threshold)
                {
                    dark++;
                }
                if (++run == CellSize)
                {
                    if (dark == CellSize)
                    {
                        grid[row, column] = 1;
                        darkCells++;
                    }
                    run = 0;
                    dark = 0;
                    column++;
                }
            }
        }
        // With fewer than 9 dark cells the surround pass is skipped and no cell gets 2.
        if (darkCells < 9)
        {
            return threshold;
        }
        // Edge rows and columns are never tested. A cell becomes 2 only when all nine cells of its
        // 3 by 3 block are nonzero, and FillRun stops at such cells, so a solid dark area ends a
        // fill.
        for (int row = 1; row < rows - 1; row++)
        {
            for (int column = 1; column < columns - 1; column++)
            {
                bool surrounded = true;
                for (int dy = -1; dy <= 1 && surrounded; dy++)
                {
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        if (grid[row + dy, column + dx] == 0)
                        {
                            surrounded = false;
                            break;
                        }
                    }
                }
                if (surrounded)
                {
                    grid[row, column] = 2;
                }
            }
        }
        return threshold;
    }
    private void FillRow(int x, int y, Blob blob)
    {
        if (marks[y][x] != 0)
        {
            return;
        }
        int right = FillRun(x, y, blob);
        // If no dark run starts on the adjacent row, the row two away is tried, so a fill can
        // cross a one-row gap. PushSeeds returns -1 off the image, and that value does not trigger
        // the second try.
        if (PushSeeds(x, right, y - 1) == 0)
        {
            PushSeeds(x, right, y - 2);
        }
        if (PushSeeds(x, right, y + 1) == 0)
        {
            PushSeeds(x, right, y + 2);
        }
    }
    private int FillRun(int x, int y, Blob blob)
    {
        marks[y][x] = 1;
        int row = y / CellSize;
        // Moves right while the current or next pixel is dark, bridging one-pixel gaps, and stops
        // at the image edge or at a cell marked 2.
        while (x < width && grid[row, x / CellSize] != 2
            && (binarizer.GetPixel(x, y) < threshold || binarizer.GetPixel(x + 1, y) < threshold))
        {
            marks[y][x] = 1;
            blob.Extend(x++, y);
        }
        // Returns the last filled x; when the start pixel itself fails the test, this is one left
        // of the start.
        return x - 1;
    }
    private void ScanRows(int rows)
    {
        Blob blob = new Blob(this);
        for (int row = 0; row < rows; row++)
        {
            int y = row * CellSize + CellSize / 2;
            // Starting at 255 lets a dark pixel at x 0 count as a transition.
            int previous = 255;
            for (int x = 0; x < width; x++)
            {
                int value = binarizer.GetPixel(x, y);
                if (previous >= threshold && value < threshold && marks[y][x] == 0)
                {
                    FillRow(x, y, blob);
                    // Seeds are drained in a loop rather than by recursion, and every seed comes
                    // from the current blob, so the stack is empty before the next blob starts.
                    while (pending.Count != 0)
                    {
                        int packed = (int)pending.Pop();
                        int seedX = packed >> 16;
                        int seedY = packed & 65535;
                        FillRow(seedX, seedY, blob);
                    }
                    if (IsAcceptable(blob))
                    {
                        regions.Add(blob);
                    }
                    // A fresh Blob follows every fill, whether or not BlobValidator accepted the
                    // last one.
                    blob = new Blob(this);
                }
                previous = value;
            }
        }
        regions.Sort(new AreaComparer());
    }
    private static bool IsAcceptable(Blob blob)
    {
        return BlobValidator.IsValid(blob);
    }
    private class AreaComparer : IComparer, IComparer<Blob>
    {
        public int Compare(object x, object y)
        {
            Blob first = (Blob)x;
            Blob second = (Blob)y;
            // Subtracting first from second puts larger areas first: areas 150 and 400 give 250,
            // which places the 400 blob ahead.
            return (int)(second.Area() - first.Area());
        }
        public int CompareAreas(Blob first, Blob second)
        {
            return (int)(second.Area() - first.Area());
        }
        int IComparer<Blob>.Compare(Blob first, Blob second)
        {
            return CompareAreas(first, second);
        }
        public AreaComparer() { }
    }
}
