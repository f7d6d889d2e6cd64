using System;

/// <summary>
/// Collects numbers into a row table and a column table.
/// </summary>
internal class PointCollector
{
    private bool complete;
    private double[][] rowData;
    private double[][] colData;
    private int remainingRows;
    private int remainingCols;
    private int columnIndex;

    /// <summary>
    /// Initializes a new instance of the PointCollector class.
    /// </summary>
    public PointCollector()
    {
        this.complete = false;
    }

    /// <summary>
    /// Indicates whether the collection has been finished.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            return this.complete;
        }
    }

    /// <summary>
    /// The column table.
    /// </summary>
    public double[][] ColData
    {
        get
        {
            return this.colData;
        }
    }

    /// <summary>
    /// The row table.
    /// </summary>
    public double[][] RowData
    {
        get
        {
            return this.rowData;
        }
    }

    /// <summary>
    /// Marks the collection as finished and clears both tables.
    /// </summary>
    public void Finish()
    {
        this.complete = true;
        this.rowData = null;
        this.colData = null;
    }

    /// <summary>
    /// Clears the finished state.
    /// </summary>
    public void Reset()
    {
        this.complete = false;
    }


    public void Append(double value)
    {
        if (this.rowData == null)
        {
            this.remainingRows = (int)(value);
            this.rowData = new double[this.remainingRows][];
            return;
        }

        if (this.remainingRows > 0)
        {
            this.rowData[this.rowData.Length - this.remainingRows][this.columnIndex] = Math.Abs(value);
            if (value < 0)
            {
                this.remainingRows--;
                this.columnIndex = 0;
            }
            return;
        }

        if (this.colData == null)
        {
            this.remainingCols = (int)(value);
            this.colData = new double[this.remainingCols][];

            return;
        }

        if (this.remainingCols > 0)
        {
            this.colData[this.colData.Length - this.remainingCols][this.columnIndex] = Math.Abs(value);
            if (value < 0)
            {
                this.remainingCols--;
                this.columnIndex = 0;
            }
        }
    }
}

/// <summary>
/// Checks and converts values against two lists of ranges.
/// </summary>
internal class NoiseGrid : IMeasureConverter
{
    private HandlerList[] leftCurves;
    private HandlerList[] rightCurves;

    #region Constructors

    public NoiseGrid(double[][] rangeLower, double[][] rangeUpper)
    {

        this.leftCurves = new HandlerList[rangeLower.Length];
        this.rightCurves = new HandlerList[rangeUpper.Length];

        for (int i = 0; i < rangeLower.Length; i++)
        {
            this.leftCurves[i] = new HandlerList();
            for (int j = 0; j < rangeLower[i].Length; j++)
            {
                this.leftCurves[i].AddHandler(new SliderRange(rangeLower[i][j], rangeLower[i][++j]));
            }
        }

        for (int i = 0; i < rangeUpper.Length; i++)
        {
            this.rightCurves[i] = new HandlerList();
            for (int j = 0; j < rangeUpper[i].Length; j++)
            {
                this.rightCurves[i].AddHandler(new CurveLine(rangeUpper[i][j], rangeUpper[i][++j]));
            }
        }
    }
    #endregion



    #region Methods

    public HandlerList[] LeftCurves
    {
        get
        {
            return this.leftCurves;
        }
    }

    public HandlerList[] RightCurves
    {
        get
        {
            return this.rightCurves;
        }
    }

    /// <summary>
    /// Returns true if the given number belongs to the ranges.
    /// </summary>
    /// <param name="value">Value to find.</param>
    /// <returns>true if the number belongs to the ranges, false otherwise.</returns>
    public bool IsValid(double value)
    {
        foreach (HandlerList ranges in this.leftCurves)
        {
            foreach (SliderRange range in ranges)
            {
                if (range.IsWithin(value))
                {
                    return true;
                }
            }
        }

        foreach (HandlerList ranges in this.rightCurves)
        {
            foreach (SliderRange range in ranges)
            {
                if (range.IsWithin(value))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Converts the value by the first range that holds it.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>The converted value, or the value itself if no range holds it.</returns>
    public double Scale(double value)
    {
        foreach (HandlerList ranges in this.leftCurves)
        {
            foreach (SliderRange range in ranges)
            {
                if (range.IsWithin(value))
                {
                    return range.Advance(value);
                }
            }
        }

        foreach (HandlerList ranges in this.rightCurves)
        {
            foreach (SliderRange range in ranges)
            {
                if (range.IsWithin(value))
                {
                    return range.Advance(value);
                }
            }
        }
        return value;
    }
    #endregion
}
