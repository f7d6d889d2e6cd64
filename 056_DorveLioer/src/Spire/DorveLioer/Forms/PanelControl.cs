/*
 * A fixed-size search panel holding a text box, search and cancel buttons, a hidden match-count
 * label and a case-sensitivity check box in a nested group. It drives a DocDocumentViewer: search
 * passes the text and case flag to the viewer's Search, cancel replaces the viewer's result list,
 * and a FoundCharEvent handler moves the viewer to the first match once results appear. The viewer
 * comes from the constructor or DPViewer and must be set before either button is clicked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    class PanelControl : Panel
    {
        private Label label1;
        private TextBox textBox1;
        private Button searchBut;
        private Button cancelBut;
        private Label matchCount;
        GroupBox groupBox1;               //包含了搜索对话框中的所有项
        CheckBox checkCase;
        GroupBox groupBoxDirection;
        

        private DocDocumentViewer dpViewer;

        public PanelControl()
        {
            ini_Components();
            textBox1.Focus();
            matchCount.Visible = false; 
        }

        public PanelControl(DocDocumentViewer dpview)
        {
            ini_Components();
            dpViewer = dpview;
            textBox1.Focus();
            // The subscription keeps this panel reachable through the viewer's event for as long
            // as the viewer lives.
            dpViewer.FoundCharEvent += new FoundCharEventHandler(dpviewer_OnFoundCharEvent);
            
            matchCount.Visible = false;
        }

        private void dlg_SearchString_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DPViewer != null)
            {
                DPViewer.ClearSearch();
            }
        }

        //搜索事件
        private void dpviewer_OnFoundCharEvent(object sender, EventArgs e)
        {
            // Acts only while no match is current (-1) and at least one exists. It then shows
            // match 0 and marks it current, so later events leave the current position alone.
            if (DPViewer.CurrSearchPosition == -1 && DPViewer.SearchStringList.StringPosition.Count > 0)
            {
                DPViewer.DpViewerSetCurrentPage(DPViewer.SearchStringList.StringPosition[0].PageNum, DPViewer.SearchStringList.StringPosition[0].Bounds);
                DPViewer.CurrSearchPosition = 0;
            }
        }

        /// <summary>
        /// Locations are relative to the parent each control is added to. The buttons and
        /// matchCount sit inside groupBox1, and the check box sits inside groupBoxDirection, which
        /// is itself inside groupBox1.
        /// </summary>
        private void ini_Components()
        {
            groupBox1 = new GroupBox();
            label1 = new Label();
            label1.Location = new System.Drawing.Point(4, 20);
            label1.Height = 23;
            label1.Width = 70;
            label1.Text = "搜索已在目录中找到";
            groupBox1.Controls.Add(label1);

            matchCount = new Label();
            matchCount.Location = new System.Drawing.Point(77, 37);
            matchCount.Height = 23;
            matchCount.AutoSize = true;
            matchCount.Text = "0";
            groupBox1.Controls.Add(matchCount);
            
            

            textBox1 = new TextBox();
            textBox1.Location = new System.Drawing.Point(76, 12);
            textBox1.Height = 23;
            textBox1.Width = 390;
            groupBox1.Controls.Add(textBox1);

            searchBut = new Button();
            searchBut.Location = new System.Drawing.Point(290,59 );
            searchBut.Height = 23;
            searchBut.Width = 80;
            searchBut.Text = "搜索";
            searchBut.Click += new EventHandler(searchBut_Click);
            groupBox1.Controls.Add(searchBut);

            cancelBut = new Button();
            cancelBut.Location = new System.Drawing.Point(375, 59);
            cancelBut.Height = 23;
            cancelBut.Width = 80;
            cancelBut.Text = "取消";
            cancelBut.Click += new EventHandler(cancelBut_Click);
            groupBox1.Controls.Add(cancelBut);

            
            groupBoxDirection = new GroupBox();
            groupBoxDirection.Location = new System.Drawing.Point(10,90);
            groupBoxDirection.Height = 65;
            groupBoxDirection.Width = 463;
            groupBoxDirection.Text = "搜索方向";
            groupBox1.Controls.Add(groupBoxDirection);


            checkCase = new CheckBox();
            checkCase.Location = new System.Drawing.Point(12, 15);
            checkCase.Height = 16;
            checkCase.Width = 100;
            checkCase.AutoSize = true;
            checkCase.Text = "区分大小写";
            checkCase.Click += new EventHandler(checkCase_Click);
            groupBoxDirection.Controls.Add(checkCase);

            // At (5, 5) with size 480 × 170, groupBox1 leaves a 5-pixel margin on every side of
            // the 490 × 180 panel.
            groupBox1.Location = new System.Drawing.Point(5, 5);
            groupBox1.Width = 480;
            groupBox1.Height = 170;
            this.Width = 490;
            this.Height = 180;
            this.Controls.Add(groupBox1);
        }

        private void checkCase_Click(object sender, EventArgs e)
        {
            Excute();
        }

        private void Excute()
        {
            // The Replace strips any existing asterisk first, so marks never stack. Checked, "3"
            // becomes "3*" and is shown; unchecked, "3*" becomes "3" and the label is hidden
            // again.
            if (checkCase.Checked == true)
            {
                string strTmp = matchCount.Text;
                strTmp = strTmp.Replace("*", "");
                strTmp = strTmp + "*";

                matchCount.Text = strTmp;
                matchCount.Visible = true; 
            }
            else
            {
                string strTmp = matchCount.Text;
                strTmp = strTmp.Replace("*", "");
                matchCount.Text = strTmp;

                matchCount.Visible = false;
            }
        }

        private void cancelBut_Click(object sender, EventArgs e)
        {
            // Assigning a newly constructed SearchStringStruct drops the viewer's stored
            // positions; CurrSearchPosition is not reset here.
            DPViewer.SearchStringList = new SearchStringStruct();
        }

        private void searchBut_Click(object sender, EventArgs e)
        {
            
            DPViewer.Search(textBox1.Text, this.checkCase.Checked);
        }

        public string InputText
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }

        public bool CheckCaseChecked
        {
            get { return checkCase.Checked; }
            set { checkCase.Checked = value;
                // Assigning Checked in code does not raise Click, so Excute is called directly to
                // keep the count label in step.
                Excute();
            }
        }

        public DocDocumentViewer DPViewer
        {
            get
            {
                return dpViewer;
            }
            set
            {
                dpViewer = value;
                // Each assignment adds another handler, so assigning the same viewer twice runs
                // the handler twice per event. A null value throws when subscribing.
                dpViewer.FoundCharEvent += new FoundCharEventHandler(dpviewer_OnFoundCharEvent);
            }
        }
    }
}
