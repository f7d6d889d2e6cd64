using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal abstract partial class FormulaToken3 : ICloneable
{
    #region Const

    /// <summary>
    /// Range separator.
    /// </summary>
    protected const char SeparatorChar = ':';

    #endregion //Const

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public FormulaToken3()
    {
    }

    #endregion // Constructors

    /// <summary>
    /// Creates unit from formula.
    /// </summary>
    /// <param name="strFormula">Formula to create unit from.</param>
    /// <returns>Created unit, or null when the formula does not match completely.</returns>
    public virtual FormulaToken3 CreateToken(string strFormula)
    {
        if (strFormula == null)
        {
            return null;
        }

        if (strFormula.Length == 0)
        {
            return null;
        }

        Match match = Pattern.Match(strFormula);
        bool isFullMatch = match.Success && match.Length == strFormula.Length;

        if (!isFullMatch)
        {
            return null;
        }

        return CreateToken(match);
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public virtual object Clone()
    {
        return MemberwiseClone();
    }

    #region Properties

    /// <summary>
    /// Gets offset count.
    /// </summary>
    public virtual int OffsetCount
    {
        get
        {
            return int.MaxValue;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is a constant.
    /// </summary>
    public virtual bool IsConstant
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is a function.
    /// </summary>
    public virtual bool IsFunction
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is full column or full row adress.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is full column or full row adress; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsFullRowOrColumn
    {
        get
        {
            return false;
        }
    }

    #endregion Properties
    #region Methods

    #region Static Helper Methods

    /// <summary>
    /// Moves by one row every offset, starting at the specified index, whose row is not less than the specified row.
    /// </summary>
    /// <param name="offsets">Array of offsets to apply operation to.</param>
    /// <param name="index">Index of the first offset to process.</param>
    /// <param name="row">First row that is moved.</param>
    protected static void OffsetRows(IList<long> offsets, int index, int row)
    {
        if (offsets == null)
        {
            throw new ArgumentNullException("offsets");
        }

        int count = offsets.Count;

        if (index < 0 || index > count - 1)
        {
            throw new ArgumentOutOfRangeException("index", "Index is out of range.");
        }

        for (; index < count; index++)
        {
            long offset = offsets[index];
            int currentRow = MellaRio.Core.Spreadsheet.CellKeyHelper.iw(offset);

            if (currentRow < row)
            {
                continue;
            }

            currentRow++;
            int column = MellaRio.Core.Spreadsheet.CellKeyHelper.ix(offset);
            offsets[index] = MellaRio.Core.Spreadsheet.CellKeyHelper.ix(column, currentRow);
        }
    }

    /// <summary>
    /// Moves by one column every offset, starting at the specified index, whose column is not less than the specified column.
    /// </summary>
    /// <param name="offsets">Array of offsets to apply operation to.</param>
    /// <param name="index">Index of the first offset to process.</param>
    /// <param name="column">First column that is moved.</param>
    protected static void OffsetColumns(IList<long> offsets, int index, int column)
    {
        if (offsets == null)
        {
            throw new ArgumentNullException("offsets");
        }

        int count = offsets.Count;

        if (index < 0 || index > count - 1)
        {
            throw new ArgumentOutOfRangeException("index", "Index is out of range.");
        }

        for (; index < count; index++)
        {
            long offset = offsets[index];
            int currentColumn = MellaRio.Core.Spreadsheet.CellKeyHelper.ix(offset);

            if (currentColumn < column)
            {
                continue;
            }

            currentColumn++;
            int row = MellaRio.Core.Spreadsheet.CellKeyHelper.iw(offset);
            offsets[index] = MellaRio.Core.Spreadsheet.CellKeyHelper.ix(currentColumn, row);
        }
    }

    #endregion //Static Helper Methods

    #endregion //Methods
}
