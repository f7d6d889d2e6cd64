using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Spire.DorveLioer.Forms;


[ToolboxItem(false)]
internal class SearchPanel : Panel
{
	private Label TextLable;
	private TextBox FindTextBox;
	private Button PrevButton;
	private Button NextButton;
	private Label CurrentPositionLable;
	private GroupBox searchOption;
	private CheckBox caseCheckBox;
	private GroupBox groupBox;
	private DocDocumentViewer dorveLioer;
	public SearchPanel()
	{
		InitializeComponent();
		this.FindTextBox.Focus();
		this.CurrentPositionLable.Visible = false;
	}

	public SearchPanel( DocDocumentViewer doc )
	{
		InitializeComponent();
		this.dorveLioer = doc;
		this.FindTextBox.Focus();
		this.dorveLioer.FoundCharEvent += new FoundCharEventHandler(OnFoundCharEvent);
		this.CurrentPositionLable.Visible = false;
	}

	private void CloseSearchPanelEvent( object sender, System.ComponentModel.CancelEventArgs e )
	{
		if ( this.dorveLioer != null )
		{
			this.dorveLioer.ForbiddenRestore();
		}
	}
	
	private void OnFoundCharEvent( object sender, EventArgs e )
	{
		for ( ; ; )
		{
			if ( this.dorveLioer.SearchStringList.StringPosition.Count > 0 )
			{
				if ( this.dorveLioer.CurrSearchPosition == -1 )
				{
					this.dorveLioer.OpenView( this.dorveLioer.SearchStringList.StringPosition[0].PageNum, this.dorveLioer.SearchStringList.StringPosition[0].Bounds );
					
					this.dorveLioer.CurrSearchPosition = 0;
				}
				else
				{
					break;
				}
			}
			else
			{
				break;
			}
		}
	}

	private void InitializeComponent()
	{
		this.searchOption = new System.Windows.Forms.GroupBox();


		/*************Lable "TextLable"************************/
		this.TextLable = new System.Windows.Forms.Label();
		this.TextLable.Location = new System.Drawing.Point(4, 20);
		this.TextLable.Height = 23;
		this.TextLable.Width = 70;
		this.TextLable.Text = "FindText:";

		this.searchOption.Controls.Add(this.TextLable);

		/*************Lable "CurrentPositionLable"************************/
		this.CurrentPositionLable = new System.Windows.Forms.Label();
		this.CurrentPositionLable.Location = new System.Drawing.Point(77, 37);
		this.CurrentPositionLable.Height = 23;
		this.CurrentPositionLable.AutoSize = true;
		this.CurrentPositionLable.Text = "in process,please wait。。。";

		this.searchOption.Controls.Add(this.CurrentPositionLable);

		

		/*************TextBox "FindTextBox"************************/
		this.FindTextBox = new System.Windows.Forms.TextBox();
		this.FindTextBox.Location = new System.Drawing.Point(76, 12);
		this.FindTextBox.Height = 23;
		this.FindTextBox.Width   = 390;

		this.searchOption.Controls.Add(this.FindTextBox);

		/*************Button "PrevButton"************************/
		this.PrevButton = new System.Windows.Forms.Button();
		this.PrevButton.Location = new System.Drawing.Point(290, 59);
		this.PrevButton.Height = 23;
		this.PrevButton.Width = 80;
		this.PrevButton.Text = "Previous";
		this.PrevButton.Click += new EventHandler(GotoNext);

		this.searchOption.Controls.Add(this.PrevButton);


		/*************Button "NextButton"************************/
		this.NextButton = new System.Windows.Forms.Button();
		this.NextButton.Location = new System.Drawing.Point(375, 59);
		this.NextButton.Height = 23;
		this.NextButton.Width = 80;
		this.NextButton.Text = "Next";
		this.NextButton.Click += new EventHandler(DoSearch);

		this.searchOption.Controls.Add(this.NextButton);


		/*************groupBox "groupBox"************************/
		this.groupBox = new System.Windows.Forms.GroupBox();
		this.groupBox.Location = new System.Drawing.Point(10, 90);
		this.groupBox.Height = 65;
		this.groupBox.Width  = 463;
		this.groupBox.Text = "";
	
		this.searchOption.Controls.Add(this.groupBox);

		/*************CheckBox "caseCheckBox"************************/
		this.caseCheckBox = new System.Windows.Forms.CheckBox();
		this.caseCheckBox.Location = new System.Drawing.Point(12, 15);
		this.caseCheckBox.Height = 16;
		this.caseCheckBox.Width = 100;
		this.caseCheckBox.AutoSize = true;
		this.caseCheckBox.Text = "Ignore Case";
		this.caseCheckBox.Click += new EventHandler(ShowCurrentResultPosition);
		this.groupBox.Controls.Add(this.caseCheckBox);


		/*************SearchPanel************************/
		this.searchOption.Location = new System.Drawing.Point(5, 5);
		this.searchOption.Width = 480;
		this.searchOption.Height = 170;

		this.Width = 490;
		this.Height = 180;


		this.Controls.Add(this.searchOption);
	}

