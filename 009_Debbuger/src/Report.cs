/*
 * Shows the rows of WorkForm.TableTask in a grid sized from the form dimensions that main_Load
 * stores in main's static fields. On load the form and grid take those sizes, the grid is bound
 * through a new DataView over the table, and SizeColumnsToContent then replaces the grid's table
 * styles with one text column per data column, each as wide as its widest measured header or cell
 * text up to a cap.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace Debbuger
{
    /// <summary>
    /// Summary description for Report.
    /// </summary>
    public class Report : System.Windows.Forms.Form
    {
        private System.Windows.Forms.DataGrid dataGrid1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public Report()
        {
            InitializeComponent();
        }

        private void Report_Load(object sender, System.EventArgs e)
        {
            // These static sizes are assigned in main_Load; until then they hold 0.
            this.Height = main.HeightForm;
            this.Width =  main.WidthForm;
            // The grid stays 10 pixels smaller than the form in each direction.
            dataGrid1.Height=this.Height-10;
            dataGrid1.Width = this.Width - 10;
            DataView dv = new DataView(WorkForm.TableTask);
            dataGrid1.DataSource = dv;
            // -1 scans every row; 100 is the widest any column may get before the 10-pixel
            // padding.
            SizeColumnsToContent(WorkForm.TableTask, dataGrid1, -1, 100);
        }

        /// <summary>
        /// Measures text with the grid's own font, so widths follow that font; any exception is
        /// shown in a message box instead of being rethrown.
        /// </summary>
        public void SizeColumnsToContent(DataTable dataTable, DataGrid dataGrid, int nRowsToScan, int MaxWight)
        {
            Graphics g = dataGrid.CreateGraphics();

            DataGridTableStyle dgTableStyle = new DataGridTableStyle();
            try
            {
                // With 5 rows, -1 becomes 5 and 20 is clamped to 5, so the row loop never indexes
                // past the table.
                if (-1 == nRowsToScan)
                    nRowsToScan = dataTable.Rows.Count;
                else
                    nRowsToScan = Math.Min(nRowsToScan,
                                              dataTable.Rows.Count);
                // Existing styles are removed so only the style built here applies.
                dataGrid.TableStyles.Clear();

                // The grid applies a table style only when its MappingName matches the bound
                // table's name.
                dgTableStyle.MappingName = dataTable.TableName;

                for (int nCol = 0; nCol < dataTable.Columns.Count;
                        nCol++)
                {
                    DataColumn dc = dataTable.Columns[nCol];

                    DataGridTextBoxColumn dgtbc
                        = new DataGridTextBoxColumn();
                    dgtbc.HeaderText = dc.ColumnName;
                    dgtbc.MappingName = dc.ColumnName;

                    // Starting from the header width keeps a column no narrower than its caption
                    // unless the cap cuts it.
                    int maxWidth
                        = (int)g.MeasureString(dgtbc.HeaderText,
                                                 dataGrid.Font).Width;

                    // Now loop through the first nRowsToScan
                    // rows of data and see if any value is wider.
                    // If so, keep track of it.

                    for (int nRow = 0; nRow < nRowsToScan; nRow++)
                    {
                        DataRow dr = dataTable.Rows[nRow];
                        // A DBNull cell is not null, so it passes this check and measures as empty
                        // text.
                        if (dr[dc.ColumnName] != null)
                        {
                            int rowWidth
                                = (int)g.MeasureString(dr.ItemArray[nCol].ToString(),
                                                         dataGrid.Font).Width;
                            maxWidth = Math.Max(maxWidth, rowWidth);
                        }
                    }
                    // Example: header 40 and widest cell 130 give min(130, 100) = 100, so the
                    // column is 110 wide.
                    maxWidth = Math.Min(maxWidth, MaxWight);
                    dgtbc.Width = maxWidth + 10;
                    dgTableStyle.GridColumnStyles.Add(dgtbc);
                }
                dataGrid.TableStyles.Add(dgTableStyle);

            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            finally
            {
                // The Graphics object is released even when measuring fails.
                g.Dispose();
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Report));
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGrid1
            // 
            this.dataGrid1.BackgroundColor = System.Drawing.Color.FromArgb(128, 128, 128);
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(3, 4);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(234, 242);
            this.dataGrid1.TabIndex = 0;
            // 
            // Report
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.dataGrid1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Report";
            this.Text = "Отчет";
            this.Load += new System.EventHandler(this.Report_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
