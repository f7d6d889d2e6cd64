/*
 * Lists the operations that the server returns and opens a work form for the one chosen. The
 * constructor builds two shared static tables; main_Load sizes the form from settings, requests
 * "GetOperations" and fills the list, exiting the application if the request fails. Pressing Enter
 * or clicking the list calls GoToWorkForm, which requests "GetForm" for the selected operation,
 * splits each returned entry into a row of TableWithCodes and opens WorkForm as an MDI child when
 * rows exist. CreateControls turns those rows into positioned controls on a given form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Newtonsoft.Json;

namespace Debbuger
{
	public class main : System.Windows.Forms.Form
	{
        /// <summary>
        /// Static so other forms can read them; Report sizes itself from these after main_Load sets
        /// them.
        /// </summary>
        internal static Int32 HeightForm = 0;
        internal static Int32 WidthForm = 0;
        internal static DataTable TableOfSettings;
        /// <summary>
        /// One row per widget of the current operation's form, refilled on every GoToWorkForm call.
        /// </summary>
        internal static DataTable TableWithCodes;
		internal static string CodeOfProgamm="";
		internal static bool LegalCode = false;
		internal static int CounOfPermitIvents = 0;
		internal static bool PermanentConnection = false;
        /// <summary>
        /// Name of the operation last chosen in the list.
        /// </summary>
        internal static string CurrentForm = "";
        public class RootObject
        {
            public string eng_trans { get; set; }
        }
        internal static string IDDevice = "";
        private System.Windows.Forms.ListBox listBox1;
		private System.ComponentModel.IContainer components;

		public main()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            TableOfSettings=new DataTable();
            TableOfSettings.TableName = "TableOfSettings";
            TableOfSettings.Columns.Add(new DataColumn("set", typeof(String)));
            TableOfSettings.Columns.Add(new DataColumn("set1", typeof(Boolean)));

            // Fifteen string columns whose order must match the positional indexes GoToWorkForm
            // writes; adding or reordering columns changes which field lands where.
            TableWithCodes=new DataTable();
            TableWithCodes.Columns.Add(new DataColumn("TypeElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("NameElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("HeightElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("WightElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("TopElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("LeftElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("TextElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("EnabledElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("VisibleElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("FontElement", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("TextColor", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("IsNumber", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("SkipOnInput", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("BackColor", typeof(String)));
            TableWithCodes.Columns.Add(new DataColumn("JoinColumnsCount", typeof(String)));
        }

        private void main_Load(object sender, System.EventArgs e)
        {
            // Convert.ToInt32 throws if a setting is not numeric text.
            WidthForm = Convert.ToInt32(Debbuger.Properties.Settings.Default.WidthForm);
            HeightForm = Convert.ToInt32(Debbuger.Properties.Settings.Default.HightForm);
            // The form is 10 pixels shorter than the setting and the list 20 pixels shorter than
            // the form.
            this.Height = HeightForm - 10;
            this.Width = WidthForm;
            listBox1.Height = this.Height - 20;
            listBox1.Width = WidthForm - 10;

            string Answer = "Пусто";
            // Answer holds the prepared request; after SendGetData it is read as the reply or as
            // the error text to show.
            Answer = HttpClient.PrepareRequest(HttpClient.Sotrudnik, "GetOperations", "empty", "", null);
            if (HttpClient.SendGetData(ref Answer))
            {
                // The reply is expected to be a JSON array of strings.
                string[] OperationItems = JsonConvert.DeserializeObject<string[]>(Answer);
                foreach (string operation in OperationItems)
                {
                    // Null entries and the "OperationsList" marker are not offered as operations.
                    if (operation != null && operation != "OperationsList")
                    {
                        listBox1.Items.Add(operation);
                    }
                }
                if (listBox1.Items.Count > 0)//Если есть хотя бы 1 операция то выбираем ее
                {
                    listBox1.SelectedIndex = 0;
                }
            }
            else
            {
                // On failure the reply is shown, the socket is closed and the application exits;
                // the return stops anything further in this handler.
                MessageBox.Show(Answer);
                CloseApplication();
                System.Windows.Forms.Application.Exit();
                return;
            }
        }
		
		private void CloseApplication()
		{
			//Закрыть соединение с сервером
			SocketC.CloseSocket();		
		}
		
		internal static string GetApplicationPath()
		{
			return System.Windows.Forms.Application.StartupPath;
		}

		/// <summary>
		/// Closing the form also closes the server connection.
		/// </summary>
		private void main_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CloseApplication();
		}
        private void GoToWorkForm()
        {
            int ItemInAllSelectedIndex = listBox1.SelectedIndex;

            if (ItemInAllSelectedIndex == (-1))
                return; //Nothing selected
            string Answer = "empty";
            // CurrentForm is set before the request, so it names the chosen operation even when
            // the request fails.
            CurrentForm = listBox1.Items[ItemInAllSelectedIndex].ToString();
            // Rows of the previously opened operation are dropped so they do not mix with the new
            // ones.
            TableWithCodes.Clear();
            Answer = HttpClient.PrepareRequest(HttpClient.Sotrudnik, "GetForm", CurrentForm, "", null);

            if (HttpClient.SendGetData(ref Answer))
            {
                string[] joinedForm = JsonConvert.DeserializeObject<string[]>(Answer);
                foreach (string joined in joinedForm)
                {
                    if (joined != null)
                    {
                        // Each entry needs at least 15 ';'-separated fields, otherwise indexing
                        // throws IndexOutOfRangeException; any extra fields are ignored.
                        string[] WidgetProperties = joined.Split(';');
                        DataRow rw = TableWithCodes.NewRow();
                        rw[0] = WidgetProperties[0];//TypeElement
                        rw[1] = WidgetProperties[1];//NameElement
                        rw[2] = WidgetProperties[2];//HeightElement
                        rw[3] = WidgetProperties[3];//WightElement
                        rw[4] = WidgetProperties[4];//TopElement
                        rw[5] = WidgetProperties[5];//LeftElement
                        rw[6] = WidgetProperties[6];//TextElement
                        rw[7] = WidgetProperties[7];//EnabledElement
                        rw[8] = WidgetProperties[8];//VisibleElement
                        rw[9] = WidgetProperties[9];//FontElement
                        rw[10] = WidgetProperties[10];//TextColor
                        rw[11] = WidgetProperties[11];//IsNumber
                        rw[12] = WidgetProperties[12];//SkipOnInput
                        rw[13] = WidgetProperties[13];//BackColor
                        rw[14] = WidgetProperties[14];//JoinColumnsCount
                        TableWithCodes.Rows.Add(rw);
                    }
                }                
                // No form is opened when the reply yields no widget rows.
                if (TableWithCodes.Rows.Count > 0)
                {
                    WorkForm k = new WorkForm();
                    k.MdiParent = Form1.Ssil;
                    k.Show();
                }
            }
            else
            {
                MessageBox.Show(Answer);
            }
        }
        private void listBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                GoToWorkForm();
            }
        }


        /// <summary>
        /// Type names are matched case-sensitively with the exact casing listed, unknown types are
        /// skipped, and only buttons get a click handler.
        /// </summary>
        private void CreateControls(System.Windows.Forms.Form TestForm)
		{			
			foreach(DataRow r in TableWithCodes.Rows)
			{
				Control c=null;
                switch(r["TypeElement"].ToString())			
				{
					case "button":
						c=new Button();
                        c.Click += new EventHandler(ctrl_Click);
					break;
						
					case "Label":					
						c=new Label();
					break;
							
					case "dateTimePicker":					
						c=new DateTimePicker();
					break;
					
					case "TextBox":					
						c=new TextBox();
					break;
					
					case "checkBox":					
						c=new CheckBox();
					break;
					
					case "comboBox":					
						c=new ComboBox();
					break;
					
					default:
						c=null;
						break;				
				}
				
				if(c!=null)
				{
					CreateControlsMain(r,c);
					TestForm.Controls.Add(c);
				}
				
			}
		}
		private void CreateControlsMain(DataRow r, Control ctrl)
		{
			// Position and size are parsed from the string columns; non-numeric text throws
			// FormatException.
			ctrl.Left=Convert.ToInt32(r["LeftElement"]);
			ctrl.Top=Convert.ToInt32(r["TopElement"]);
			ctrl.Width=Convert.ToInt32(r["WightElement"]);
			ctrl.Height=Convert.ToInt32(r["HeightElement"]);;
			ctrl.Text=Convert.ToString(r["TextElement"]);
			ctrl.Name=Convert.ToString(r["NameElement"]);
		}
		
		/// <summary>
		/// Buttons other than butEnter show their own name and text; butEnter shows the text of its
		/// sibling control named txtMain.
		/// </summary>
		private void ctrl_Click(object sender, System.EventArgs e)
		{
            Button b1=sender as Button;
            if (b1.Name !="butEnter")
            {
                MessageBox.Show("Имя кнопки: " + b1.Name + Environment.NewLine + "Значение: " + b1.Text);
                return;
            }
			MessageBox.Show(GetControl(b1.Parent, "txtMain").Text);
		}
		
		/// <summary>
		/// Searches only the direct children of source, compares names ignoring case, returns the
		/// first match and null when none matches.
		/// </summary>
		private Control GetControl(Control source, string name)
        {
            foreach (Control c in source.Controls)
            {
                if (c.Name.ToLower() == name.ToLower())
                {
                    return c;
                }			
            }
            return null;
		}

		/// <summary>
		/// A mouse click on the list opens the selected operation, as Enter does.
		/// </summary>
		private void listBox1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GoToWorkForm();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(main));
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.listBox1.ForeColor = System.Drawing.Color.Purple;
			this.listBox1.ItemHeight = 25;
			this.listBox1.Location = new System.Drawing.Point(0, 0);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(240, 229);
			this.listBox1.TabIndex = 0;
			this.listBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseClick);
			this.listBox1.KeyDown += new KeyEventHandler(this.listBox1_KeyDown);

			// 
			// main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.ClientSize = new System.Drawing.Size(240, 265);
			this.Controls.Add(this.listBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "main";
			this.Text = "Список операций";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.main_Closing_1);
			this.Load += new System.EventHandler(this.main_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
