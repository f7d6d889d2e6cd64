// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI): the controls 005_obdazoidad uses, each
// built on the matching WinForms control, with the members the program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    public enum ScrollState { AutoHide, AlwaysHide, AlwaysShow }
    public enum MaskType { None, DateTime, Numeric, Standard, Regex, IP, EMail, TimeSpan }
    public enum TreeLineStyle { Solid, Dot, Dash, DashDot, DashDotDot }
    public enum StripViewButtons { None, Scroll, Close, ItemList, All }
    public enum StripViewNewItemVisibility { Hidden, Front, End }
    public enum CheckBoxesAlignment { Left, Right }
    public enum BestFitColumnMode { None, AllCells, DisplayedCells, HeaderCells, DisplayedDataCells }
    public enum SizingMode { None, RowsOnly, ColumnsOnly, RowsAndColumns, UpDownAndRightBottom }
    public enum ExpandMode { Single, Multiple }
    public enum DayNameFormat { Full, Short, FirstLetter, FirstTwoLetters, Shortest }
    public enum AlertScreenPosition { None, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight, Center, Manual }
    public enum RadDropDownStyle { DropDown, DropDownList }
    public enum GridViewSelectionMode { FullRowSelect, CellSelect }

    public class RadForm : Form, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public RadForm() { FormElement = new RadFormElement(this); }
        public string ThemeName { get; set; }
        public RadFormElement FormElement { get; }
        public RootRadElement RootElement { get; } = new RootRadElement();
    }

    public class RadButton : Button, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public RadButton() { ButtonElement = new RadButtonElement(this); }
        public string ThemeName { get; set; }
        public RadButtonElement ButtonElement { get; }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
    }
    public class RadButtonElement : RadItem
    {
        internal RadButtonElement(Control host) : base(host) { }
        public RadElement ImagePrimitive { get; } = new RadElement();
    }

    public class RadLabel : Label, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public string ThemeName { get; set; }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public bool TextWrap { get; set; }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public RadTextBox() { TextBoxElement = new RadTextBoxElement(this); }
        public RadTextBoxElement TextBoxElement { get; }
        public string ThemeName { get; set; }
        public string NullText { get; set; }
    }

    public class RadMaskedEditBox : MaskedTextBox
    {
        public string ThemeName { get; set; }
        public string NullText { get; set; }
        public object Value { get { return Text; } set { Text = Convert.ToString(value); } }
        // With MaskType.Numeric the mask is a number format ("D", "N2"), not an input mask: the text is left free.
        MaskType maskType;
        string mask = "";
        public MaskType MaskType { get { return maskType; } set { maskType = value; base.Mask = value == MaskType.Numeric ? "" : mask; } }
        public new string Mask { get { return mask; } set { mask = value ?? ""; base.Mask = maskType == MaskType.Numeric ? "" : mask; } }
    }

    public class RadTextBoxElement : RadItem
    {
        internal RadTextBoxElement(Control host) : base(host) { TextBoxItem = new RadElement(host); }
        public RadElement TextBoxItem { get; }
    }

    public class RadSpinEditor : NumericUpDown
    {
        public RadSpinEditor() { SpinElement = new RadTextBoxElement(this); }
        public string ThemeName { get; set; }
        public RadTextBoxElement SpinElement { get; }
        public HorizontalAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public bool ShowUpDownButtons { get; set; } = true;
    }

    public class RadPanel : Panel
    {
        public string ThemeName { get; set; }
        public RadPanelElement PanelElement { get; } = new RadPanelElement();
    }
    public class RadPanelElement : RadItem { public RadElement PanelBorder { get; } = new RadElement(); }

    public class RadScrollablePanel : Panel
    {
        public RadScrollablePanel() { AutoScroll = true; }
        public Panel PanelContainer { get { return this; } }
        public string ThemeName { get; set; }
        public ScrollState VerticalScrollBarState { get; set; }
        public ScrollState HorizontalScrollBarState { get; set; }
    }

    public class RadGroupBox : GroupBox
    {
        public string ThemeName { get; set; }
        public string HeaderText { get { return Text; } set { Text = value; } }
    }

    public class RadCheckBox : CheckBox
    {
        public string ThemeName { get; set; }
        public ToggleState ToggleState
        {
            get { return CheckState == CheckState.Checked ? ToggleState.On : CheckState == CheckState.Indeterminate ? ToggleState.Indeterminate : ToggleState.Off; }
            set { CheckState = value == ToggleState.On ? CheckState.Checked : value == ToggleState.Indeterminate ? CheckState.Indeterminate : CheckState.Unchecked; }
        }
        public bool IsChecked { get { return Checked; } set { Checked = value; } }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public ContentAlignment CheckAlignment { get { return CheckAlign; } set { CheckAlign = value; } }
    }

    public class RadRadioButton : RadioButton
    {
        public string ThemeName { get; set; }
        public ToggleState ToggleState { get { return Checked ? ToggleState.On : ToggleState.Off; } set { Checked = value == ToggleState.On; } }
        public bool IsChecked { get { return Checked; } set { Checked = value; } }
        public CheckState CheckState { get { return Checked ? CheckState.Checked : CheckState.Unchecked; } set { Checked = value == CheckState.Checked; } }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
    }

    /// <summary>Date picker; a null value shows the picker unchecked.</summary>
    public class RadDateTimePicker : DateTimePicker
    {
        public RadDateTimePicker() { DateTimePickerElement = new RadDateTimePickerElement(); }
        public string ThemeName { get; set; }
        public string NullText { get; set; }
        public RadDateTimePickerElement DateTimePickerElement { get; }
        public DateTime? NullableValue
        {
            get { return ShowCheckBox && !Checked ? (DateTime?)null : Value; }
            set { if (value == null) SetToNullValue(); else { Checked = true; Value = value.Value; } }
        }
        public void SetToNullValue() { ShowCheckBox = true; Checked = false; }
        /// <summary>Text sets the date read in the current culture, as the WinForms picker does (Mono's reads only its display format).</summary>
        public override string Text
        {
            get { return base.Text; }
            set { if (string.IsNullOrEmpty(value)) base.Text = value; else Value = DateTime.Parse(value, System.Globalization.CultureInfo.CurrentCulture); }
        }
    }
    public class RadDateTimePickerElement : RadItem { public RadElement CurrentBehavior { get; } = new RadDateTimePickerCalendar(); }
    public class RadDateTimePickerCalendar : RadElement
    {
        public bool ShowTimePicker { get; set; }
        public Size DropDownMinSize { get; set; }
    }

    public class RadTimePicker : DateTimePicker
    {
        public RadTimePicker() { Format = DateTimePickerFormat.Time; ShowUpDown = true; }
        public string ThemeName { get; set; }
        public string NullText { get; set; }
        public int Step { get; set; }
        public DateTime MinValue { get { return MinDate; } set { MinDate = value; } }
        public DateTime MaxValue { get { return MaxDate; } set { MaxDate = value; } }
    }

    public class RadPictureBox : PictureBox
    {
        public string ThemeName { get; set; }
        public bool ShowItemToolTips { get; set; }
        public RadElement PictureBoxElement { get; } = new RadElement();
        public RadImageLayout ImageLayout { get { return (RadImageLayout)(int)SizeMode; } set { SizeMode = (PictureBoxSizeMode)(int)value; } }
        public ContentAlignment ImageAlignment { get; set; }
    }
    public enum RadImageLayout { None = 0, Stretch = 1, Center = 3, Zoom = 4 }

    /// <summary>Progress bar with the two values of the Telerik bar: Value1 is the bar, Value2 the
    /// second indicator.</summary>
    public class RadProgressBar : ProgressBar, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public string ThemeName { get; set; }
        public int Value1 { get { return Value; } set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
        public int Value2 { get; set; }
        public bool ShowProgressIndicators { get; set; }
    }

    /// <summary>Progress bar inside a status strip, with its text beside it.</summary>
    public class RadProgressBarElement : RadItem
    {
        internal readonly ToolStripProgressBar Bar = new ToolStripProgressBar();
        internal readonly ToolStripStatusLabel Label = new ToolStripStatusLabel();
        public int Minimum { get { return Bar.Minimum; } set { Bar.Minimum = value; } }
        public int Maximum { get { return Bar.Maximum; } set { Bar.Maximum = value; } }
        public int Value1 { get { return Bar.Value; } set { Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, value)); } }
        public int Value2 { get; set; }
        public new string Text { get { return Label.Text; } set { Label.Text = value; } }
        public new Font Font { get { return Label.Font; } set { Label.Font = value; } }
        public new Size Size { get { return Bar.Size; } set { Bar.AutoSize = false; Bar.Size = value; } }
        public Orientation TextOrientation { get; set; }
    }

    /// <summary>The items of a status strip.</summary>
    public class RadItemOwnerCollection : List<RadItem>
    {
        readonly ToolStrip strip;
        internal RadItemOwnerCollection(ToolStrip strip) { this.strip = strip; }
        public new void Add(RadItem item) { base.Add(item); if (item is RadProgressBarElement p) { strip.Items.Add(p.Bar); strip.Items.Add(p.Label); } }
        public new void AddRange(IEnumerable<RadItem> items) { foreach (var i in items) Add(i); }
    }

    public class RadSeparator : Label
    {
        public RadSeparator() { AutoSize = false; Height = 2; BorderStyle = BorderStyle.Fixed3D; }
        public string ThemeName { get; set; }
        public Orientation Orientation { get; set; }
    }

    public class RadCalendar : MonthCalendar
    {
        public string ThemeName { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowRowHeaders { get; set; }
        public bool ShowViewSelector { get; set; }
        public bool ShowNavigationButtons { get; set; }
        public bool ShowFastNavigationButtons { get; set; }
        public string TitleFormat { get; set; }
        public Orientation Orientation { get; set; }
        public int HeaderHeight { get; set; }
        public int HeaderWidth { get; set; }
        public bool AllowMultipleSelect { get { return MaxSelectionCount > 1; } set { MaxSelectionCount = value ? 31 : 1; } }
        public bool ShowFooter { get { return ShowToday; } set { ShowToday = value; } }
        public DayNameFormat DayNameFormat { get; set; }
        public bool AllowMultipleView { get; set; }
        public int MultiViewColumns { get; set; }
        public int MultiViewRows { get; set; }
        public System.Globalization.CultureInfo Culture { get; set; }
        public RadElement TodayButton { get; } = new RadElement();
        public RadElement ClearButton { get; } = new RadElement();
    }

    public class RadToolTip : ToolTip
    {
        /// <summary>Shows the text by the mouse for the given time.</summary>
        public void Show(string text, int duration)
        {
            var owner = Form.ActiveForm;
            if (owner != null) Show(text, owner, owner.PointToClient(Cursor.Position), duration);
        }
    }

    public class RadContextMenu : ContextMenuStrip { }

    public class RadStatusStrip : StatusStrip
    {
        public RadStatusStrip() { Items = new RadItemOwnerCollection(this); }
        public string ThemeName { get; set; }
        public new RadItemOwnerCollection Items { get; }
    }
}