	public string GetSearchText()
	{
		return this.FindTextBox.Text;
	}

	public void SetSearchText(string value)
	{
		this.FindTextBox.Text = value;
	}

	public bool GetHighlightEnabled()
	{
		return this.caseCheckBox.Checked;
	}

	public void SetHighlightEnabled(bool value)
	{
		this.caseCheckBox.Checked = value;
		ShowCurrentResultPosition();
	}

	public DocDocumentViewer GetDocumentViewer()
	{
		return this.dorveLioer;
	}

	public void SetDocumentViewer(DocDocumentViewer value)
	{
		this.dorveLioer = value;
		this.dorveLioer.FoundCharEvent += new FoundCharEventHandler(OnFoundCharEvent);
	}

	void ShowCurrentResultPosition(object sender, EventArgs e)
	{
		this.ShowCurrentResultPosition();
	}
	void ShowCurrentResultPosition()
	{
		string str = "in process,please wait。。。";
		if ( this.caseCheckBox.Checked )
		{
			string text = this.CurrentPositionLable.Text;
			text = text.Replace( str, "" );
			text += str;
			this.CurrentPositionLable.Text = text;
			this.CurrentPositionLable.Visible = true;
			return;
		}
		else
		{
			string text = this.CurrentPositionLable.Text;
			text = text.Replace( str, "" );
			this.CurrentPositionLable.Text = text;
			this.CurrentPositionLable.Visible = false;
		}
	}

	void DoSearch(object sender, EventArgs e)
	{
		this.dorveLioer.SearchStringList = new SearchStringStruct();
	}

	void GotoNext( object sender, EventArgs e )
	{
		this.GetDocumentViewer().Search( this.FindTextBox.Text, this.caseCheckBox.Checked );
	}
}

[System.Diagnostics.DebuggerNonUserCode]
[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal class Resources2
{
	private static global::System.Resources.ResourceManager resourceMan;

	private static global::System.Globalization.CultureInfo resourceCulture;

	internal Resources2()
	{
	}

	internal static global::System.Resources.ResourceManager GetResourceManager()
	{
		if (ReferenceEquals(resourceMan, null))
		{
			global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("Resources2", typeof(Resources2).Assembly);
			resourceMan = resourceManager;
		}
		return resourceMan;
	}

	internal static global::System.Globalization.CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(global::System.Globalization.CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static byte[] GetBytesResource10A()
	{
		return (byte[])GetResourceManager().GetObject("BytesResource10A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource13()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource13", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource15A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource15A", resourceCulture);
	}

	internal static byte[] GetBytesResource0()
	{
		return (byte[])GetResourceManager().GetObject("BytesResource0", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource16()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource16", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource15B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource15B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource8A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource8A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource10B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource10B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource19A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource19A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource4A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource4A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource18()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource18", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource10C()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource10C", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource10D()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource10D", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource8B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource8B", resourceCulture);
	}

	internal static byte[] GetBytesResource6()
	{
		return (byte[])GetResourceManager().GetObject("BytesResource6", resourceCulture);
	}

	internal static byte[] GetBytesResource14()
	{
		return (byte[])GetResourceManager().GetObject("BytesResource14", resourceCulture);
	}

	internal static global::System.Drawing.Icon GetIconResource4()
	{
		return (global::System.Drawing.Icon)GetResourceManager().GetObject("IconResource4", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource7()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource7", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource12A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource12A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource12B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource12B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource6A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource6A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource19B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource19B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource6B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource6B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource4B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource4B", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource3A()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource3A", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource19C()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource19C", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource4C()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource4C", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource2()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource2", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource10E()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource10E", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource10F()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource10F", resourceCulture);
	}

	internal static global::System.Drawing.Bitmap GetBitmapResource3B()
	{
		return (global::System.Drawing.Bitmap)GetResourceManager().GetObject("BitmapResource3B", resourceCulture);
	}
}
