/*
 * Builds a work form at runtime from the rows of main.TableWithCodes and then runs it through
 * request and reply exchanges with a server. A user action (form load, Scan, a button click, Enter
 * in a text box, date picker or grid, or a double-click on a grid) gathers the state of the form's
 * controls into "Name;Value" strings with _GetControls. Those strings go through
 * HttpClient.PrepareRequest and SendGetData, and the JSON string array that comes back is routed
 * to Report or to UpdateCont and UCont, which apply one command or control update per entry. Each
 * grid is backed by a DataTable in unTable, stored in creation order and reached by name through
 * FindNumberTable. The static tables DontSend and SaveData are filled while controls are created.
 * They decide which controls are left out of requests and which ones are written to, read from or
 * deleted as local XML backup files.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Debbuger
{
    /// <summary>
    /// The static fields below are shared by every WorkForm instance. Each constructor call
    /// replaces DontSend and SaveData with new empty tables, so only the registrations of the most
    /// recently constructed form are kept.
    /// </summary>
    public class WorkForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox textBoxWithBarCode;
        private System.Windows.Forms.Button buttonEventScan;
        private GroupBox groupBox1;
        private System.Windows.Forms.Button openValuesOfControls;
        /// <summary>
        /// Report clears this list and refills it from the non-null entries of a reply. The first
        /// entry is then the header line that defines the columns of TableTask.
        /// </summary>
        internal static List<string> ListOfStr = new List<string>(); // Сюда будут добавляться строки, принятые с сервера для операции отчета

        /// <summary>
        /// Set to true in WorkForm_Load when the initial Load request fails, just before the form
        /// closes itself.
        /// </summary>
        internal Boolean ErrorLoad;
        /// <summary>
        /// Scan stores the text box value here before sending. UpdateCont sends it again when a
        /// "Scan" reply asks a Yes/No question, so the follow-up request carries the same code.
        /// </summary>
        internal static string ScannedCode; // переменная ШК сканера
        /// <summary>
        /// Report rebuilds this table on each call: its column names come from the first reply line
        /// and its rows from the lines after it.
        /// </summary>
        internal static System.Data.DataTable TableTask;
        /// <summary>
        /// One column, Element. SetPropToControl adds a control's name when its SkipOnInput is
        /// "True", and FindInDontSend looks names up here so _GetControls can leave those controls
        /// out.
        /// </summary>
        internal static System.Data.DataTable DontSend; //Создаем таблицу для контролов, которые не будут посылать значения при обмене с сервером
        /// <summary>
        /// Column Element names a control and column DataGrid flags it. SaveDocumentHeader reads
        /// the rows flagged false as header controls whose Text is saved. FindunTable returns the
        /// rows flagged true, whose first row names the grid table to save or load.
        /// </summary>
        internal static System.Data.DataTable SaveData; //Создаем таблицу для неблокирующей загрузки документов
        internal const Int32 CountOfElements = 1000;
        /// <summary>
        /// CreateControls builds a new style for each grid and attaches it after the grid is added,
        /// so after construction this field holds the last grid's style.
        /// </summary>
        internal System.Windows.Forms.DataGridTableStyle tableStyle;

        /// <summary>
        /// Starts at -1 and is incremented before each grid's table is stored, so the first grid
        /// uses slot 0 and the field ends up holding the index of the last grid. Local variables
        /// with the same name in other methods hide this field.
        /// </summary>
        internal int NumberTable = -1;
        /// <summary>
        /// Holds at most 20 grid tables, filled from slot 0 in creation order. A null slot marks
        /// the end for FindNumberTable, AllRowsButton, SaveDocumentTable and LoadDocumentTable.
        /// </summary>
        internal System.Data.DataTable[] unTable = new System.Data.DataTable[20];

        static internal String CurrentForm;

        /// <summary>
        /// The order here matters. InitializeComponent must run first, because a "form" row in
        /// CreateControls resizes groupBox1 and the scan buttons. DontSend and SaveData must exist
        /// before CreateControls, because SetPropToControl adds rows to DontSend.
        /// </summary>
        public WorkForm()
        {
            //
            // Необходимо для поддержки конструктора Windows Forms
            //
            InitializeComponent();

            // Assigning a new table drops any names registered by a previously constructed form
            // before this form's controls register their own.
            DontSend = new System.Data.DataTable();
            DontSend.TableName = "DontSend";
            DontSend.Columns.Add(new System.Data.DataColumn("Element", typeof(String)));

            // SaveData is also replaced empty here, so backup registrations from an earlier form
            // do not carry over.
            SaveData = new System.Data.DataTable();
            SaveData.TableName = "SaveData";
            SaveData.Columns.Add(new System.Data.DataColumn("Element", typeof(String)));
            SaveData.Columns.Add(new System.Data.DataColumn("DataGrid", typeof(Boolean)));

            CreateControls();

            // TableTask gets its columns only later, when Report receives a reply.
            TableTask = new System.Data.DataTable();
            TableTask.TableName = "TableTask";
        }

        ////////////////////Создание контролов на форме////////////////////////
        void CreateControls()
        {
            // Walks every row of main.TableWithCodes and, depending on TypeElement, creates,
            // styles, positions and adds one control per row. Grids also get a backing table and a
            // column style here.
            System.Windows.Forms.Control ctrl;
            String nameDG = "";
            String str_col = "";

            DataGridTextBoxColumn textcol;
            System.Data.DataColumn col;

            // TypeElement is compared in lower case, so "TextBox" and "textbox" select the same
            // case.
            foreach (System.Data.DataRow r in main.TableWithCodes.Rows)
            {
                String Type_Element_Lower = r["TypeElement"].ToString();

                switch (Type_Element_Lower.ToLower())
                {
                    // A "form" row sizes the window itself and creates no control, so continue
                    // skips the add step after the switch. The extra 40 pixels of height leave
                    // room for the scan strip at the top and match the 40 added to each control's
                    // Top in CreateControlsMain. For example, HeightElement 300 gives a form
                    // height of 340.
                    case "form":
                        this.Height = Convert.ToInt32(r["HeightElement"]) + 40;
                        this.Width = Convert.ToInt32(r["WightElement"]);
                        this.Text = Convert.ToString(r["TextElement"]);
                        groupBox1.Width = this.Width - 5;
                        // The Scan button takes the width left after the 128-pixel barcode box and
                        // a 57-pixel margin. For a 300-pixel form that is 300 - 128 - 57 = 115,
                        // and the list button is then placed 1 pixel to its right.
                        buttonEventScan.Width = this.Width - textBoxWithBarCode.Width - 57;
                        openValuesOfControls.Left = buttonEventScan.Left + buttonEventScan.Width + 1;
                        this.MaximumSize = new Size(main.WidthForm, main.HeightForm + 40);
                        continue;

                    // The button's name is the event sent to the server on click. The default
                    // colours are set before SetBackColor, so a non-empty BackColor in the row
                    // overrides the fixed yellow.
                    case "button":
                        ctrl = new Button();
                        ctrl.Click += new EventHandler(this.ctrl_Click);
                        ctrl.BackColor = Color.FromArgb(255, 220, 130);
                        (ctrl as Button).FlatStyle = FlatStyle.Flat;
                        (ctrl as Button).FlatAppearance.BorderColor = Color.Black;
                        SetTextColor(ctrl, r);
                        SetPropToControl(ctrl, r);
                        SetBackColor(ctrl, r);
                        break;

                    case "label":
                        ctrl = new Label();
                        SetTextColor(ctrl, r);
                        SetPropToControl(ctrl, r);
                        SetBackColor(ctrl, r);
                        break;

                    // The custom format dd.MM.yy matches the string that prepateDateStr sends and
                    // the six digits that ConvertDates parses back.
                    case "datetimepicker":
                        ctrl = new DateTimePicker();
                        ctrl.KeyDown += new KeyEventHandler(this.ctrl_KeyDownMain);
                        (ctrl as DateTimePicker).Format = DateTimePickerFormat.Custom;
                        (ctrl as DateTimePicker).CustomFormat = "dd.MM.yy";
                        SetTextColor(ctrl, r);
                        SetPropToControl(ctrl, r);
                        break;

                    // Enter in a text box sends a request under the text box's own name, through
                    // ctrl_KeyDownMain.
                    case "textbox":
                        ctrl = new System.Windows.Forms.TextBox();
                        ctrl.KeyDown += new KeyEventHandler(this.ctrl_KeyDownMain);
                        SetTextColor(ctrl, r);
                        SetPropToControl(ctrl, r);
                        SetBackColor(ctrl, r);
                        break;
                    
                    case "checkbox":
                        ctrl = new CheckBox();
                        SetTextColor(ctrl, r);
                        SetPropToControl(ctrl, r);
                        SetBackColor(ctrl, r);
                        break;

                    // No text colour is applied to combo boxes. Their KeyDown handler is the empty
                    // ctrl_KeyDown, so Enter in a combo box sends nothing.
                    case "combobox":
                        ctrl = new ComboBox();
                        // Использование KeyDown позволяет отлавливать клавишу enter даже если список выпадающий
                        ctrl.KeyDown += new KeyEventHandler(this.ctrl_KeyDown);
                        SetPropToControl(ctrl, r);
                        SetBackColor(ctrl, r);
                        break;

                    // List boxes get no colours and no key handler. Their items come from server
                    // replies, one entry per item, in UCont.
                    case "listbox":
                        ctrl = new ListBox();
                        SetPropToControl(ctrl, r);
                        break;

                    // Stretch mode scales any image that UCont decodes from base64 to the size
                    // given in the row.
                    case "imageview":
                        ctrl = new PictureBox();
                        ((PictureBox)ctrl).SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                        SetPropToControl(ctrl, r);
                        break;

                    // For grids, TextElement is not caption text. It is a column spec separated by
                    // ':', where each segment starts with a pixel-width value before an optional
                    // ','. One DataTable column and one grid column style are created per
                    // non-blank segment.
                    case "datagrid":
                        ctrl = new MyDataGrid();
                        SetPropToControl(ctrl, r);
                        (ctrl as MyDataGrid).RowHeadersVisible = false;
                        (ctrl as MyDataGrid).ColumnHeadersVisible = false;
                        nameDG = Convert.ToString(r["NameElement"]);
                        this.NumberTable++;
                        unTable[NumberTable] = new System.Data.DataTable();
                        tableStyle = new System.Windows.Forms.DataGridTableStyle();
                        unTable[NumberTable].TableName = nameDG;
                        tableStyle.MappingName = nameDG;
                        tableStyle.RowHeadersVisible = false;
			            tableStyle.ColumnHeadersVisible = false;

                        // The first pass counts the non-blank segments in ikol and adds up half of
                        // each width, raised to at least 15, in iwidthP. The second pass uses
                        // these totals to size the columns.
                        String[] mas2 = Convert.ToString(r["TextElement"]).Split(':');
                        int ikol = 0;
                        int iwidthP = 0;
                        foreach (String so in mas2)
                        {
                            if (String.Empty != so.Trim())
                            {
                                ikol++;
                                Int32 width = Convert.ToInt32(so.Split(',')[0]);
                                if (width < 15) width = 15;
                                iwidthP = iwidthP + width / 2;
                            }
                        }

                        // ddelta spreads the space left over from the declared layout width evenly
                        // over the columns. For TextElement "40:20" and WightElement 200: iwidthP
                        // = 20 + 10 = 30 and ikol = 2, so ddelta = (200 - 30) / 2 = 85, and the
                        // columns become 40*2+85 = 165 and 20*2+85 = 125 pixels wide.
                        int ddelta = 0;
                        int layoutWidth = Convert.ToInt32(r["WightElement"]);
                        // ddelta stays 0 when the layout width does not exceed iwidthP or when no
                        // column was found, which also avoids dividing by zero.
                        if (layoutWidth > iwidthP & ikol > 0)
                        {
                            ddelta = (layoutWidth - iwidthP) / ikol;
                        }

                        Int32 OnTime = 0;
                        foreach (String so in mas2)
                        {
                            if (String.Empty != so.Trim())
                            {
                                OnTime++;

                                // Columns are named col_1, col_2 and so on by position. UCont
                                // fills them by index, so the order of segments in TextElement is
                                // the order of values in server commands.
                                str_col = "col_" + OnTime.ToString();
                                col = new System.Data.DataColumn(str_col, typeof(String));
                                unTable[NumberTable].Columns.Add(col);

                                textcol = new DataGridTextBoxColumn();
                                textcol.TextBox.Enabled = true;
                                textcol.TextBox.WordWrap = true;
                                textcol.HeaderText = str_col;
                                textcol.MappingName = str_col;

                                Int32 width = Convert.ToInt32(so.Split(',')[0]);
                                if (width < 15) width = 15;
                                // The stored width is doubled here, not halved as in the first
                                // pass, and ddelta is added. addLineBreak later reads this width
                                // to decide where to wrap cell text.
                                textcol.Width = Convert.ToInt32(width * 2) + ddelta;
                                textcol.ReadOnly = true;
                                textcol.TextBox.ReadOnly = true;
                                textcol.TextBox.Enabled = false;
                                textcol.TextBox.BorderStyle = BorderStyle.FixedSingle;
                                textcol.TextBox.Multiline = true;
                                textcol.TextBox.WordWrap = true;

                                // Rows are at least 60 pixels high, which leaves room for the line
                                // breaks that addLineBreak inserts into long cell values.
                                tableStyle.PreferredRowHeight = Math.Max(tableStyle.PreferredRowHeight, 60);
                                tableStyle.GridLineColor = System.Drawing.Color.Black;

                                textcol.TextBox.ForeColor = System.Drawing.Color.FromArgb(200, 90, 0);
                                textcol.TextBox.Multiline = true;
                                tableStyle.GridColumnStyles.Add(textcol);
                                tableStyle.ReadOnly = true;
                                (ctrl as MyDataGrid).CaptionVisible = false;
                            }
                        }
                        break;
                    // Unknown element types produce no control, and the row is otherwise ignored.
                    default:
                        ctrl = null;
                        break;
                }

                if (ctrl != null)
                {
                    // Position, size and Name are set before the control is added. The Name is
                    // what FindControl, FindInDontSend and every request key use.
                    CreateControlsMain(r, ctrl);
                    this.Controls.Add(ctrl);
                    // The grid is bound to a DataView over its table rather than to the table
                    // itself, so SETFILTER, REMOVEFILTER and UpdateDG can work with RowFilter.
                    // KeyUp, not KeyDown, is wired to ctrl_KeyDownMain, so Enter in a grid is
                    // handled on release. A double-click goes to _MouseDown.
                    if (Type_Element_Lower.ToLower() == "datagrid")
                    {
                        DataView DV = new DataView(unTable[NumberTable]);
                        (ctrl as MyDataGrid).DataSource = DV;
                        (ctrl as MyDataGrid).TableStyles.Clear();
                        (ctrl as MyDataGrid).RowHeadersVisible = false;
                        (ctrl as MyDataGrid).ReadOnly = true;
                        (ctrl as MyDataGrid).RowHeaderWidth = 0;

                        (ctrl as MyDataGrid).KeyUp += new KeyEventHandler(this.ctrl_KeyDownMain);
                        (ctrl as MyDataGrid).KeyPress += new KeyPressEventHandler(this.dataGrid_KeyPress);
                        (ctrl as MyDataGrid).Click += new EventHandler(this.ctrl_DGClick);
                        (ctrl as MyDataGrid).MouseDoubleClick += new MouseEventHandler(this._MouseDown);
                        (ctrl as MyDataGrid).TableStyles.Add(tableStyle);
                        (ctrl as MyDataGrid).Font = new Font("Arial", 10, FontStyle.Regular);
                        (ctrl as MyDataGrid).GridLineStyle = DataGridLineStyle.Solid;
                        (ctrl as MyDataGrid).BorderStyle = BorderStyle.FixedSingle;
                    }

                }
            }    // foreach
        }

        /// <summary>
        /// Reads TextColor as an "R/G/B" string. An empty value keeps the control's default, and
        /// any failure while assigning is ignored.
        /// </summary>
        private void SetTextColor(Control ctrl, DataRow r)
        {
            string TextColor = r["TextColor"].ToString().Trim();
            if (TextColor != "")
                try { ctrl.ForeColor = GetColor(TextColor); }
                catch { }
        }
        /// <summary>
        /// Same rules as SetTextColor, but for the BackColor column and the control's background.
        /// </summary>
        private void SetBackColor(Control ctrl, DataRow r)
        {
            string BackColor = r["BackColor"].ToString().Trim();
            if (BackColor != "")
                try { ctrl.BackColor = GetColor(BackColor); }
                catch { }
        }
        /// <summary>
        /// Parses "R/G/B" into a Color. For "255/220/130", the first slash is at 3, so colorR =
        /// "255" and the rest becomes "220/130"; the next slash gives colorG = "220" and colorB =
        /// "130". SystemColors.ActiveBorder is returned when the second slash is missing or when
        /// parsing or Color.FromArgb fails, for example on a component above 255.
        /// </summary>
        internal Color GetColor(String Stroka)
        {
            string colorR, colorG, colorB;
            Color tmp = SystemColors.ActiveBorder;
            try
            {
                int count = Stroka.IndexOf("/", 0, Stroka.Length);
                // count > 0 rather than >= 0, so a string that starts with "/" is treated like one
                // with no separator and yields the fallback colour.
                if (count > 0)
                {
                    colorR = Stroka.Remove(count, Stroka.Length - count);
                    Stroka = Stroka.Remove(0, count + 1);
                    count = Stroka.IndexOf("/", 0, Stroka.Length);
                    if (count > 0)
                    {
                        colorG = Stroka.Remove(count, Stroka.Length - count);
                        colorB = Stroka.Remove(0, count + 1);
                        tmp = Color.FromArgb(Int16.Parse(colorR), Int16.Parse(colorG), Int16.Parse(colorB));
                    }
                }
                return tmp;

            }
            catch
            {
                return SystemColors.ActiveBorder;
            }
        }

        /// <summary>
        /// Enabled and Visible stay true unless the column holds exactly "False", and the
        /// comparison is case-sensitive. The first two characters of FontElement are taken as the
        /// point size, and the remainder is compared with "True" to choose bold.
        /// </summary>
        private void SetPropToControl(System.Windows.Forms.Control ctrl, System.Data.DataRow r)
        {
            string Enabled = r["EnabledElement"].ToString().Trim();
            string Visible = r["VisibleElement"].ToString().Trim();
            string Font = r["FontElement"].ToString().Trim();
            string SkipOnInput = r["SkipOnInput"].ToString().Trim();

            ctrl.Enabled = (Enabled == "False" ? false : true);
            ctrl.Visible = (Visible == "False" ? false : true);
            // GetPropertyFont cuts the size off the front of Font by reference. For "12True" it
            // returns "12" and leaves Font as "True", which gives Arial 12 bold.
            int size = System.Convert.ToInt32(GetPropertyFont(ref Font, 2));

            // With a size of 0, bold still applies at a fixed size of 10. A size of 0 without
            // "True" leaves the control's default font unchanged.
            if (size > 0)
                if (Font == "True")
                    ctrl.Font = new System.Drawing.Font("Arial", size, System.Drawing.FontStyle.Bold);
                else
                    ctrl.Font = new System.Drawing.Font("Arial", size, System.Drawing.FontStyle.Regular);
            else
                if (Font == "True")
                    ctrl.Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);

            // Registering the name in DontSend makes _GetControls leave this control out of every
            // request from the form.
            if (SkipOnInput == "True")
            {
                System.Data.DataRow newr = DontSend.NewRow();
                newr[0] = Convert.ToString(r["NameElement"]);
                DontSend.Rows.Add(newr);
            }

        }
        /// <summary>
        /// Turning AutoSize off lets a single-line TextBox take the Height from the row. Top is
        /// shifted 40 pixels below the scan strip. List boxes and grids do not get TextElement as
        /// their text, because for grids it holds the column spec. The &amp; evaluates both type
        /// checks.
        /// </summary>
        private void CreateControlsMain(DataRow r, Control ctrl)
        {
            if (ctrl.GetType() == typeof(TextBox))
                (ctrl as TextBox).AutoSize = false;
            ctrl.Left = Convert.ToInt32(r["LeftElement"]);
            ctrl.Top = Convert.ToInt32(r["TopElement"]) + 40;
            ctrl.Width = Convert.ToInt32(r["WightElement"]);
            ctrl.Height = Convert.ToInt32(r["HeightElement"]);
            if (ctrl.GetType() != typeof(ListBox) & ctrl.GetType() != typeof(MyDataGrid))
                ctrl.Text = Convert.ToString(r["TextElement"]);
            ctrl.Name = Convert.ToString(r["NameElement"]);
        }

        /// <summary>
        /// On a double-click, the grid first highlights its current row. When the server has marked
        /// the grid clickable (SETTABLECLICKABLE in UCont), the grid's name is sent as the event,
        /// and the reply either opens a report, if the grid is named REPORT, or updates the form.
        /// </summary>
        private void _MouseDown(object sender, MouseEventArgs e)
        {
            MyDataGrid dg1 = (sender as MyDataGrid);

            // Выоделяем текущую строку в таблице
            if (dg1.CurrentRowIndex == -1) return;
            // CurrentRowIndex is -1 when the grid has no current row, so an empty grid neither
            // selects a row nor sends anything.
            dg1.Select(dg1.CurrentRowIndex);

            if (dg1.getclickable() == false) return;

            string value = "empty";
            String[] mas2;
            MyDataGrid ctrl = (sender as MyDataGrid);
            // Passing the grid's own name as the event makes _GetControls send only this grid's
            // current row, because full-table export needs an event that contains the grid name
            // without being equal to it.
            mas2 = _GetControls(false, "", ctrl.Name, "");
            String Title = this.Text;
            // The caption shows a request notice while the call blocks. It is put back in both
            // outcomes, because the restore comes after the if and else.
            this.Text = "Запрос к серверу";
            // The fourth argument carries the scanned barcode in Scan. Other events pass the
            // literal "empty" in that position.
            value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, ctrl.Name, main.CurrentForm, value, mas2);
            // SendGetData overwrites value by reference with the reply: a JSON string array when
            // it returns true, or error text when it returns false.
            if (HttpClient.SendGetData(ref value))
            {
                mas2 = JsonConvert.DeserializeObject<string[]>(value);
                if (ctrl.Name.Trim().ToUpper() == "REPORT")
                {
                    Report(mas2);
                }
                else
                    UpdateCont(mas2, ctrl.Name);
            }
            else
            {
                MessageBox.Show(PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Text = Title;
        }

        /// <summary>
        /// The MemoryStream is not closed here, because Image.FromStream needs its stream to stay
        /// readable for as long as the image is in use.
        /// </summary>
        public System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArrayIn);
            System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms);
            return returnImage;
        }

        /// <summary>
        /// Shared key handler. It is wired to KeyDown on text boxes and date pickers and to KeyUp
        /// on grids. It branches on the sender's type, and on Enter it sends a request named after
        /// the control, following the same path as ctrl_Click.
        /// </summary>
        private void ctrl_KeyDownMain(object sender, KeyEventArgs e)
        {

            // На некоторых контролах навигация по-умолчанию изменяет их значения, поэтому отменяем ее
            // SelectedIndechanged срабатывает при навигации, но при вводе текста значение также изменяется
            // поэтому в SelectedindexChanged ставим запрет на отправку на сервер
            if ((sender.ToString() == "System.Windows.Forms.ListBox") | (IsListBox()))
            {
                if ((e.KeyCode == Keys.Up)) return;
                if ((e.KeyCode == Keys.Down)) return;
            }

            // For grids, any key keeps the current row highlighted. Enter then sends a request
            // only when the grid has been made clickable.
            if (sender is MyDataGrid)
            {

                MyDataGrid dg1 = sender as MyDataGrid;

                // Выоделяем текущую строку в таблице
                if (dg1.CurrentRowIndex == -1) return;
                dg1.Select(dg1.CurrentRowIndex);

                if (e.KeyCode == Keys.Return)
                {
                    string value = "empty";
                    String[] mas2;
                    MyDataGrid ctrl = sender as MyDataGrid;
                    if (ctrl.getclickable() == false) return;
                    mas2 = _GetControls(false, "", ctrl.Name, "");
                    String Title = this.Text;
                    this.Text = "Запрос к серверу";


                    value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, ctrl.Name, main.CurrentForm, value, mas2);
                    if (HttpClient.SendGetData(ref value))
                    {
                        mas2 = JsonConvert.DeserializeObject<string[]>(value);
                        if (ctrl.Name.Trim().ToUpper() == "REPORT")
                        {
                            Report(mas2);
                        }
                        else
                            UpdateCont(mas2, ctrl.Name);
                    }
                    else
                    {
                        MessageBox.Show(PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    this.Text = Title;
                }
            }

            //На некоторых контролах навигация по-умолчанию изменяет их значения, поэтому отменяем ее
            //SelectedIndechanged срабатывает при навигации, но при вводе текста значение также изменяется
            //поэтому в SelectedindexChanged ставим запрет на отправку на сервер
            if ((sender.ToString() == "System.Windows.Forms.ComboBox") | (IsComboBox()))
            {
                if ((e.KeyCode == Keys.Up)) return;
                if ((e.KeyCode == Keys.Down)) return;
            }
            if (sender is TextBox)
            {
                // KeyCode ignores modifier keys while KeyData includes them, so testing KeyCode
                // also lets Shift+Enter or Ctrl+Enter send the request.
                if (e.KeyCode == Keys.Return | e.KeyData == Keys.Return)
                {
                    string value = "empty";
                    String[] mas2;
                    TextBox ctrl = sender as TextBox;
                    mas2 = _GetControls(false, "", ctrl.Name, "");
                    String Title = this.Text;
                    this.Text = "Запрос к серверу";
                    value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, ctrl.Name, main.CurrentForm, value, mas2);
                    if (HttpClient.SendGetData(ref value))
                    {
                        mas2 = JsonConvert.DeserializeObject<string[]>(value);
                        if (ctrl.Name.Trim().ToUpper() == "REPORT")
                        {
                            Report(mas2);
                        }
                        else
                            UpdateCont(mas2, ctrl.Name);
                    }
                    else
                    {
                        MessageBox.Show(PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    this.Text = Title;

                }
            }
            // Same request flow as for text boxes. The picker's value goes out in dd.MM.yy form
            // through prepateDateStr.
            if (sender is DateTimePicker)
            {
                if (e.KeyCode == Keys.Return | e.KeyData == Keys.Return)
                {
                    string value = "empty";
                    String[] mas2;
                    DateTimePicker ctrl = sender as DateTimePicker;
                    mas2 = _GetControls(false, "", ctrl.Name, "");
                    String Title = this.Text;
                    this.Text = "Запрос к серверу";
                    value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, ctrl.Name, main.CurrentForm, value, mas2);
                    if (HttpClient.SendGetData(ref value))
                    {
                        mas2 = JsonConvert.DeserializeObject<string[]>(value);
                        if (ctrl.Name.Trim().ToUpper() == "REPORT")
                        {
                            Report(mas2);
                        }
                        else
                            UpdateCont(mas2, ctrl.Name);
                    }
                    else
                    {
                        MessageBox.Show(PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    this.Text = Title;

                }
            }

        }

        /// <summary>
        /// Checks only the form's direct controls, not the children of groupBox1, and returns true
        /// when the focused one is a ComboBox.
        /// </summary>
        private bool IsListBox()
        {
            foreach (System.Windows.Forms.Control ctrl in this.Controls)
            {
                if (ctrl.Focused)
                    if (ctrl.GetType().ToString() == "System.Windows.Forms.ComboBox")
                        return true;
            }
            return false;
        }
        /// <summary>
        /// Checks the same direct controls and returns true when the focused one is a ListBox.
        /// </summary>
        private bool IsComboBox()
        {
            foreach (System.Windows.Forms.Control ctrl in this.Controls)
            {
                if (ctrl.Focused)
                    if (ctrl.GetType().ToString() == "System.Windows.Forms.ListBox")
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Any key press re-highlights the grid's current row, so the selection follows keyboard
        /// navigation. An empty grid, with CurrentRowIndex -1, is left alone.
        /// </summary>
        private void dataGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            MyDataGrid dg1 = (sender as MyDataGrid);

            // Выоделяем текущую строку в таблице
            if (dg1.CurrentRowIndex == -1) return;
            dg1.Select(dg1.CurrentRowIndex);
        }

        /// <summary>
        /// A single click only highlights the current row. Requests from a grid come from Enter or
        /// a double-click.
        /// </summary>
        private void ctrl_DGClick(object sender, EventArgs e)
        {
            MyDataGrid dg1 = (sender as MyDataGrid);

            // Выоделяем текущую строку в таблице
            if (dg1.CurrentRowIndex == -1) return;
            dg1.Select(dg1.CurrentRowIndex);
        }

        /// <summary>
        /// A generated button sends its own Name as the event, together with the gathered form
        /// state. A button named REPORT, in any case, shows the reply as a report instead of
        /// applying it to the form.
        /// </summary>
        private void ctrl_Click(object sender, EventArgs e)
        {
            Button ctrl = sender as Button;
            string value="empty";

            String Title = this.Text;
            String[] mas2;

            mas2 = _GetControls(false, "", ctrl.Name, "");
            this.Text = "Запрос к серверу";
            value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, ctrl.Name, main.CurrentForm, value, mas2);

            if (HttpClient.SendGetData(ref value))
            {
                mas2 = JsonConvert.DeserializeObject<string[]>(value);
                if (ctrl.Name.Trim().ToUpper() == "REPORT")
                {
                    this.Report(mas2);
                    
                }
                else
                    this.UpdateCont(mas2, ctrl.Name);
            }
            else
            {
                MessageBox.Show(this.PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Text = Title;

        }

        /// <summary>
        /// Strips every square bracket from error text, so "[a,b]" becomes "a,b". The rest of the
        /// text is left as it is.
        /// </summary>
        private String PrepareErrorText(String Text)
        {
            Text = Text.Replace("[", "");
            Text = Text.Replace("]", "");
            return Text;

        }

        /// <summary>
        /// Copies the non-null reply lines into ListOfStr. When at least one line is present, it
        /// turns them into TableTask: the first line's ';' fields become the column names and each
        /// later line becomes a row. For example, "Name;Qty" followed by "Bolt;5" gives the columns
        /// Name and Qty and one row. Then a Report form is opened as an MDI child of Form1.Ssil.
        /// </summary>
        private void Report(String[] GetArrOfString)
        {
            ListOfStr.Clear();
            for (int i = 0; i < GetArrOfString.Length; i++)
            {
                if (GetArrOfString[i] != null)
                    ListOfStr.Add(GetArrOfString[i].ToString());
            }
            // A reply with no non-null lines leaves TableTask and the open windows untouched.
            if (ListOfStr.Count > 0)
            {

                int j = 0;
                // The previous report's rows and columns are both removed, so columns from an
                // earlier report never mix with new ones.
                TableTask.Clear();
                TableTask.Columns.Clear();

                String[] mass = ListOfStr[0].Split(';');

                foreach (string st in mass)
                {
                    TableTask.Columns.Add(new System.Data.DataColumn(st, typeof(String)));
                }

                // boo is true only for the first line, which is skipped because it has already
                // become the column headers.
                Boolean boo = true;
                System.Data.DataRow r;

                foreach (String st in ListOfStr)
                {
                    if (boo)
                    {
                        boo = false;
                    }
                    else
                    {
                        mass = st.Split(';');
                        r = TableTask.NewRow();
                        j = 0;
                        // Fields are copied by position, so each data line needs no more ';'
                        // fields than the header line. Missing trailing fields leave those cells
                        // empty.
                        foreach (string s in mass)
                        {
                            r[j] = mass[j];
                            j++;
                        }
                        TableTask.Rows.Add(r);
                    }
                }

                Report f4 = new Report();
                f4.MdiParent = Form1.Ssil;
                f4.Show();

            }
        }


        /// <summary>
        /// Finds a direct child of source by name, ignoring case, and returns the first match or
        /// null. It does not search nested containers.
        /// </summary>
        private Control GetControl(Control source, String name)
        {
            foreach (Control ctrl in source.Controls)
            {
                if (ctrl.Name.ToLower() == name.ToLower())
                {
                    return ctrl;
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup on the form's own Controls. The controls inside groupBox1, such as the
        /// barcode box, cannot be found this way, so server replies can target only the generated
        /// controls and groupBox1 itself.
        /// </summary>
        private Control FindControl(String name)
        {
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.Name.ToLower() == name.ToLower())
                {
                    return ctrl;
                }
            }

            return null;
        }
        /// <summary>
        /// Builds one "Name;Value" entry per direct control, in Controls order, plus a trailing
        /// "DoQueryBox;answer" slot when isQueryBox is true. Check boxes send "1" or "0" and list
        /// boxes send the selected item. DontSend is not consulted here.
        /// </summary>
        private String[] GetControls(Boolean isQueryBox, String ValQueryBox)
        {

            String[] ArrOfStr = null;

            if (isQueryBox) ArrOfStr = new String[this.Controls.Count + 1];
            else ArrOfStr = new String[this.Controls.Count];

            int i = 0;
            foreach (Control ctrl in this.Controls)
            {
                ArrOfStr[i] = ctrl.Name + ";" + ctrl.Text;

                if (ctrl.GetType().ToString() == "System.Windows.Forms.CheckBox")
                    if (((CheckBox)ctrl).CheckState == CheckState.Checked)
                        ArrOfStr[i] = ctrl.Name + ";" + "1";
                    else
                        ArrOfStr[i] = ctrl.Name + ";" + "0";
                if (ctrl.GetType().ToString() == "System.Windows.Forms.ListBox")
                {
                    if (((ListBox)ctrl).SelectedIndex == -1)
                        ArrOfStr[i] = ctrl.Name + ";";
                    else
                        ArrOfStr[i] = ctrl.Name + ";" + ((ListBox)ctrl).SelectedItem.ToString();
                }
                i++;
            }
            if (isQueryBox) ArrOfStr[this.Controls.Count] = "DoQueryBox" + ";" + ValQueryBox;

            return ArrOfStr;

        }

        /// <summary>
        /// List-based variant of _GetControls. It skips DontSend names, formats date pickers and
        /// handles grids. Full-table export happens when Event contains TableName, and otherwise
        /// only the grid's current row is sent.
        /// </summary>
        private List<String> GetControls(Boolean isQueryBox, String ValQueryBox, String Event, String TableName)
        {

            List<String> ArrOfStr = new List<String>();

            foreach (Control ctrl in this.Controls)
            {
                if (!WorkForm.FindInDontSend(ctrl.Name))
                {
                    if (ctrl.GetType().ToString() == "System.Windows.Forms.CheckBox")
                    {
                        if (((CheckBox)ctrl).CheckState == CheckState.Checked)
                            ArrOfStr.Add(ctrl.Name + ";" + "1");
                        else
                            ArrOfStr.Add(ctrl.Name + ";" + "0");
                        continue;
                    }
                    if (ctrl.GetType().ToString() == "System.Windows.Forms.ListBox")
                    {
                        if (((ListBox)ctrl).SelectedIndex == -1)
                            ArrOfStr.Add(ctrl.Name + ";");
                        else
                            ArrOfStr.Add(ctrl.Name + ";" + ((ListBox)ctrl).SelectedItem.ToString());
                        continue;
                    }

                    if (ctrl is DateTimePicker)
                    {
                        String newDateStr = prepateDateStr(((DateTimePicker)ctrl).Value);
                        ArrOfStr.Add(ctrl.Name + ";" + newDateStr);
                        continue;
                    }

                    if (ctrl.GetType().ToString() == "Debbuger.MyDataGrid")
                    {
                        if (Event.Contains(TableName))
                        {
                            int NumberTable = this.FindNumberTable(TableName);
                            for (int j = 0; j < unTable[NumberTable].Rows.Count; j++)
                            {
                                // Each row becomes "GridName;rowIndex;cell1;cell2;...;", with line
                                // breaks removed from the cells. For example, row 0 with cells a
                                // and b gives "Grid1;0;a;b;".
                                String val1 = j.ToString() + ";";

                                for (int j2 = 0; j2 < unTable[NumberTable].Columns.Count; j2++)
                                {
                                    val1 = val1 + dellLineBreak(unTable[NumberTable].Rows[j][j2].ToString()) + ";";
                                }
                                ArrOfStr.Add(ctrl.Name + ";" + val1);
                            }
                            continue;
                        }
                        else
                        {
                            if (((MyDataGrid)ctrl).CurrentRowIndex == -1)
                                ArrOfStr.Add(ctrl.Name + ";");
                            else
                            {
                                int NumberTable = this.FindNumberTable(ctrl.Name);
                                // The grid's position can differ from the table's row index when a
                                // filter is active, so the DataRow is mapped back to its index in
                                // the table before it is sent.
                                int curr_row = FindCurrenRowIndex(((MyDataGrid)ctrl), unTable[NumberTable]);
                                String val1 = curr_row.ToString() + ";";
                                for (int j = 0; j < unTable[NumberTable].Columns.Count; j++)
                                {
                                    val1 = val1 + unTable[NumberTable].Rows[curr_row][j].ToString() + ";";
                                }
                                ArrOfStr.Add(ctrl.Name + ";" + val1);
                            }
                            continue;
                        }
                    }

                    ArrOfStr.Add(ctrl.Name + ";" + ctrl.Text);
                }
            }
            if (isQueryBox) ArrOfStr.Add("DoQueryBox" + ";" + ValQueryBox);

            return ArrOfStr;
        }

        /// <summary>
        /// Formats a date as dd.MM.yy, with the day and month padded to two digits by prefixing
        /// "00" and keeping the last two characters. Day 5 becomes "005" and then "05", and month
        /// 11 becomes "0011" and then "11". The year keeps its last two digits.
        /// </summary>
        private String prepateDateStr(System.DateTime date)
        {
            string d = date.Day.ToString();
            string m = date.Month.ToString();
            string y = date.Year.ToString();

            d = "00" + d;
            d = d.Substring(d.Length - 2);

            m = "00" + m;
            m = m.Substring(m.Length - 2);

            y = y.Substring(y.Length - 2);

            return d + "." + m + "." + y;
        }

        /// <summary>
        /// Main collector for every request. Each control not listed in DontSend adds a
        /// "Name;Value" entry: check boxes as "1" or "0", list boxes as the selected item or an
        /// empty value, date pickers in dd.MM.yy form, grids as one or more row entries, and all
        /// other controls as their Text. Entries fill the 5000-slot array from index 0 without
        /// gaps, and the rest stay null. Callers that walk the array stop at the first null.
        /// </summary>
        private String[] _GetControls(Boolean isQueryBox, String ValQueryBox, String Event, String TableName)
        {

            String[] ArrOfStr = new String[5000];

            int i = 0;
            foreach (Control ctrl in this.Controls)
            {
                if (!WorkForm.FindInDontSend(ctrl.Name))
                {
                    // This default entry is overwritten by the type branches below. It survives
                    // only for controls that match none of them.
                    ArrOfStr[i] = ctrl.Name + ";" + ctrl.Text;

                    if (ctrl.GetType().ToString() == "System.Windows.Forms.CheckBox")
                    {
                        if (((CheckBox)ctrl).CheckState == CheckState.Checked)
                            ArrOfStr[i] = ctrl.Name + ";" + "1";
                        else
                            ArrOfStr[i] = ctrl.Name + ";" + "0";
                    }
                    else if (ctrl.GetType().ToString() == "System.Windows.Forms.ListBox")
                    {
                        if (((ListBox)ctrl).SelectedIndex == -1)
                            ArrOfStr[i] = ctrl.Name + ";";
                        else
                            ArrOfStr[i] = ctrl.Name + ";" + ((ListBox)ctrl).SelectedItem.ToString();
                    }
                    else if (ctrl is DateTimePicker)
                    {
                        String newDateStr = prepateDateStr(((DateTimePicker)ctrl).Value);
                        ArrOfStr[i] = ctrl.Name + ";" + newDateStr;
                    }
                    else if (ctrl.GetType().ToString() == "Debbuger.MyDataGrid")
                    {
                        // A grid sends all of its rows when the event name contains the grid's
                        // name but is not equal to it. For example, a button named "SaveGrid1"
                        // exports every row of grid "Grid1", while the event "Grid1" from the grid
                        // itself sends only its current row.
                        if (Event.IndexOf(ctrl.Name) != -1 && !Event.Equals(ctrl.Name.Trim()))
                        {
                            int NumberTable = this.FindNumberTable(ctrl.Name);
                            for (int j = 0; j < unTable[NumberTable].Rows.Count; j++)
                            {
                                String val1 = j.ToString() + ";";

                                for (int j2 = 0; j2 < unTable[NumberTable].Columns.Count; j2++)
                                {
                                    val1 = val1 + dellLineBreak(unTable[NumberTable].Rows[j][j2].ToString()) + ";";
                                }
                                // Each row takes its own slot and advances i. The continue then
                                // skips the shared increment below, so no empty slot is left. A
                                // grid with no rows adds no entry in this mode.
                                ArrOfStr[i] = ctrl.Name + ";" + val1;
                                i++;
                            }
                            continue;
                        }

                        // Without a current row, the grid sends just "Name;" so the server still
                        // sees the control.
                        if (((MyDataGrid)ctrl).CurrentRowIndex == -1)
                            ArrOfStr[i] = ctrl.Name + ";";
                        else
                        {
                            int NumberTable = this.FindNumberTable(ctrl.Name);
                            int curr_row = FindCurrenRowIndex(((MyDataGrid)ctrl), unTable[NumberTable]);
                            String val1 = curr_row.ToString() + ";";
                            for (int j = 0; j < unTable[NumberTable].Columns.Count; j++)
                            {
                                val1 = val1 + dellLineBreak(unTable[NumberTable].Rows[curr_row][j].ToString()) + ";";
                            }
                            ArrOfStr[i] = ctrl.Name + ";" + val1;
                        }
                    }
                    else ArrOfStr[i] = ctrl.Name + ";" + ctrl.Text;

                    i++;
                }
            }

            // The query box answer goes in the slot right after the last control entry, which
            // keeps the array contiguous up to the first null.
            if (isQueryBox) ArrOfStr[i] = "DoQueryBox" + ";" + ValQueryBox;

            return ArrOfStr;

        }

        /// <summary>
        /// Looks up a trimmed control name in DontSend with a DataTable.Select filter. Single
        /// quotes are doubled so the name stays a string literal in the filter expression; for
        /// example, a'b becomes Element = 'a''b'.
        /// </summary>
        internal static Boolean FindInDontSend(String ElName)
        {
            String filter = "Element = '" + ElName.Trim().Replace("'", "''") + "'";

            System.Data.DataRow[] rows = DontSend.Select(filter);
            if (rows.Length != 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Combo boxes are wired to this empty handler, so their key presses do not trigger
        /// requests.
        /// </summary>
        private void ctrl_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Applies a reply to the form. When the reply contains a DoQueryBox entry, it first
        /// applies the reply, then asks the question as Yes/No and sends the answer ("1" or "0")
        /// under the same event together with the updated form state. It then applies the second
        /// reply in place of the first. A failed follow-up request shows the error and leaves the
        /// form as the first reply set it.
        /// </summary>
        private void UpdateCont(String[] ArrOfString, String Event)
        {
            String TextQB = TextOfQueryBox(ArrOfString);
            if (TextQB != null)
            {
                UCont(ArrOfString, Event);
                DialogResult res = MessageBox.Show(TextQB, "Вопрос", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                String value = "";
                if (res == DialogResult.Yes)
                    value = "1";
                else
                    value = "0";


                string SKValue = "";
                // The scanned code is sent again only for the Scan event, compared in upper case,
                // and only when a code has been stored. Other events send "empty".
                if (Event.ToUpper() == "SCAN" & ScannedCode != null & ScannedCode != "")
                {
                    SKValue = WorkForm.ScannedCode;
                }
                else
                    SKValue = "empty";

                // The form state is gathered after the first reply has been applied, so the
                // follow-up request reflects any values that reply changed.
                String[] mas2 = _GetControls(true, value, Event, "");
                String Title = this.Text;
                this.Text = "Запрос к серверу...";
                SKValue = HttpClient.PrepareRequest(HttpClient.Sotrudnik, Event, main.CurrentForm, SKValue, mas2);
                if (HttpClient.SendGetData(ref SKValue))
                {
                    ArrOfString = JsonConvert.DeserializeObject<string[]>(SKValue);
                }
                else
                {
                    // Unlike the other request paths, this error text is shown without stripping
                    // brackets.
                    MessageBox.Show(SKValue, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Text = Title;
                    return;
                }

                this.Text = Title;
            }
            UCont(ArrOfString, Event);
        }

        /// <summary>
        /// Processes each non-null reply entry split on ';'. Field 0 is either a command keyword
        /// (matched case-insensitively) or a control name. For a control, field 1 is the value,
        /// fields 2, 3 and 4 are visible, enabled and focus flags, and for grids field 1 is a
        /// sub-command, field 5 a row index and fields 6 onward the cell values.
        /// </summary>
        private void UCont(String[] ArrOfString, String Event)
        {
            String[] mas2 = null;
            for (int i = 0; i < ArrOfString.Length; i++)
            {
                if (ArrOfString[i] != null)
                {
                    mas2 = ArrOfString[i].Split(';');
                    // The question entry was already handled by UpdateCont, so it is skipped here.
                    if (mas2[0].Trim().ToUpper() == "DOQUERYBOX")
                        continue;
                    // The document commands take a file name in field 1. That name becomes part of
                    // the backup file paths built by DocumentFile.
                    if (mas2[0].Trim().ToUpper() == "LOADDOCUMENT")
                    {
                        this.LoadDocument(mas2[1].Trim());
                        continue;
                    }
                    if (mas2[0].Trim().ToUpper() == "SAVEDOCUMENTHEADER")
                    {
                        this.SaveDocumentHeader(mas2[1].Trim());
                        continue;
                    }
                    if (mas2[0].Trim().ToUpper() == "SAVEDOCUMENTTABLE")
                    {
                        this.SaveDocumentTable(mas2[1].Trim());
                        continue;
                    }
                    if (mas2[0].Trim().ToUpper() == "DELETEDOCUMENTBACKUP")
                    {
                        this.DeleteDocumentBackUp(mas2[1].Trim());
                        continue;
                    }
                    // Shows field 1 as an information message and moves on to the next entry.
                    if (mas2[0].Trim().ToUpper() == "SHOWMESSAGE")
                    {
                        MessageBox.Show(mas2[1].Trim(), "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        continue;
                    }

                    string value;
                    String[] mas1;

                    // Sends a new request with field 1 as the event, applies its reply through
                    // UCont directly (so no question prompt is shown), and then returns. The
                    // entries after REPEATCALL in the current reply are not processed. With
                    // ["Text1;abc", "REPEATCALL;Btn2", "Text3;x"], Text1 is set, Btn2 is
                    // requested, and Text3 is left unchanged.
                    if (mas2[0].Trim().ToUpper() == "REPEATCALL")
                    {
                        mas1 = _GetControls(false, "", mas2[1].Trim(), "");
                        value = "empty";

                        value = HttpClient.PrepareRequest(HttpClient.Sotrudnik, mas2[1].Trim(), main.CurrentForm, value, mas1);


                        if (HttpClient.SendGetData(ref value))
                        {

                            mas1 = JsonConvert.DeserializeObject<string[]>(value);

                            UCont(mas1, mas2[1].Trim());
                        }
                        else
                        {
                            MessageBox.Show(PrepareErrorText(value), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }

                    // Names that match no direct control of the form are ignored.
                    Control ctrl = FindControl(mas2[0].Trim());
                    int NumberTable;
                    if (ctrl != null)
                    {
                        // "NULL" in any case leaves the check box unchanged. "1" checks it, and
                        // any other value unchecks it.
                        if (ctrl.GetType().ToString() == "System.Windows.Forms.CheckBox")
                        {
                            if (mas2[1].ToString().ToUpper() != "NULL")
                            {
                                if (mas2[1] == "1")
                                    ((CheckBox)ctrl).Checked = true;
                                else
                                    ((CheckBox)ctrl).Checked = false;
                            }
                        }
                        else if (ctrl.GetType().ToString() == "System.Windows.Forms.ListBox")
                        {
                            // An empty value clears the list, and any other value appends one
                            // item. A list is filled by sending a clearing entry followed by one
                            // entry per item.
                            if (mas2[1].ToString().ToUpper() != "NULL")
                            {
                                if (mas2[1] == "")
                                {
                                    ((ListBox)ctrl).Items.Clear();
                                }
                                else
                                {
                                    ((ListBox)ctrl).Items.Add(mas2[1].ToString());
                                }
                            }
                        }
                        else if (ctrl.GetType().ToString() == "System.Windows.Forms.ComboBox")
                        {
                            // Same rules as for list boxes, applied to the combo box's item list.
                            // The combo box's Text is not set here.
                            if (mas2[1].ToString().ToUpper() != "NULL")
                            {
                                if (mas2[1] == "")
                                {
                                    ((ComboBox)ctrl).Items.Clear();
                                }
                                else
                                {
                                    ((ComboBox)ctrl).Items.Add(mas2[1].ToString());
                                }
                            }
                        }
                        else if (ctrl is PictureBox)
                        {
                            // A non-empty value is decoded from base64 into a new image, and the
                            // previous image is disposed only after the new one has been assigned.
                            // If decoding fails, the old image stays. An empty value removes the
                            // image.
                            if (mas2[1].ToString().ToUpper() != "NULL")
                            {
                                String imageString = mas2[1].ToString().Trim();
                                if (imageString.Length > 0)
                                {
                                    try
                                    {
                                        byte[] imageBytes = System.Convert.FromBase64String(imageString);
                                        System.Drawing.Image oldImage = ((PictureBox)ctrl).Image;
                                        ((PictureBox)ctrl).Image = byteArrayToImage(imageBytes);
                                        if (oldImage != null) oldImage.Dispose();
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    ((PictureBox)ctrl).Image = null;
                                }

                            }
                        }
                        else if (ctrl.GetType().ToString() == "Debbuger.MyDataGrid")
                        {
                            // Field 1 selects the grid operation. SETTABLECLICKABLE enables Enter
                            // and double-click requests, and its continue skips the visibility,
                            // enabled and focus fields.
                            NumberTable = this.FindNumberTable(ctrl.Name);
                            if (mas2[1].ToString().ToUpper().Trim() == "SETTABLECLICKABLE")
                            {
                                (ctrl as MyDataGrid).setclickable(true);
                                continue;
                            }

                            // Removes all rows from the backing table. The grid view follows the
                            // table because it is a DataView over it.
                            if (mas2[1].ToString().ToUpper().Trim() == "CLEAR")
                            {
                                unTable[NumberTable].Rows.Clear();
                                UpdateDG(ctrl, unTable[NumberTable]);
                            }
                            else if (mas2[1].ToString().ToUpper().Trim() == "ADD")
                            {
                                // Column j gets field j+6, wrapped by addLineBreak. A missing
                                // field throws, which the catch turns into an empty cell. For
                                // example, "Grid1;ADD;;;;;a;b" adds the row (a, b), and its empty
                                // fields 2 to 4 leave visibility, enabled state and focus
                                // unchanged.
                                DataRow r = unTable[NumberTable].NewRow();
                                for (int j = 0; j < unTable[NumberTable].Columns.Count; j++)
                                {
                                    try
                                    {
                                        r[j] = this.addLineBreak(ctrl, mas2[j + 6], j);
                                    }
                                    catch
                                    {
                                        //монипулируем ошибкой
                                    }
                                }
                                unTable[NumberTable].Rows.Add(r);
                                UpdateDG(ctrl, unTable[NumberTable]);
                            }
                            else if (mas2[1].ToString().ToUpper().Trim() == "UPDATE")
                            {
                                // Field 5 is a row index in the table, not the view. An
                                // unparseable or out-of-range index skips the entry. Cells sent as
                                // "NULL" keep their current value.
                                Int32 num = 0;
                                DataRow r;
                                try
                                {
                                    num = Int32.Parse(mas2[5].ToString());
                                    r = unTable[NumberTable].Rows[num];
                                }
                                catch
                                {
                                    continue;
                                }

                                for (int j = 0; j < unTable[NumberTable].Columns.Count; j++)
                                {
                                    try
                                    {
                                        if (mas2[j + 6].ToString().Trim().ToUpper() == "NULL") continue;
                                        r[j] = this.addLineBreak(ctrl, mas2[j + 6], j);
                                    }
                                    catch
                                    {
                                        //монипулируем ошибкой
                                    }
                                }

                                UpdateDG(ctrl, unTable[NumberTable]);
                            }
                            else if (mas2[1].ToString().ToUpper().Trim() == "INSERT")
                            {
                                // Inserts the new row at the table position given in field 5.
                                // DataRowCollection.InsertAt appends the row when that position is
                                // past the end.
                                Int32 num = 0;

                                try
                                {
                                    num = Int32.Parse(mas2[5].ToString());
                                }
                                catch
                                {
                                    continue;
                                }

                                DataRow r = unTable[NumberTable].NewRow();
                                for (int j = 0; j < unTable[NumberTable].Columns.Count; j++)
                                {
                                    try
                                    {
                                        r[j] = this.addLineBreak(ctrl, mas2[j + 6], j);
                                    }
                                    catch
                                    {
                                        //монипулируем ошибкой
                                    }
                                }
                                unTable[NumberTable].Rows.InsertAt(r, num);

                                UpdateDG(ctrl, unTable[NumberTable]);
                            }
                            else if (mas2[1].ToString().ToUpper().Trim() == "DELETE")
                            {
                                // Removes the row at the table index in field 5. An invalid index
                                // skips the entry without changing the grid.
                                Int32 num = 0;
                                try
                                {
                                    num = Int32.Parse(mas2[5].ToString());
                                }
                                catch
                                {
                                    continue;
                                }
                                try
                                {
                                    unTable[NumberTable].Rows.RemoveAt(num);
                                    UpdateDG(ctrl, unTable[NumberTable]);
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                            else if (mas2[1].ToString().ToUpper().Trim() == "HIDECOLUMN")
                            {
                            }
                            else if (mas2[1].ToString().ToUpper() == "SELECTITEM")
                            {
                                // Field 5 is a grid row position. The old current row is
                                // unselected before the new one becomes current and is
                                // highlighted. Unlike most sub-commands, this keyword is matched
                                // without trimming.
                                Int32 num = 0;
                                try
                                {
                                    num = Int32.Parse(mas2[5].ToString());
                                    (ctrl as DataGrid).UnSelect((ctrl as DataGrid).CurrentRowIndex);
                                    (ctrl as DataGrid).CurrentRowIndex = num;
                                }
                                catch
                                {
                                    continue;
                                }
                                try
                                {
                                    (ctrl as DataGrid).Select(num);
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                            else if (mas2[1].ToString().ToUpper() == "SETFILTER")
                            {
                                // Field 6 becomes the DataView RowFilter expression over col_1,
                                // col_2 and so on, for example col_1 = 'A'. An invalid expression
                                // throws and the entry is skipped.
                                try
                                {
                                    (((MyDataGrid)ctrl).DataSource as DataView).RowFilter = mas2[6].ToString();
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                            else if (mas2[1].ToString().ToUpper() == "REMOVEFILTER")
                            {
                                (((MyDataGrid)ctrl).DataSource as DataView).RowFilter = "";
                            }
                        }
                        else if (ctrl.GetType().ToString() == "System.Windows.Forms.DateTimePicker")
                        {
                            // Dots are removed so that "dd.MM.yy" becomes six digits, which
                            // ConvertDates splits into day, month and a year prefixed with "20". A
                            // failed conversion shows a date error message and leaves the picker
                            // unchanged.
                            if (mas2[1].ToString().ToUpper() != "NULL")
                            {
                                try
                                {
                                    ((DateTimePicker)ctrl).Value = ConvertDates(mas2[1].Trim().Replace(".", ""));
                                }
                                catch
                                {
                                    MessageBox.Show("Ошибка преобразования даты");
                                }
                            }
                        }
                        else if (mas2[1].ToString().ToUpper() != "NULL")
                        {
                            ctrl.Text = mas2[1].ToString();
                        }


                        // Only "1" and "0" change visibility or enabled state. Any other value,
                        // including an empty field, leaves the property as it is.
                        if (mas2.Length > 2)
                        {
                            if (mas2[2] == "1")
                                ctrl.Visible = true;
                            else if (mas2[2] == "0")
                                ctrl.Visible = false;
                        }
                        if (mas2.Length > 3)
                        {
                            if (mas2[3] == "1")
                                ctrl.Enabled = true;
                            else if (mas2[3] == "0")
                                ctrl.Enabled = false;
                        }
                        if (mas2.Length > 4)
                        {
                            // "1" in field 4 moves focus to the control, and a failure to focus is
                            // ignored.
                            if (mas2[4] == "1")
                                try
                                {
                                    ctrl.Focus();
                                }
                                catch
                                {

                                }

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Wraps a cell value by estimating 9 pixels per character from the column width, inserting
        /// at most two line breaks. With a width of 165, a line holds 18 characters. A 40-character
        /// value gets a break after 18 and becomes 42 long, since NewLine is two characters on
        /// Windows. The limit then becomes 37, so a second break goes at 37, leaving 17 characters
        /// on the second line and 5 on the third.
        /// </summary>
        private String addLineBreak(Control ctrl, String textToConvert, Int32 nColumn)
        {
            Int32 width;
            try
            {
                // If the grid has no style, or no column style at this index, the text is returned
                // unwrapped.
                width = (ctrl as MyDataGrid).TableStyles[0].GridColumnStyles[nColumn].Width;
            }
            catch
            {
                return textToConvert;
            }

            int numSymb;

            int NumerbOfColumn = width / 9;

            if (textToConvert.Length <= NumerbOfColumn)
            {
                return textToConvert;
            }
            numSymb = textToConvert.Length;
            try
            {
                textToConvert = textToConvert.Substring(0, NumerbOfColumn) + System.Environment.NewLine + textToConvert.Substring(NumerbOfColumn, numSymb - NumerbOfColumn);
            }
            catch
            {
                return textToConvert;
            }

            NumerbOfColumn = NumerbOfColumn * 2 + 1; // Т.к. две строки ширины уже

            numSymb = textToConvert.Length;
            // The second break is inserted only when the already-wrapped text reaches the doubled
            // limit. Shorter text keeps two lines.
            if (textToConvert.Length >= NumerbOfColumn)  //Третья строка
            {
                try
                {
                    textToConvert = textToConvert.Substring(0, NumerbOfColumn) + System.Environment.NewLine + textToConvert.Substring(NumerbOfColumn, numSymb - NumerbOfColumn);
                }
                catch
                {
                    return textToConvert;
                }
            }
            return textToConvert;
        }

        /// <summary>
        /// Removes the breaks that addLineBreak inserted, so values sent to the server match their
        /// unwrapped form. Any line breaks that were in the original value are removed as well.
        /// </summary>
        private String dellLineBreak(String textToConvert)
        {
            textToConvert = textToConvert.Replace(System.Environment.NewLine, "");
            return textToConvert;
        }


        /// <summary>
        /// Without a filter, the existing DataView already reflects changes to the table, so the
        /// method returns. With a filter, it rebinds a new DataView over the table and applies the
        /// same filter string again.
        /// </summary>
        private void UpdateDG(Control ctrl, DataTable DT)
        {
            String filter = (((MyDataGrid)ctrl).DataSource as DataView).RowFilter;

            if (filter == String.Empty)
                return;

            DataView DV = new DataView(DT);
            (ctrl as MyDataGrid).DataSource = DV;
            (((MyDataGrid)ctrl).DataSource as DataView).RowFilter = filter;
        }


        /// <summary>
        /// Returns null for names containing characters that are invalid in file names, including
        /// path separators, and callers then do nothing. Otherwise it builds
        /// path\prefixFileName.xml; for example, FileName "42" with prefix "Header_" becomes
        /// Header_42.xml in the application folder.
        /// </summary>
        private static String DocumentFile(String path, String prefix, String FileName)
        {
            if (FileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            return path + "\\" + prefix + FileName + ".xml";
        }

        /// <summary>
        /// Writes the current Text of every control listed in SaveData with DataGrid false into an
        /// XML table named HeaderDocument. Listed controls that do not exist on the form are
        /// skipped, and write errors are ignored.
        /// </summary>
        private void SaveDocumentHeader(String FileName)
        {
            String path = main.GetApplicationPath();
            String file = DocumentFile(path, "Header_", FileName);
            if (file == null)
                return;

            Control ctrl;
            DataTable dt = new DataTable();
            dt.TableName = "HeaderDocument";
            dt.Columns.Add(new System.Data.DataColumn("Element", typeof(String)));
            dt.Columns.Add(new System.Data.DataColumn("value", typeof(String)));
            DataRow r;

            foreach (DataRow r1 in WorkForm.SaveData.Rows)
            {
                if ((Boolean)r1[1] == false)
                {
                    ctrl = FindControl(r1[0].ToString());
                    if (ctrl != null)
                    {
                        r = dt.NewRow();
                        r[0] = r1[0].ToString();
                        r[1] = ctrl.Text;
                        dt.Rows.Add(r);
                    }
                }
            }
            try
            {
                dt.WriteXml(file);
            }
            catch { }

        }

        /// <summary>
        /// Saves the grid table named by the first SaveData row flagged as DataGrid. Other flagged
        /// rows are not used, and nothing is written when none exists or when no table has that
        /// name.
        /// </summary>
        private void SaveDocumentTable(String FileName)
        {
            String path = main.GetApplicationPath();
            String file = DocumentFile(path, "Table_", FileName);
            if (file == null)
                return;

            DataRow[] rows = WorkForm.FindunTable();

            if (rows == null)
                return;

            String filter = rows[0][0].ToString();

            foreach (DataTable itemDT in unTable)
            {
                if (itemDT == null)
                    break;
                if (itemDT.TableName == filter.Trim())
                {
                    try
                    {
                        itemDT.WriteXml(file);
                    }
                    catch { }
                    break;
                }
            }

        }


        /// <summary>
        /// Reads back a file written by SaveDocumentHeader. The table it reads into is given the
        /// same name and columns before ReadXml, and each Element/value pair restores one control's
        /// Text. A missing file or a read error returns silently, and a row whose control cannot be
        /// found is skipped by the catch.
        /// </summary>
        private void LoadDocumentHeader(String FileName)
        {
            String path = main.GetApplicationPath();
            String file = DocumentFile(path, "Header_", FileName);
            if (file == null) return;
            if (!File.Exists(file)) return;

            DataTable dt = new DataTable();
            dt.TableName = "HeaderDocument";
            dt.Columns.Add(new System.Data.DataColumn("Element", typeof(String)));
            dt.Columns.Add(new System.Data.DataColumn("value", typeof(String)));
            try
            {
                dt.ReadXml(file);
            }
            catch { return; }

            foreach (DataRow r in dt.Rows)
            {
                try
                {
                    Control ctrl = FindControl(r[0].ToString());
                    ctrl.Text = r[1].ToString();
                    ctrl.Update();
                }
                catch { }
            }
        }

        /// <summary>
        /// Replaces the rows of the flagged grid table with the rows saved by SaveDocumentTable.
        /// Existing rows are cleared before reading, so the saved rows are not appended to the old
        /// ones.
        /// </summary>
        private void LoadDocumentTable(String FileName)
        {

            String path = main.GetApplicationPath();
            String file = DocumentFile(path, "Table_", FileName);
            if (file == null) return;
            if (!File.Exists(file)) return;

            DataRow[] rows = WorkForm.FindunTable();

            if (rows == null)
                return;

            String filter = rows[0][0].ToString();

            foreach (DataTable itemDT in unTable)
            {
                if (itemDT == null)
                    break;
                if (itemDT.TableName == filter.Trim())
                {
                    try
                    {
                        itemDT.Rows.Clear();
                        itemDT.ReadXml(file);
                    }
                    catch { }
                    break;
                }
            }
        }

        /// <summary>
        /// The header is restored before the table. Each part is skipped on its own when its backup
        /// file does not exist.
        /// </summary>
        private void LoadDocument(String FileName)
        {
            this.LoadDocumentHeader(FileName);
            this.LoadDocumentTable(FileName);

        }

        /// <summary>
        /// Deletes both backup files for the name when they exist, ignoring deletion errors. If the
        /// name is rejected, neither file is touched.
        /// </summary>
        private void DeleteDocumentBackUp(String FileName)
        {
            String path = main.GetApplicationPath();

            String headerFile = DocumentFile(path, "Header_", FileName);
            String tableFile = DocumentFile(path, "Table_", FileName);
            if (headerFile == null || tableFile == null)
                return;

            if (File.Exists(headerFile))
            {
                try
                {
                    File.Delete(headerFile);
                }
                catch { }
            }
            if (File.Exists(tableFile))
            {
                try
                {
                    File.Delete(tableFile);
                }
                catch { }
            }

        }

        /// <summary>
        /// Returns null rather than an empty array when no SaveData row is flagged as a grid, so
        /// callers test for null before reading the first row.
        /// </summary>
        internal static DataRow[] FindunTable()
        {
            string filter = "DataGrid = true";
            DataRow[] rows = WorkForm.SaveData.Select(filter);
            if (rows.Length != 0)
                return rows;
            else
                return null;
        }

        /// <summary>
        /// Returns field 1 of the first non-null entry whose field 0 is exactly "DoQueryBox", or
        /// null when there is none. This match is case-sensitive, unlike the skip check in UCont.
        /// </summary>
        private String TextOfQueryBox(String[] ArrOfString)
        {
            for (int i = 0; i < ArrOfString.Length; i++)
            {
                if (ArrOfString[i] != null)
                {
                    String[] mas1 = ArrOfString[i].Split(';');
                    if (mas1[0].Trim() == "DoQueryBox")
                        return mas1[1].Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// Cuts the first two characters off Stroka by reference and returns them. "abcdef" returns
        /// "ab" and leaves "cdef". A one-character string is returned as it is and Stroka keeps it,
        /// and an empty string returns "".
        /// </summary>
        internal String RazbivkaStrokiLocal(ref String Stroka)
        {
            String dop = "";
            if (Stroka == "")
                return dop;
            if (Stroka.Length < 2)
                return Stroka;
            dop = Stroka.Substring(0, 2);
            Stroka = Stroka.Remove(0, 2);
            return dop;
        }

        /// <summary>
        /// Splits Stroka at CountSymbols: the leading part is returned and the remainder is written
        /// back by reference. An empty string returns "" and leaves Stroka empty.
        /// </summary>
        private String GetPropertyFont(ref String Stroka, int CountSymbols)
        {
            String dop1 = "";
            String dop = "";
            if (Stroka == "")
                return dop;
            if (CountSymbols >= 0)
            {
                dop1 = Stroka.Remove(0, CountSymbols);
                dop = Stroka.Remove(CountSymbols, Stroka.Length - CountSymbols);
                Stroka = dop1;
                return dop;
            }
            else
                return dop;
        }

        /// <summary>
        /// Splits six digits as day, month and two-digit year, and adds 2000 to the year through
        /// the "20" prefix. A part that fails to parse keeps 0, and the DateTime constructor then
        /// throws for a zero day, month or year. The caller in UCont catches that exception.
        /// </summary>
        private DateTime ConvertDates(String So)
        {
            String dd = this.RazbivkaStrokiLocal(ref So);
            String mm = this.RazbivkaStrokiLocal(ref So);
            String yy = So;


            int iDay = 0;
            int iMonth = 0;
            int iYear = 0;


            try
            {
                iDay = Int16.Parse(dd);
                iMonth = Int16.Parse(mm);
                iYear = Int16.Parse("20" + yy);
            }
            catch { }
            return new System.DateTime(iYear, iMonth, iDay, 0, 0, 0);
        }


        // код считывания со сканера
        private void Scan()
        {
            // An empty barcode box sends nothing. The box is not cleared after a scan.
            if (textBoxWithBarCode.Text == "") return;
            String dorLong = textBoxWithBarCode.Text;

            // Stored before the request so that a Yes/No question in the reply can send the same
            // code again through UpdateCont.
            WorkForm.ScannedCode = dorLong; //записываем полученный сканером ШК

            String[] mas = null;             // Массив строк для формирования элементов формы

            String Title = this.Text;
            String[] mas2;
            mas2 = _GetControls(false, "", "Scan", "");
            this.Text = "Запрос к серверу";
            // Scan is the only request that passes the barcode itself as the fourth argument, with
            // "Scan" as the event name.
            dorLong = HttpClient.PrepareRequest(HttpClient.Sotrudnik, "Scan", main.CurrentForm, dorLong, mas2);
            if (HttpClient.SendGetData(ref dorLong))
            {
                mas = JsonConvert.DeserializeObject<String[]>(dorLong);

            }
            else
            {
                MessageBox.Show(PrepareErrorText(dorLong), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Text = Title;
                return;
            }

            this.Text = Title;


            // Applied through UpdateCont, so a question in a Scan reply gets the follow-up request
            // that carries the scanned code.
            UpdateCont(mas, "Scan");
        }

        /// <summary>
        /// Returns the slot of the table whose name matches exactly, with case counted, or -1 when
        /// the first null slot is reached before a match.
        /// </summary>
        private Int32 FindNumberTable(String TableName)
        {
            Int32 result = -1;
            foreach (DataTable itemDT in unTable)
            {
                result++;
                if (itemDT == null)
                    return -1;
                if (itemDT.TableName == TableName)
                    return result;

            }
            return result;
        }

        /// <summary>
        /// Returns the name of the first table whose name appears inside ButtonName after its first
        /// character. For "SaveGrid1", "Grid1" is found at index 4 and returned, but "Grid1Save"
        /// has it at index 0 and does not match.
        /// </summary>
        private String AllRowsButton(String ButtonName)
        {
            foreach (DataTable itemDT in unTable)
            {
                if (itemDT == null)
                    return null;
                if (ButtonName.IndexOf(itemDT.TableName) > 0)
                    return itemDT.TableName;
            }
            return null;
        }

        /// <summary>
        /// The form's BindingContext gives the currency manager for the grid's DataView. Its
        /// current DataRowView yields the underlying DataRow, whose index in the table is returned
        /// even when a filter changes the grid's row positions.
        /// </summary>
        private Int32 FindCurrenRowIndex(MyDataGrid DG, DataTable DT)
        {
            System.Data.DataRow currentRow;
            currentRow = ((System.Data.DataRowView)this.BindingContext[DG.DataSource,
            DG.DataMember].Current).Row;
            return DT.Rows.IndexOf(currentRow);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer components container when called from Dispose, then lets the base
        /// form release the rest.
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

        /// <summary>
        /// Sets up the fixed scan strip: the barcode box, the Scan button and the button that lists
        /// control values, grouped at the top of the form. A "form" row in CreateControls later
        /// widens the group and the Scan button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkForm));
            this.textBoxWithBarCode = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.openValuesOfControls = new System.Windows.Forms.Button();
            this.buttonEventScan = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxWithBarCode
            // 
            this.textBoxWithBarCode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.textBoxWithBarCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxWithBarCode.Location = new System.Drawing.Point(4, 11);
            this.textBoxWithBarCode.Name = "textBoxWithBarCode";
            this.textBoxWithBarCode.Size = new System.Drawing.Size(128, 20);
            this.textBoxWithBarCode.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.openValuesOfControls);
            this.groupBox1.Controls.Add(this.textBoxWithBarCode);
            this.groupBox1.Controls.Add(this.buttonEventScan);
            this.groupBox1.Location = new System.Drawing.Point(0, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(282, 39);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // openValuesOfControls
            // 
            this.openValuesOfControls.BackgroundImage = global::Debbuger.Properties.Resources.list2;
            this.openValuesOfControls.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.openValuesOfControls.FlatAppearance.BorderSize = 2;
            this.openValuesOfControls.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openValuesOfControls.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.openValuesOfControls.ForeColor = System.Drawing.Color.Maroon;
            this.openValuesOfControls.Location = new System.Drawing.Point(239, 6);
            this.openValuesOfControls.Name = "openValuesOfControls";
            this.openValuesOfControls.Size = new System.Drawing.Size(40, 33);
            this.openValuesOfControls.TabIndex = 3;
            this.openValuesOfControls.UseVisualStyleBackColor = true;
            this.openValuesOfControls.Click += new System.EventHandler(this.openValuesOfControls_Click);
            //
            // buttonEventScan
            // 
            this.buttonEventScan.BackColor = System.Drawing.Color.Gold;
            this.buttonEventScan.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEventScan.BackgroundImage")));
            this.buttonEventScan.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEventScan.FlatAppearance.BorderColor = System.Drawing.Color.Maroon;
            this.buttonEventScan.FlatAppearance.BorderSize = 2;
            this.buttonEventScan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEventScan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonEventScan.ForeColor = System.Drawing.Color.Maroon;
            this.buttonEventScan.Location = new System.Drawing.Point(138, 4);
            this.buttonEventScan.Name = "buttonEventScan";
            this.buttonEventScan.Size = new System.Drawing.Size(98, 36);
            this.buttonEventScan.TabIndex = 1;
            this.buttonEventScan.Text = "Scan";
            this.buttonEventScan.UseVisualStyleBackColor = false;
            this.buttonEventScan.Click += new System.EventHandler(this.buttonEventScan_Click);
            // 
            // WorkForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.ClientSize = new System.Drawing.Size(286, 308);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkForm";
            this.Text = "WorkForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WorkForm_Closing);
            this.Load += new System.EventHandler(this.WorkForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void WorkForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Clicking the Scan button sends the current contents of the barcode box.
        /// </summary>
        private void buttonEventScan_Click(object sender, EventArgs e)
        {
            Scan();
        }

        /// <summary>
        /// Load runs after the constructor, so the size saved in application settings overrides any
        /// size set by a "form" row. After that, the initial "Load" request is sent. Its reply is
        /// applied through UpdateCont, so it can ask a question as well.
        /// </summary>
        private void WorkForm_Load(object sender, EventArgs e)
        {
            // Подгружаем размеры окна из прошлого сеанса
            int width = Convert.ToInt32(Properties.Settings.Default.WidthForm);
            int height = Convert.ToInt32(Properties.Settings.Default.HightForm);
            // The height is set 10 pixels below the stored value, and the width is used as stored.
            this.Height = height - 10;
            this.Width = width;

            String[] mas;
            String[] mas2;
            mas2 = _GetControls(false, "", "Load", "");
            String Title = this.Text;
            this.Text = "Запрос к серверу";
            String dorLong = HttpClient.PrepareRequest(HttpClient.Sotrudnik, "Load", main.CurrentForm, "empty", mas2);
            if (HttpClient.SendGetData(ref dorLong))
            {
                mas = JsonConvert.DeserializeObject<String[]>(dorLong);
                UpdateCont(mas, "Load");
            }
            else
            {
                this.Text = Title;
                MessageBox.Show(PrepareErrorText(dorLong) + " Открытие операции невозможно!", "Ошибка", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
                // The flag is set before the form is closed, so anything checking ErrorLoad sees
                // the failure.
                this.ErrorLoad = true;
                // BeginInvoke posts Close to run after the Load handler returns, instead of
                // closing the form while it is still loading.
                this.BeginInvoke(new MethodInvoker(this.Close));
                return;
            }
            this.Text = Title;

        }

        /// <summary>
        /// Shows the entries _GetControls would send, one per line, stopping at the first null
        /// slot. An empty event name matches no grid name, so grids show only their current row.
        /// </summary>
        private void openValuesOfControls_Click(object sender, EventArgs e)
        {
            String[] mas;
            String stroka = "";
            mas = _GetControls(false, "", "", "");
            for (int i = 0; i < mas.Length; i++)
            {
                if (mas[i] == null)
                    break;
                stroka = stroka + mas[i] + "\n";
            }
            MessageBox.Show(stroka, "Список значений элементов");
        }
    }
}
