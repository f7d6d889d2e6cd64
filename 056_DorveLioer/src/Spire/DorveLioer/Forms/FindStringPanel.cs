/*
 * A find panel that searches a DocDocumentViewer and steps through the matches one by one. The
 * results live in the static DocDocumentViewer.m_searchStringStruct, which every panel and viewer
 * shares, while this panel keeps only its index into them (m_currentposition) and its stepping
 * direction (m_showDirection). Find Next runs a new search when the text or case flag has changed
 * and otherwise moves to the next match. Each match is shown by passing its page number and bounds
 * to SetFindCharPosition.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WelriTec.Documents.Rendering;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    internal class FindStringPanel : Panel
    {
        #region constructor

        /// <summary>
        /// This constructor subscribes to no viewer, so ActiveView must be set before Find Next is
        /// used.
        /// </summary>
        public FindStringPanel()
            : base()
        {
            InitializeComponent();
            tbFindWhat.Focus();
            lblOptions.Visible = false;
        }

        public FindStringPanel(DocDocumentViewer view)
            : base()
        {
            InitializeComponent();
            m_activeView = view;
            tbFindWhat.Focus();
            // The handler shows the first match as soon as the viewer reports that it found text.
            m_activeView.FoundCharEvent += new FoundCharEventHandler(DocDocumentViewer_FoundChar);
            lblOptions.Visible = false;
        }

        private void FindStringWindow_Closing(object sender, CancelEventArgs e)
        {
            if (m_activeView != null)
            {
                m_activeView.RemoveFindCharPositionControl();
            }
        }

        #endregion


        /// <summary>
        /// This acts only while no match has been shown yet (index -1) and at least one result
        /// exists; it then moves to match 0, so later calls do not move the view again.
        /// </summary>
        private void DocDocumentViewer_FoundChar(object serder, EventArgs e)
        {
            if (m_currentposition == -1 && DocDocumentViewer.m_searchStringStruct.StringPosition.Count > 0)
            {
                m_activeView.SetFindCharPosition(
                    DocDocumentViewer.m_searchStringStruct.StringPosition[0].PageNum,
                    DocDocumentViewer.m_searchStringStruct.StringPosition[0].Bounds);
                m_currentposition = 0;
            }
        }

        /// <summary>
        /// Builds the controls in code. The Options label sits under the text box and starts
        /// hidden; SetOptionsString shows it and fills it in.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox = new GroupBox();
            lblFindwhat = new Label();
            lblFindwhat.Location = new Point(4, 20);
            lblFindwhat.Height = 23;
            lblFindwhat.Width = 70;
            lblFindwhat.Text = "Find what:";
            groupBox.Controls.Add(lblFindwhat);


            lblOptions = new Label();
            lblOptions.Location = new Point(77, 37);
            lblOptions.Height = 23;
            lblOptions.AutoSize = true;
            lblOptions.Text = "Options:";
            groupBox.Controls.Add(lblOptions);


            tbFindWhat = new TextBox();
            tbFindWhat.Location = new Point(76, 12);
            tbFindWhat.Height = 23;
            tbFindWhat.Width = 390;
            groupBox.Controls.Add(tbFindWhat);
            btnFindNext = new Button();
            btnFindNext.Location = new Point(290, 59);
            btnFindNext.Height = 23;
            btnFindNext.Width = 80;
            btnFindNext.Text = "Find Next";
            btnFindNext.Click += new System.EventHandler(btnFindNext_Click);
            groupBox.Controls.Add(btnFindNext);

            btnCancel = new Button();
            btnCancel.Location = new Point(375, 59);
            btnCancel.Height = 23;
            btnCancel.Width = 80;
            btnCancel.Text = "Cancel";
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            groupBox.Controls.Add(btnCancel);


            gpbOptions = new GroupBox();
            gpbOptions.Location = new Point(10, 90);
            gpbOptions.Height = 65;
            gpbOptions.Width = 463;
            gpbOptions.Text = "Find Options";
            groupBox.Controls.Add(gpbOptions);
            ckbCaseSensitive = new CheckBox();
            ckbCaseSensitive.Location = new Point(12, 15);
            ckbCaseSensitive.Height = 16;
            ckbCaseSensitive.Width = 100;
            ckbCaseSensitive.AutoSize = true;
            ckbCaseSensitive.Text = "Case-sensitive";
            ckbCaseSensitive.Click += new System.EventHandler(ckbCaseSensitive_Click);
            gpbOptions.Controls.Add(ckbCaseSensitive);
            groupBox.Location = new Point(5, 5);
            groupBox.Width = 480;
            groupBox.Height = 170;

            this.Width = 490;
            this.Height = 180;
            Controls.Add(this.groupBox);
        }

        private void ckbCaseSensitive_Click(object sender, System.EventArgs e)
        {
            SetOptionsString();
        }

        /// <summary>
        /// Keeps at most one "Case-Sensitive;" token in the Options label. It always removes the
        /// token first and adds it back only when the box is checked, so repeated clicks never
        /// duplicate it. The label is hidden whenever the box is unchecked.
        /// </summary>
        private void SetOptionsString()
        {
            string cs = "Case-Sensitive;";
            if (ckbCaseSensitive.Checked)
            {
                string text = lblOptions.Text;
                text = text.Replace(cs, "");
                text += cs;
                lblOptions.Text = text;
                lblOptions.Visible = true;
            }
            else
            {

                string text = lblOptions.Text;
                text = text.Replace(cs, "");
                lblOptions.Text = text;
                lblOptions.Visible = false;
            }
        }

        /// <summary>
        /// This swaps the shared search state for a new SearchStringStruct but leaves
        /// m_currentposition and m_showDirection as they are.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DocDocumentViewer.m_searchStringStruct = new SearchStringStruct();
        }

        private void btnFindNext_Click(object sender, System.EventArgs e)
        {
            FindString(tbFindWhat.Text, ckbCaseSensitive.Checked);
        }

        /// <summary>
        /// Walks back and forth over the matches. With 3 matches, repeated clicks show 0, 1, 2; the
        /// next click goes to 3, finds it out of range, turns backward and returns to 2 without
        /// moving the view. It then shows 1 and 0, and at -1 turns forward again. So each end costs
        /// one click that shows nothing new.
        /// </summary>
        private void FindString(string findStr, bool caseSensitive)
        {
            string findChar = DocDocumentViewer.m_searchStringStruct.FindChar;
            bool ignoreCase = DocDocumentViewer.m_searchStringStruct.IgnoreCase;
            int stringCount =
                DocDocumentViewer.m_searchStringStruct.StringPosition != null ?
                DocDocumentViewer.m_searchStringStruct.StringPosition.Count : 0;
            // A new search starts when the text differs from the stored FindChar or the stored
            // IgnoreCase differs from the checkbox state.
            if (findChar != findStr || ignoreCase != caseSensitive)
            {
                // The index is reset to -1 before FindChar, so the FoundChar handler can jump to
                // match 0 if it runs during the search.
                m_currentposition = -1;
                m_activeView.FindChar(findStr, caseSensitive);

                // The count is read again because FindChar replaces the shared results.
                stringCount =
                DocDocumentViewer.m_searchStringStruct.StringPosition != null ?
                DocDocumentViewer.m_searchStringStruct.StringPosition.Count : 0;
                // If the handler has already shown match 0, the index is no longer -1 and this
                // step is skipped, so the first match is not passed over.
                if (stringCount > 0 && m_currentposition == -1)
                {
                    if (!m_showDirection)
                    {
                        m_currentposition++;
                        if (m_currentposition < stringCount)
                            m_activeView.SetFindCharPosition(
                                    DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].PageNum,
                                    DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].Bounds);
                        else
                        {
                            m_showDirection = true;
                            m_currentposition--;
                        }
                    }
                    else
                    {
                        m_currentposition--;
                        if (m_currentposition >= 0)
                            m_activeView.SetFindCharPosition(
                                   DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].PageNum,
                                   DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].Bounds);
                        else
                        {
                            m_showDirection = false;
                            m_currentposition++;
                        }

                    }
                }
            }

            else
            {
                stringCount =
               DocDocumentViewer.m_searchStringStruct.StringPosition != null ?
               DocDocumentViewer.m_searchStringStruct.StringPosition.Count : 0;
                if (stringCount < 0)
                {
                    m_activeView.FindChar(findStr, caseSensitive);
                }
                else
                {
                    // Same stepping as the new-search branch, applied to the existing results.
                    if (!m_showDirection)
                    {
                        m_currentposition++;
                        if (m_currentposition < stringCount)
                            m_activeView.SetFindCharPosition(
                                    DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].PageNum,
                                    DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].Bounds);
                        else
                        {
                            m_showDirection = true;
                            m_currentposition--;
                        }

                    }
                    else
                    {
                        m_currentposition--;
                        if (m_currentposition >= 0)
                            m_activeView.SetFindCharPosition(
                                   DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].PageNum,
                                   DocDocumentViewer.m_searchStringStruct.StringPosition[m_currentposition].Bounds);
                        else
                        {
                            m_showDirection = false;
                            m_currentposition++;
                        }
                    }


                }
            }
        }

        #region 属性

        /// <summary>
        /// Gets or sets the search text
        /// </summary>
        /// <value>The search text</value>
        public string SearchChar
        {
            get { return tbFindWhat.Text; }
            set { tbFindWhat.Text = value; }
        }

        /// <summary>
        /// Gets or sets wheter search is case sensitive
        /// </summary>
        /// <value>Wheter search is case sensitive</value>

        public bool CaseSensitive
        {
            get { return ckbCaseSensitive.Checked; }
            set
            {
                ckbCaseSensitive.Checked = value;
                // Setting the property in code also updates the Options label, since changing
                // Checked alone does not raise the Click handler.
                SetOptionsString();
            }
        }

        /// <summary>
        /// Gets or sets the acitveView for searching
        /// </summary>
        /// <value>The active document viewer.</value>
        public DocDocumentViewer ActiveView
        {
            get { return m_activeView; }
            set
            {
                m_activeView = value;
                // Each assignment adds another FoundChar subscription on the new viewer.
                m_activeView.FoundCharEvent += new FoundCharEventHandler(DocDocumentViewer_FoundChar);
            }
        }

        #endregion


        private Label lblFindwhat;
        private TextBox tbFindWhat;
        private Button btnFindNext;
        private Button btnCancel;
        private Label lblOptions;
        private GroupBox gpbOptions;
        private CheckBox ckbCaseSensitive;
        private GroupBox groupBox;

        private DocDocumentViewer m_activeView;
        /// <summary>
        /// -1 means no match has been shown yet for the current search.
        /// </summary>
        private int m_currentposition = -1;
        /// <summary>
        /// false steps forward through the matches and true steps backward; it flips each time the
        /// index runs past either end.
        /// </summary>
        private bool m_showDirection = false;


    }
}
