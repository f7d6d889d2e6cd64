using System;
using System.Collections.Generic;
using System.Collections;

partial class LineSolver
{
    public int[] Solve(AnnotatedGrid grid)
    {
        return SolveLine(grid);
    }
    public int[] SolveLine(AnnotatedGrid grid)
    {
        int[] line = new int[grid.Width];
        double[] densities = ComputeDensities(grid);
        for (int i = 0; i < line.Length; i++)
        {
            // Columns that are more than half empty become dark (0). Exactly 0.5 stays light.
            if (0.5 < densities[i])
            {
                line[i] = 0;
            }
            else
            {
                line[i] = 255;
            }
        }
        return line;
    }
    /// <summary>
    /// Splits a line into alternating runs in left-to-right order. Any positive cell counts as
    /// light (255) and zero counts as dark (0). Example: 0,0,255,0 gives runs of dark 2, light 1,
    /// dark 1.
    /// </summary>
    protected static System.Collections.ArrayList EncodeRuns(int[] line)
    {
        System.Collections.ArrayList runs = new System.Collections.ArrayList();
        int zeroStart = -1;
        int fillStart = -1;
        for (int i = 0; i < line.Length; i++)
        {
            if (0 < line[i])
            {
                if (0 <= zeroStart)
                {
                    runs.Add(new Run(0, i - zeroStart));
                    zeroStart = -1;
                }
                if (0 > fillStart)
                {
                    fillStart = i;
                }
            }
            else
            {
                if (0 <= fillStart)
                {
                    runs.Add(new Run(255, i - fillStart));
                    fillStart = -1;
                }
                if (0 > zeroStart)
                {
                    zeroStart = i;
                }
            }
        }
        // Closes whichever run is still open at the end. Only one of the two starts can be set
        // here.
        if (0 <= zeroStart)
        {
            runs.Add(new Run(0, line.Length - zeroStart));
        }
        if (0 <= fillStart)
        {
            runs.Add(new Run(255, line.Length - fillStart));
        }
        return runs;
    }
    protected static int[] ExpandRuns(System.Collections.ArrayList runs)
    {
        int total = 0;
        foreach (Run run in runs)
        {
            total += run.Length;
        }
        int[] line = new int[total];
        int position = 0;
        foreach (Run run in runs)
        {
            for (int i = 0; i < run.Length; i++)
            {
                line[position] = run.Value;
                position++;
            }
        }
        return line;
    }
    /// <summary>
    /// Returns a copy of the line with runs reshaped; the input array is not modified. Empty input
    /// gives zero runs, and the division below then yields NaN, so no run is stretched to 2.
    /// </summary>
    protected static int[] RefineLine(int[] line)
    {
        int[] result = null;
        System.Collections.ArrayList runs = EncodeRuns(line);
        double shortRuns = 0;
        foreach (Run run in runs)
        {
            if (run.Length < 2)
            {
                shortRuns++;
            }
        }
        // Fraction of runs that are one cell long. Example: 2 short runs out of 20 gives 0.1,
        // below 0.15, so both are widened to 2.
        shortRuns /= runs.Count;
        if (shortRuns < 0.15)
        {
            foreach (Run run in runs)
            {
                if (run.Length < 2)
                {
                    run.Length = 2;
                }
            }
        }
        // 200 is the starting minimum, so a line with no value-0 runs leaves light runs unchanged
        // unless they are shorter than 200 cells.
        int minGap = 200;
        foreach (Run run in runs)
        {
            if (run.Value == 0)
            {
                minGap = Math.Min(minGap, run.Length);
            }
        }
        // Every light run is widened to at least the narrowest dark run, so the expanded line can
        // be longer than the input.
        foreach (Run run in runs)
        {
            if (0 < run.Value)
            {
                run.Length = Math.Max(run.Length, minGap);
            }
        }
        // Lengths were changed in place on the Run objects, so expansion rebuilds the line from
        // the modified runs.
        result = ExpandRuns(runs);
        return result;
    }
    /// <summary>
    /// Works on a clone and reads counts from the unmodified input. A row whose empty count is at
    /// least 20% of the width above the integer average is cleared to 255, together with its
    /// neighbours. Example: width 50, average 10, a row with 20 empties is cleared.
    /// </summary>
    public static AnnotatedGrid ApplyConstraints(AnnotatedGrid grid)
    {
        AnnotatedGrid result = (AnnotatedGrid)grid.Clone();
        int[] emptyCounts = new int[result.Height];
        int[] marked = new int[result.Height];
        System.Array.Clear(marked, 0, marked.Length);
        for (int row = 0; row < result.Height; row++)
        {
            emptyCounts[row] = 0;
            for (int column = 0; column < result.Width; column++)
            {
                if (grid.Cells[column, row] == 0)
                {
                    emptyCounts[row]++;
                }
            }
        }
        int average = 0;
        for (int row = 0; row < emptyCounts.Length; row++)
        {
            average += emptyCounts[row];
        }
        // Integer division truncates the average. A grid with zero height divides by zero here.
        average /= emptyCounts.Length;
        for (int row = 0; row < emptyCounts.Length; row++)
        {
            if (result.Width * 0.2 <= emptyCounts[row] - average)
            {
                if (0 < row)
                {
                    marked[row - 1] = 1;
                }
                marked[row] = 1;
                if (row < emptyCounts.Length - 1)
                {
                    marked[row + 1] = 1;
                }
            }
        }
        for (int row = 0; row < result.Height; row++)
        {
            if (0 >= marked[row])
            {
                continue;
            }
            for (int column = 0; column < result.Width; column++)
            {
                result.Cells[column, row] = 255;
            }
        }
        return result;
    }
    /// <summary>
    /// Gives each column the fraction of its cells equal to 0, in the range 0 to 1. A grid with
    /// zero height gives NaN for every column.
    /// </summary>
    protected static double[] ComputeDensities(AnnotatedGrid grid)
    {
        double[] densities = new double[grid.Width];
        for (int column = 0; column < densities.Length; column++)
        {
            double empty = 0;
            for (int row = 0; row < grid.Height; row++)
            {
                if (grid.Cells[column, row] == 0)
                {
                    empty++;
                }
            }
            empty /= grid.Height;
            densities[column] = empty;
        }
        return densities;
    }
    /// <summary>
    /// Cuts the grid into equal horizontal bands. When a band would be shorter than 3 rows, the
    /// whole grid is returned as the only segment. Rows left over from the integer division are
    /// dropped. Example: height 10 with 3 parts gives bands of 3 rows, and row 9 is skipped.
    /// </summary>
    protected static System.Collections.ArrayList SplitGrid(AnnotatedGrid grid, int parts)
    {
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        int segmentHeight = grid.Height / parts;
        if (segmentHeight < 3)
        {
            segments.Add(grid);
            return segments;
        }
        for (int part = 0; part < parts; part++)
        {
            int top = segmentHeight * part;
            int bottom = Math.Min(grid.Height, top + segmentHeight);
            AnnotatedGrid segment = new AnnotatedGrid(grid.Width, bottom - top);
            for (int column = 0; column < grid.Width; column++)
            {
                for (int row = top; row < bottom; row++)
                {
                    segment.Cells[column, row - top] = grid.Cells[column, row];
                }
            }
            segments.Add(segment);
        }
        return segments;
    }
    public static bool AreEqual(int[] first, int[] second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
    public static bool ContainsLine(System.Collections.ArrayList lines, int[] line)
    {
        foreach (int[] candidate in lines)
        {
            if (AreEqual(candidate, line))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Writes marks for columns start through end (inclusive) into line, using the densities of
    /// that range. Low and high are the density thresholds. The leftFirst flag chooses which end of
    /// the range is tested first when deciding which edge column turns light.
    /// </summary>
    protected static void FillRange(double[] densities, int[] line, int start, int end, double low, double high, bool leftFirst)
    {
        int length = end - start + 1;
        double[] values = new double[length];
        int[] marks = new int[length];
        double mean = 0;
        for (int i = 0; i < length; i++)
        {
            values[i] = densities[i + start];
            marks[i] = 0;
            mean += values[i];
        }
        mean /= length;
        double spread = 0;
        for (int i = 0; i < length; i++)
        {
            spread = Math.Max(spread, Math.Abs(values[i] - mean));
        }
        // A single column stays light unless its density reaches high.
        if (length == 1)
        {
            marks[0] = 255;
            if (high <= values[0])
            {
                marks[0] = 0;
            }
        }
        // A range that is fairly uniform (no column further than 0.2 from the mean) and dense on
        // average is made entirely dark, and the marks are skipped.
        if (1 < length && spread <= 0.2 && low <= mean)
        {
            for (int i = 0; i < length; i++)
            {
                line[i + start] = 0;
            }
            return;
        }
        if (length == 2 && mean < low)
        {
            marks[0] = 255;
            marks[1] = 255;
        }
        if (leftFirst)
        {
            if (2 < length)
            {
                if (high <= values[0])
                {
                    if (values[length - 1] < 0.05)
                    {
                        marks[length - 1] = 255;
                    }
                }
                else if (high <= values[length - 1])
                {
                    if (values[0] < 0.5)
                    {
                        marks[0] = 255;
                    }
                }
                else
                {
                    // When neither end is dense, both ends become light. The right end is made
                    // dark again if the two ends together reach 0.05.
                    marks[0] = 255;
                    marks[length - 1] = 255;
                    if (0.05 <= values[0] + values[length - 1])
                    {
                        marks[length - 1] = 0;
                    }
                }
            }
        }
        else
        {
            if (2 < length)
            {
                if (high <= values[length - 1])
                {
                    if (values[0] < 0.05)
                    {
                        marks[0] = 255;
                    }
                }
                else if (high <= values[0])
                {
                    if (values[length - 1] < 0.5)
                    {
                        marks[length - 1] = 255;
                    }
                }
                else
                {
                    marks[length - 1] = 255;
                    marks[0] = 255;
                    if (0.05 <= values[length - 1] + values[0])
                    {
                        marks[0] = 0;
                    }
                }
            }
        }
        for (int i = 0; i < length; i++)
        {
            line[i + start] = marks[i];
        }
    }
    /// <summary>
    /// Builds two candidate lines from the constrained densities. They differ only in which edge of
    /// each ambiguous range FillRange favours.
    /// </summary>
    public System.Collections.ArrayList FindSolutions(AnnotatedGrid grid)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int[] leftLine = new int[grid.Width];
        int[] rightLine = new int[grid.Width];
        double low = 0.35;
        double high = 0.65;
        AnnotatedGrid constrained = ApplyConstraints(grid);
        double[] densities = ComputeDensities(constrained);
        int[] marks = new int[densities.Length];
        System.Array.Clear(marks, 0, marks.Length);
        // Columns with density of at least 0.5 are marked 1. Their neighbours with nonzero density
        // are marked 2, but a neighbour already marked 1 is never downgraded on the left side.
        for (int i = 0; i < densities.Length; i++)
        {
            if (!(0.5 <= densities[i]))
            {
                continue;
            }
            if (0 < i && marks[i - 1] != 1 && 0d < densities[i - 1])
            {
                marks[i - 1] = 2;
            }
            marks[i] = 1;
            if (i < marks.Length - 1 && 0d < densities[i + 1])
            {
                marks[i + 1] = 2;
            }
        }
        for (int i = 0; i < leftLine.Length; i++)
        {
            leftLine[i] = 255;
            rightLine[i] = 255;
        }
        bool inRange = false;
        int rangeStart = -1;
        int secondaryCount = 0;
        for (int column = 0; column < grid.Width; column++)
        {
            if (!inRange && 0 < marks[column])
            {
                rangeStart = column;
                inRange = true;
                continue;
            }
            if (inRange && marks[column] == 0)
            {
                FillRange(densities, leftLine, rangeStart, column - 1, low, high, true);
                FillRange(densities, rightLine, rangeStart, column - 1, low, high, false);
                inRange = false;
                rangeStart = -1;
                secondaryCount = 0;
                continue;
            }
            // A range is closed after its second marked-2 column. The column that closes it is not
            // part of the written range.
            if (inRange && 0 < marks[column] && marks[column] != 1)
            {
                secondaryCount++;
                if (1 < secondaryCount)
                {
                    FillRange(densities, leftLine, rangeStart, column - 1, low, high, true);
                    FillRange(densities, rightLine, rangeStart, column - 1, low, high, false);
                    inRange = false;
                    rangeStart = -1;
                    secondaryCount = 0;
                }
            }
            // At the last column the range passed to FillRange ends at that column, so the final
            // column is filled with the rest of the range.
            if (inRange && column == grid.Width - 1)
            {
                FillRange(densities, leftLine, rangeStart, column, low, high, true);
                FillRange(densities, rightLine, rangeStart, column, low, high, false);
                inRange = false;
            }
        }
        leftLine = RefineLine(leftLine);
        rightLine = RefineLine(rightLine);
        result.Add(leftLine);
        result.Add(rightLine);
        return result;
    }
    public System.Collections.ArrayList EnumerateLines(AnnotatedGrid grid)
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        System.Collections.ArrayList segments = SplitGrid(grid, 3);
        foreach (AnnotatedGrid segment in segments)
        {
            int[] line = SolveLine(segment);
            if (ContainsLine(lines, line))
            {
                continue;
            }
            lines.Add(line);
        }
        return lines;
    }
    /// <summary>
    /// Gathers distinct candidates in this order: the whole-grid line, the per-band lines, the two
    /// FindSolutions lines, and the reversed whole-grid line. Each is then refined and duplicates
    /// are removed.
    /// </summary>
    public System.Collections.ArrayList CollectAlternatives(AnnotatedGrid grid)
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        System.Collections.ArrayList candidates = null;
        int[] line = SolveLine(grid);
        // Clones are taken before any refinement, so the reversed and original copies keep the
        // unrefined values.
        int[] reversed = (int[])line.Clone();
        int[] original = (int[])line.Clone();
        if (!ContainsLine(lines, line))
        {
            lines.Add(line);
        }
        candidates = EnumerateLines(grid);
        foreach (int[] candidate in candidates)
        {
            if (ContainsLine(lines, candidate))
            {
                continue;
            }
            lines.Add(candidate);
        }
        candidates = FindSolutions(grid);
        foreach (int[] candidate in candidates)
        {
            if (ContainsLine(lines, candidate))
            {
                continue;
            }
            lines.Add(candidate);
        }
        System.Array.Reverse(reversed);
        if (!ContainsLine(lines, reversed))
        {
            lines.Add(reversed);
        }
        System.Collections.ArrayList refined = new System.Collections.ArrayList();
        for (int i = 0; i < lines.Count; i++)
        {
            line = RefineLine((int[])lines[i]);
            if (ContainsLine(refined, line))
            {
                continue;
            }
            refined.Add(line);
        }
        lines = refined;
        // This checks only the last refined line. The unrefined original is put first when that
        // last line is missing from the list.
        if (!ContainsLine(lines, line))
        {
            lines.Insert(0, original);
        }
        return lines;
    }
    /// <summary>
    /// Recursively branches on every column with density strictly between low and high. Each such
    /// column spawns one alternative set to 0, while the current line continues with 255. The count
    /// of results doubles per ambiguous column, so n ambiguous columns give 2^n lines.
    /// </summary>
    protected System.Collections.ArrayList EnumerateCombinations(double[] densities, int[] line, int start)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        double low = 0.35;
        double high = 0.65;
        for (int i = start; i < line.Length; i++)
        {
            if (densities[i] <= low)
            {
                line[i] = 255;
            }
            else if (high <= densities[i])
            {
                line[i] = 0;
            }
            else
            {
                line[i] = 255;
                int[] alternative = (int[])line.Clone();
                alternative[i] = 0;
                System.Collections.ArrayList combinations = this.EnumerateCombinations(densities, alternative, i + 1);
                result.AddRange(combinations);
            }
        }
        // The current line is added last, after all the alternatives that branched from it.
        result.Add(line);
        return result;
    }
    public System.Collections.ArrayList SolveAll(AnnotatedGrid grid)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        double[] densities = ComputeDensities(grid);
        int[] line = new int[densities.Length];
        result = this.EnumerateCombinations(densities, line, 0);
        return result;
    }
    protected class Run
    {
        public int Length;
        public byte Value = 255;
        public Run(byte value, int length)
        {
            this.Value = value;
            this.Length = length;
        }
    }
}
