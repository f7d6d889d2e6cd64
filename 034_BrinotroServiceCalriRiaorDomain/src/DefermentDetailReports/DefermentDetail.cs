/*
 * Defines the string-only row shapes for deferment detail sheets: a base type mapping spreadsheet
 * columns 0 to 14, plus gas and oil types that add the columns after it. Every Column attribute
 * has an empty name, so ExcelReportHelper.ReadColumn treats the header check as passed and copies
 * the cell at ValueLocation from the same row (offset 0, RowLocation -1 meaning any row). Filling
 * an instance means passing it to CalculateProperties, which walks the public properties,
 * inherited ones included, so the base columns are read for both variants. Column index 15 is
 * mapped by neither variant.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    using Brinotro.Service.CalriRiaor.Domain.Excels;
    
    public class DefermentDetail
    {
        public DefermentDetail()
        {
        }

        /// <summary>
        /// ColumnLocation and ValueLocation are equal, so the cell at column 0 of the current row
        /// is only read and never compared, then stored as text.
        /// </summary>
        [Column("", 0, 0, 0, StringComparingMode.Contains, -1)]
        public string? No { get; set; }

        [Column("", 1, 1, 0, StringComparingMode.Contains, -1)]
        public string? Reporting { get; set; }

        [Column("", 2, 2, 0, StringComparingMode.Contains, -1)]
        public string? Field { get; set; }

        [Column("", 3, 3, 0, StringComparingMode.Contains, -1)]
        public string? FacilityPlatform { get; set; }

        [Column("", 4, 4, 0, StringComparingMode.Contains, -1)]
        public string? DowntimeCategory { get; set; }

        [Column("", 5, 5, 0, StringComparingMode.Contains, -1)]
        public string? StartDate { get; set; }

        [Column("", 6, 6, 0, StringComparingMode.Contains, -1)]
        public string? EndDate { get; set; }

        [Column("", 7, 7, 0, StringComparingMode.Contains, -1)]
        public string? PrimaryCause { get; set; }

        [Column("", 8, 8, 0, StringComparingMode.Contains, -1)]
        public string? SecondaryCause { get; set; }

        [Column("", 9, 9, 0, StringComparingMode.Contains, -1)]
        public string? CumulativeVolume_kb { get; set; }

        [Column("", 10, 10, 0, StringComparingMode.Contains, -1)]
        public string? AnnualizedLost_MMscfd { get; set; }

        [Column("", 11, 11, 0, StringComparingMode.Contains, -1)]
        public string? DowntimeType { get; set; }

        [Column("", 12, 12, 0, StringComparingMode.Contains, -1)]
        public string? ProblemStatement_Remark { get; set; }

        [Column("", 13, 13, 0, StringComparingMode.Contains, -1)]
        public string? WayForwardDescription { get; set; }

        [Column("", 14, 14, 0, StringComparingMode.Contains, -1)]
        public string? Status { get; set; }
    }

    /// <summary>
    /// Gas rows carry three capacity and loss groups (HL, LY, BU) at columns 16 to 22, followed by
    /// month, year and day counts at 23 to 26.
    /// </summary>
    public class DefermentDetailGas : DefermentDetail, IDefermentValue
    {
        [Column("", 16, 16, 0, StringComparingMode.Contains, -1)]
        public string? HLCapacity { get; set; }
        [Column("", 17, 17, 0, StringComparingMode.Contains, -1)]
        public string? LYCapacity { get; set; }
        [Column("", 18, 18, 0, StringComparingMode.Contains, -1)]
        public string? BUCapacity { get; set; }
        [Column("", 19, 19, 0, StringComparingMode.Contains, -1)]
        public string? MonthlyLoss_MMscfd { get; set; }
        [Column("", 20, 20, 0, StringComparingMode.Contains, -1)]
        public string? HL_Loss_MMscfd { get; set; }
        [Column("", 21, 21, 0, StringComparingMode.Contains, -1)]
        public string? LY_Loss_MMscfd { get; set; }
        [Column("", 22, 22, 0, StringComparingMode.Contains, -1)]
        public string? BU_Loss_MMscfd { get; set; }
        [Column("", 23, 23, 0, StringComparingMode.Contains, -1)]
        public string? Month { get; set; }
        [Column("", 24, 24, 0, StringComparingMode.Contains, -1)]
        public string? Year { get; set; }
        [Column("", 25, 25, 0, StringComparingMode.Contains, -1)]
        public string? DurationDay { get; set; }
        [Column("", 26, 26, 0, StringComparingMode.Contains, -1)]
        public string? TotalDay { get; set; }
    }
    /// <summary>
    /// Oil rows have no BU columns, so everything after LY_Loss_MMscfd sits two indexes lower than
    /// in the gas layout; for example Month is 21 here and 23 for gas.
    /// </summary>
    public class DefermentDetailOil : DefermentDetail, IDefermentValue
    {
        [Column("", 16, 16, 0, StringComparingMode.Contains, -1)]
        public string? HLCapacity { get; set; }
        [Column("", 17, 17, 0, StringComparingMode.Contains, -1)]
        public string? LYCapacity { get; set; }
        /// <summary>
        /// Has no Column attribute, so ReadColumn skips it and it stays null unless assigned
        /// elsewhere.
        /// </summary>
        public string? BUCapacity { get; set; }
        [Column("", 18, 18, 0, StringComparingMode.Contains, -1)]
        public string? MonthlyLoss_MMscfd { get; set; }
        [Column("", 19, 19, 0, StringComparingMode.Contains, -1)]
        public string? HL_Loss_MMscfd { get; set; }
        [Column("", 20, 20, 0, StringComparingMode.Contains, -1)]
        public string? LY_Loss_MMscfd { get; set; }
        /// <summary>
        /// Also carries no attribute, so it is not filled from the sheet and keeps its default of
        /// null.
        /// </summary>
        public string? BU_Loss_MMscfd { get; set; }
        [Column("", 21, 21, 0, StringComparingMode.Contains, -1)]
        public string? Month { get; set; }
        [Column("", 22, 22, 0, StringComparingMode.Contains, -1)]
        public string? Year { get; set; }
        [Column("", 23, 23, 0, StringComparingMode.Contains, -1)]
        public string? DurationDay { get; set; }
        [Column("", 24, 24, 0, StringComparingMode.Contains, -1)]
        public string? TotalDay { get; set; }
    }
}
