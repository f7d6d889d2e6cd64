using System;

namespace MellaRio
{
    /// <summary>
    /// Specifies the formats of a pivot table field.
    /// </summary>
    public enum PivotFieldFormatType
    {
        /// <summary>
        /// Display the values as the difference from the value of the Base item in the Base field.
        /// </summary>
        Difference = 0,
        /// <summary>
        /// Display values as column/row/total*sum of total 
        /// </summary>
        Index = 1,
        /// <summary>
        /// Display the values as they are.
        /// </summary>
        Normal = 2,
        /// <summary>
        /// Display the values as a percentage of the value of the Base item in the Base field.
        /// </summary>
        Percent = 3,
        /// <summary>
        /// Display the values as the difference from the value of the Base item in the Base field,
        /// as a percentage of Base item value of Base field.
        /// </summary>
        PercentageOfDifference = 4,
        /// <summary>
        /// Display the values as a percentage of the column or series total.
        /// </summary>
        PercentageOfColumn = 5,
        /// <summary>
        /// Display the values as a percentage of the row or category total.
        /// </summary>
        PercentageOfRow = 6,
        /// <summary>
        /// Display the values as a percentage of the grand total of all the values or data points.
        /// </summary>
        PercentageOfTotal = 7,
        /// <summary>
        /// Display the values as a percentage of the parent column or series total.
        /// </summary>
        PercentageOfParent = 8,
        /// <summary>
        /// Display the values as a percentage of the parent column total for items in the Base field.
        /// </summary>
        PercentageOfParentColumn = 9,
        /// <summary>
        /// Display the values as a percentage of the parent row total for items in the Base field.
        /// </summary>
        PercentageOfParentRow = 10,
        /// <summary>
        /// Display the values of this field in order starting with the largest value and descending.
        /// The smallest value receives a rank of 1.
        /// </summary>
        RankDecending = 11,
        /// <summary>
        /// Display the values as a percentage of the running total in the Base field.
        /// </summary>
        PercentageOfRunningTotal = 12,
        /// <summary>
        /// Display the values as a running total in the Base field.
        /// </summary>
        RunTotal = 13,
        /// <summary>
        /// Display the values of this field in order starting with the smallest value and ascending.
        /// The smallest value receives a rank of 1.
        /// </summary>
        RankAscending = 14
    }
}
