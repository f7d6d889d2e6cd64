/*
 * Builds one-sheet Excel workbooks that hold a table of six months by up to three named data
 * columns, adds a chart of that table and saves each workbook to an .xlsx file. Each of the three
 * private methods stands alone: it makes its own workbook, writes the same month labels in column
 * A, sets up a different kind of chart and saves under its own file name, so they share no state.
 * The form's Load event, wired in InitializeComponent, is the only caller shown, and it runs
 * nemodar3 alone, so opening the form writes the error-bar workbook.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // This call must come first: it sets the form's size and subscribes Form1_Load to
            // Load, and without it no workbook would be written when the form opens.
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Load is raised on the UI thread before the form is first shown, so the window
            // appears only after nemodar3 has built and saved its workbook.
            nemodar3();
        }

        /// <summary>
        /// Writes a month table with three numeric columns and saves a clustered column chart of it
        /// to Sample2.xlsx, with a linear trendline on the first series and a data table under the
        /// plot.
        /// </summary>
        private void nemodar1()
        {
            MellaRio.Workbook workbook = new MellaRio.Workbook();
            // Worksheets[0] below relies on this call having created the sheet.
            workbook.CreateEmptySheets(1);

            //get initial sheet
            MellaRio.Worksheet sheet = workbook.Worksheets[0];
            sheet.Name = "sample 1";

            //add data
            sheet.Range["A1"].Value = "Month";
            // Rows 2 to 7 hold the six months and row 1 is a header row, which is why the category
            // labels later use A2:A7 while the data ranges start at row 1.
            sheet.Range["A2"].Value = "Jan.";
            sheet.Range["A3"].Value = "Feb.";
            sheet.Range["A4"].Value = "Mar.";
            sheet.Range["A5"].Value = "Apr.";
            sheet.Range["A6"].Value = "May.";
            sheet.Range["A7"].Value = "Jun.";

            sheet.Range["B1"].Value = "Porter";
            sheet.Range["B2"].NumberValue = 15;
            sheet.Range["B3"].NumberValue = 18;
            sheet.Range["B4"].NumberValue = 24;
            sheet.Range["B5"].NumberValue = 32;
            sheet.Range["B6"].NumberValue = 37;
            sheet.Range["B7"].NumberValue = 40;

            sheet.Range["C1"].Value = "Harry";
            sheet.Range["C2"].NumberValue = 38;
            sheet.Range["C3"].NumberValue = 32;
            sheet.Range["C4"].NumberValue = 17;
            sheet.Range["C5"].NumberValue = 35;
            sheet.Range["C6"].NumberValue = 45;
            sheet.Range["C7"].NumberValue = 43;

            sheet.Range["D1"].Value = "Chocolate";
            sheet.Range["D2"].NumberValue = 30;
            sheet.Range["D3"].NumberValue = 28;
            sheet.Range["D4"].NumberValue = 35;
            sheet.Range["D5"].NumberValue = 23;
            sheet.Range["D6"].NumberValue = 33;
            sheet.Range["D7"].NumberValue = 38;

            //add chart
            MellaRio.Chart chart = sheet.Charts.Add(MellaRio.ExcelChartType.ColumnClustered);
            // B1:D7 covers three columns by seven rows: each column's header cell and its six
            // values.
            chart.DataRange = sheet.Range["B1:D7"];
            chart.SeriesDataFromRange = false;

            //set position
            chart.TopRow = 4;
            // The chart is placed by sheet bounds, from row 4 to row 27 and from column 2 to
            // column 11, the same in all three methods.
            chart.BottomRow = 27;
            chart.LeftColumn = 2;
            chart.RightColumn = 11;

            //set title
            chart.ChartTitle = "Chart with trendline and datatable";
            chart.ChartTitleArea.IsBold = true;
            chart.ChartTitleArea.Size = 12;

            MellaRio.Charts.ChartSerie cs = chart.Series[0];
            // Category labels are attached to series 0 only, and A2:A7 has six cells to match the
            // six values in each series.
            cs.CategoryLabels = sheet.Range["A2:A7"];

            //add trendline
            chart.Series[0].TrendLines.Add(MellaRio.TrendLineType.Linear);

            //Add data table
            chart.HasDataTable = true;

            //save document
            workbook.SaveToFile("Sample2.xlsx", MellaRio.ExcelVersion.Version2013);
        }

        /// <summary>
        /// Builds the same month table with just one numeric column, charts it as a line with
        /// markers and styled data labels, and saves it to Sample1.xlsx.
        /// </summary>
        private void nemodar2()
        {
            MellaRio.Workbook workbook = new MellaRio.Workbook();
            workbook.CreateEmptySheets(1);

            //get initial sheet
            MellaRio.Worksheet sheet = workbook.Worksheets[0];
            sheet.Name = "sample 1";

            //add data
            sheet.Range["A1"].Value = "Month";
            sheet.Range["A2"].Value = "Jan.";
            sheet.Range["A3"].Value = "Feb.";
            sheet.Range["A4"].Value = "Mar.";
            sheet.Range["A5"].Value = "Apr.";
            sheet.Range["A6"].Value = "May.";
            sheet.Range["A7"].Value = "Jun.";

            sheet.Range["B1"].Value = "Porter";
            sheet.Range["B2"].NumberValue = 8;
            sheet.Range["B3"].NumberValue = 15;
            sheet.Range["B4"].NumberValue = 3;
            sheet.Range["B5"].NumberValue = 9;
            sheet.Range["B6"].NumberValue = 13;
            sheet.Range["B7"].NumberValue = 17;

            //add chart
            MellaRio.Chart chart = sheet.Charts.Add(MellaRio.ExcelChartType.LineMarkers);
            // This range has a single column, so the chart has one series, which is why Series[0]
            // is the only series configured below.
            chart.DataRange = sheet.Range["B1:B7"];
            chart.SeriesDataFromRange = false;

            //set position
            chart.TopRow = 4;
            chart.BottomRow = 27;
            chart.LeftColumn = 2;
            chart.RightColumn = 11;

            //set title
            chart.ChartTitle = "Chart with data labels";
            chart.ChartTitleArea.IsBold = true;
            chart.ChartTitleArea.Size = 12;

            MellaRio.Charts.ChartSerie cs = chart.Series[0];
            cs.CategoryLabels = sheet.Range["A2:A7"];

            //set dataLabels
            cs.DataPoints.DefaultDataPoint.DataLabels.HasValue = true;
            cs.DataPoints.DefaultDataPoint.DataLabels.HasLegendKey = false;
            cs.DataPoints.DefaultDataPoint.DataLabels.HasPercentage = false;
            cs.DataPoints.DefaultDataPoint.DataLabels.HasSeriesName = true;
            cs.DataPoints.DefaultDataPoint.DataLabels.HasCategoryName = true;
            cs.DataPoints.DefaultDataPoint.DataLabels.Delimiter = ". ";
            cs.DataPoints.DefaultDataPoint.DataLabels.Size = 9;
            cs.DataPoints.DefaultDataPoint.DataLabels.Color = System.Drawing.Color.Red;
            cs.DataPoints.DefaultDataPoint.DataLabels.FontName = "Calibri";
            cs.DataPoints.DefaultDataPoint.DataLabels.Position = MellaRio.DataLabelPositionType.Inside;
            cs.DataPoints.DefaultDataPoint.DataLabels.FrameFormat.Fill.Texture = MellaRio.GradientTextureType.WaterDroplets;

            //save document
            workbook.SaveToFile("Sample1.xlsx", MellaRio.ExcelVersion.Version2013);
        }

        /// <summary>
        /// Builds the three-column month table but charts only columns C and D, as lines with error
        /// bars, and saves it to Sample3.xlsx.
        /// </summary>
        private void nemodar3()
        {
            MellaRio.Workbook workbook = new MellaRio.Workbook();
            workbook.CreateEmptySheets(1);

            //get initial sheet
            MellaRio.Worksheet sheet = workbook.Worksheets[0];
            sheet.Name = "sample 1";

            //add data
            sheet.Range["A1"].Value = "Month";
            sheet.Range["A2"].Value = "Jan.";
            sheet.Range["A3"].Value = "Feb.";
            sheet.Range["A4"].Value = "Mar.";
            sheet.Range["A5"].Value = "Apr.";
            sheet.Range["A6"].Value = "May.";
            sheet.Range["A7"].Value = "Jun.";

            sheet.Range["B1"].Value = "Porter";
            sheet.Range["B2"].NumberValue = 15;
            sheet.Range["B3"].NumberValue = 18;
            sheet.Range["B4"].NumberValue = 24;
            sheet.Range["B5"].NumberValue = 32;
            sheet.Range["B6"].NumberValue = 37;
            sheet.Range["B7"].NumberValue = 40;

            sheet.Range["C1"].Value = "Harry";
            sheet.Range["C2"].NumberValue = 38;
            sheet.Range["C3"].NumberValue = 32;
            sheet.Range["C4"].NumberValue = 17;
            sheet.Range["C5"].NumberValue = 35;
            sheet.Range["C6"].NumberValue = 45;
            sheet.Range["C7"].NumberValue = 43;

            sheet.Range["D1"].Value = "Chocolate";
            sheet.Range["D2"].NumberValue = 30;
            sheet.Range["D3"].NumberValue = 28;
            sheet.Range["D4"].NumberValue = 35;
            sheet.Range["D5"].NumberValue = 23;
            sheet.Range["D6"].NumberValue = 33;
            sheet.Range["D7"].NumberValue = 38;

            //add chart
            MellaRio.Chart chart = sheet.Charts.Add(MellaRio.ExcelChartType.Line);
            // Column B is left out of this range, so Series[0] and Series[1] below refer to the
            // two columns of C1:D7.
            chart.DataRange = sheet.Range["C1:D7"];
            chart.SeriesDataFromRange = false;

            //set position
            chart.TopRow = 4;
            chart.BottomRow = 27;
            chart.LeftColumn = 2;
            chart.RightColumn = 11;

            //set title
            chart.ChartTitle = "Chart with error bars";
            chart.ChartTitleArea.IsBold = true;
            chart.ChartTitleArea.Size = 12;
            // Category labels are set on the first series only, with six month cells for six
            // values.
            chart.Series[0].CategoryLabels = sheet.Range["A2:A7"];

            //set error bar
            chart.Series[0].ErrorBar(true, MellaRio.ErrorBarIncludeType.Plus, MellaRio.ErrorBarType.Percentage, 2);
            chart.Series[1].ErrorBar(true, MellaRio.ErrorBarIncludeType.Both, MellaRio.ErrorBarType.Fixed, 5);

            //save document
            workbook.SaveToFile("Sample3.xlsx", MellaRio.ExcelVersion.Version2013);
        }
    }
}
