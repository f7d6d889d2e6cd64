// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI): drop-down lists, list controls, tree view,
// menu and page view, built on the WinForms ComboBox, ListBox, TreeView, MenuStrip and TabControl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int position) { Position = position; }
        public int Position { get; }
    }
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}

namespace Telerik.WinControls.UI
{
    /// <summary>An item of a list: text, value and any tag.</summary>
    public class RadListDataItem
    {
        public RadListDataItem() { }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
        public object Tag { get; set; }
        public bool Selected { get; set; }
        public bool Enabled { get; set; } = true;
        public object DataBoundItem { get; set; }
        public Image Image { get; set; }
        public bool Checked { get; set; }
        public Telerik.WinControls.Enumerations.ToggleState CheckState
        {
            get { return Checked ? Telerik.WinControls.Enumerations.ToggleState.On : Telerik.WinControls.Enumerations.ToggleState.Off; }
            set { Checked = value == Telerik.WinControls.Enumerations.ToggleState.On; }
        }
        public override string ToString() { return Text; }
    }

    /// <summary>The items of a list control seen as <see cref="RadListDataItem"/>: bound rows are
    /// read through the control's display and value members, and the selection and check marks
    /// of the control are read into each item.</summary>
    public class RadListDataItemCollection : IEnumerable<RadListDataItem>
    {
        readonly IList inner;
        readonly Func<object, RadListDataItem> wrap;
        readonly Action<int, RadListDataItem> sync;
        internal RadListDataItemCollection(IList inner, Func<object, RadListDataItem> wrap, Action<int, RadListDataItem> sync) { this.inner = inner; this.wrap = wrap; this.sync = sync; }
        public int Count { get { return inner.Count; } }
        public RadListDataItem this[int i]
        {
            get { var it = inner[i] as RadListDataItem ?? wrap(inner[i]); sync?.Invoke(i, it); return it; }
        }
        public void Add(RadListDataItem item) { inner.Add(item); }
        public void Add(string text) { inner.Add(new RadListDataItem(text)); }
        public void AddRange(IEnumerable<RadListDataItem> items) { foreach (var i in items) inner.Add(i); }
        public void Insert(int index, RadListDataItem item) { inner.Insert(index, item); }
        public void Remove(RadListDataItem item) { inner.Remove(item); }
        public void RemoveAt(int index) { inner.RemoveAt(index); }
        public void Clear() { inner.Clear(); }
        public IEnumerator<RadListDataItem> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Drop-down list over a ComboBox; items are <see cref="RadListDataItem"/> or bound rows.</summary>
    public class RadDropDownList : ComboBox
    {
        public RadDropDownList() { base.DropDownStyle = ComboBoxStyle.DropDownList; base.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs(SelectedIndex)); }
        public string ThemeName { get; set; }
        public string NullText { get; set; }
        public new event PositionChangedEventHandler SelectedIndexChanged;
        /// <summary>An index past the items (such as 0 on an empty list) selects nothing new, as the list element does.</summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { if (value < base.Items.Count) base.SelectedIndex = value; }
        }
        public new RadDropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; }
            set { base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
        public new RadListDataItem SelectedItem
        {
            get { var o = base.SelectedItem; return o as RadListDataItem ?? (o == null ? null : new RadListDataItem(GetItemText(o), SelectedValue) { DataBoundItem = o }); }
            set { base.SelectedItem = value; }
        }
        public new object SelectedValue
        {
            get { var it = base.SelectedItem as RadListDataItem; return it != null ? it.Value : base.SelectedValue; }
            set
            {
                if (DataSource != null) { base.SelectedValue = value; return; }
                for (int i = 0; i < Items.Count; i++)
                    if (Items[i] is RadListDataItem d && Equals(Convert.ToString(d.Value), Convert.ToString(value))) { SelectedIndex = i; return; }
            }
        }
        public RadListElement ListElement { get; } = new RadListElement();
        public new RadListDataItemCollection Items
        {
            get { return new RadListDataItemCollection(base.Items, o => new RadListDataItem(GetItemText(o), FilterItemOnProperty(o, ValueMember)) { DataBoundItem = o }, (i, it) => it.Selected = i == SelectedIndex); }
        }
        /// <summary>Raised for each item drawn; the handlers set its font.</summary>
        public event VisualListItemFormattingEventHandler VisualListItemFormatting;
        protected override void OnDropDown(EventArgs e)
        {
            if (VisualListItemFormatting != null)
                VisualListItemFormatting(this, new VisualItemFormattingEventArgs(new RadElement(this)));
            base.OnDropDown(e);
        }
    }
    public delegate void VisualListItemFormattingEventHandler(object sender, VisualItemFormattingEventArgs args);

    public class RadCheckedDropDownList : RadDropDownList
    {
        public List<RadListDataItem> CheckedItems { get { return Items.Where(i => i.Checked).ToList(); } }
    }

    public class RadMultiColumnComboBox : RadDropDownList
    {
        public RadMultiColumnComboBoxElement MultiColumnComboBoxElement { get; } = new RadMultiColumnComboBoxElement();
        public bool AutoSizeDropDownToBestFit { get; set; }
    }
    public class RadMultiColumnComboBoxElement : RadItem
    {
        public SizingMode DropDownSizingMode { get; set; }
        public RadGridView EditorControl { get; } = new RadGridView();
    }

    /// <summary>Button that opens its items as a menu.</summary>
    public class RadDropDownButton : Button
    {
        readonly ContextMenuStrip menu = new ContextMenuStrip();
        public string ThemeName { get; set; }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public bool AutoScroll { get; set; }
        public ArrowDirection ArrowDirection { get; set; }
        public ToolStripItemCollection Items { get { return menu.Items; } }
        protected override void OnClick(EventArgs e) { base.OnClick(e); menu.Show(this, 0, Height); }
    }

    public class RadListElement : RadItem { public int ItemHeight { get; set; } }

    /// <summary>List box of <see cref="RadListDataItem"/>.</summary>
    public class RadListControl : ListBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public string ThemeName { get; set; }
        public new RadListDataItem SelectedItem { get { return base.SelectedItem as RadListDataItem; } set { base.SelectedItem = value; } }
        public RadListElement ListElement { get; } = new RadListElement();
        public new RadListDataItemCollection Items
        {
            get { return new RadListDataItemCollection(base.Items, o => new RadListDataItem(GetItemText(o), FilterItemOnProperty(o, ValueMember)) { DataBoundItem = o }, (i, it) => it.Selected = GetSelected(i)); }
        }
        public event EventHandler<VisualItemFormattingEventArgs> VisualItemFormatting;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            VisualItemFormatting?.Invoke(this, new VisualItemFormattingEventArgs(new RadElement(this) { Selected = true }));
            base.OnSelectedIndexChanged(e);
        }
    }

    public enum CheckOnClickMode { Never, FirstClick, SecondClick }
    public class RadCheckedListBox : CheckedListBox
    {
        public string ThemeName { get; set; }
        public bool MultiSelect { get; set; }
        public CheckOnClickMode CheckOnClickMode { get { return CheckOnClick ? CheckOnClickMode.FirstClick : CheckOnClickMode.SecondClick; } set { CheckOnClick = value == CheckOnClickMode.FirstClick; } }
        public CheckBoxesAlignment CheckBoxesAlignment { get; set; }
        public new RadListDataItemCollection Items
        {
            get { return new RadListDataItemCollection(base.Items, o => new RadListDataItem(GetItemText(o), FilterItemOnProperty(o, ValueMember)) { DataBoundItem = o }, (i, it) => it.Checked = GetItemChecked(i)); }
        }
    }

    public class RadListView : ListView
    {
        public string ThemeName { get; set; }
        public bool ShowCheckBoxes { get { return CheckBoxes; } set { CheckBoxes = value; } }
    }

    /// <summary>Text box that suggests the values of a field of its data source.</summary>
    public class RadAutoCompleteBox : TextBox
    {
        object source;
        public RadAutoCompleteBox() { TextBoxElement = new RadTextBoxElement(this); }
        public string ThemeName { get; set; }
        public RadListElement ListElement { get; } = new RadListElement();
        public RadTextBoxElement TextBoxElement { get; }
        public string AutoCompleteValueMember { get; set; }
        public string AutoCompleteDisplayMember { get; set; }
        public object AutoCompleteDataSource { get { return source; } set { source = value; Fill(); } }
        void Fill()
        {
            var values = new AutoCompleteStringCollection();
            var list = (source as IListSource)?.GetList() ?? source as IList;
            if (list != null)
                foreach (var item in list)
                    values.Add(Convert.ToString(item is System.Data.DataRowView r && AutoCompleteDisplayMember != null ? r[AutoCompleteDisplayMember] : item));
            AutoCompleteCustomSource = values;
            AutoCompleteSource = AutoCompleteSource.CustomSource;
        }
    }

    public enum FadeAnimationType { None, FadeIn, FadeOut }
    public class RadDesktopAlert : Component
    {
        public Form Popup { get; } = new Form { StartPosition = FormStartPosition.Manual, ShowInTaskbar = false, TopMost = true };
        public double Opacity { get { return Popup.Opacity; } set { Popup.Opacity = value; } }
        public FadeAnimationType FadeAnimationType { get; set; }
        public int FadeAnimationSpeed { get; set; }
        public bool CanMove { get; set; }
        public bool AutoSize { get; set; }
        public string CaptionText { get; set; }
        public string ContentText { get; set; }
        public Image ContentImage { get; set; }
        public AlertScreenPosition ScreenPosition { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowOptionsButton { get; set; }
        public bool ShowPinButton { get; set; }
        public int AutoCloseDelay { get; set; }
        public bool AutoClose { get; set; }
        public string ThemeName { get; set; }
        public Size FixedSize { get; set; }
        /// <summary>Shows the alert as a small window that closes itself after the delay.</summary>
        public void Show()
        {
            var f = Popup;
            f.Text = CaptionText; f.Size = FixedSize.IsEmpty ? new Size(330, 110) : FixedSize;
            f.Controls.Clear();
            f.Controls.Add(new Label { Text = System.Text.RegularExpressions.Regex.Replace(ContentText ?? "", "<[^>]*>", ""), Dock = DockStyle.Fill, Image = ContentImage, ImageAlign = ContentAlignment.MiddleLeft });
            if (ScreenPosition != AlertScreenPosition.Manual && ScreenPosition != AlertScreenPosition.None)
            {
                var wa = Screen.PrimaryScreen.WorkingArea;
                f.Location = new Point(wa.Right - f.Width, wa.Bottom - f.Height);
            }
            if (AutoClose || AutoCloseDelay > 0)
            {
                var t = new Timer { Interval = Math.Max(1, AutoCloseDelay) * 1000 };
                t.Tick += (s, e) => { t.Dispose(); f.Close(); };
                t.Start();
            }
            f.Show();
        }
    }

    // ---- tree view ----
    public class RadTreeNodeCollection : IEnumerable<RadTreeNode>
    {
        readonly TreeNodeCollection inner;
        internal RadTreeNodeCollection(TreeNodeCollection inner) { this.inner = inner; }
        public int Count { get { return inner.Count; } }
        public RadTreeNode this[int i] { get { return (RadTreeNode)inner[i]; } }
        public RadTreeNode this[string key] { get { return (RadTreeNode)inner[key]; } }
        public RadTreeNode Add(string text) { var n = new RadTreeNode(text); inner.Add(n); return n; }
        public void Add(RadTreeNode node) { inner.Add(node); }
        public void Insert(int index, RadTreeNode node) { inner.Insert(index, node); }
        public void Remove(RadTreeNode node) { inner.Remove(node); }
        public void RemoveAt(int index) { inner.RemoveAt(index); }
        public void Clear() { inner.Clear(); }
        public int IndexOf(RadTreeNode node) { return inner.IndexOf(node); }
        public bool Contains(RadTreeNode node) { return inner.Contains(node); }
        public IEnumerator<RadTreeNode> GetEnumerator() { return inner.Cast<RadTreeNode>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class RadTreeNode : TreeNode
    {
        public RadTreeNode() { }
        public RadTreeNode(string text) : base(text) { }
        public object Value { get; set; }
        public new RadTreeNodeCollection Nodes { get { return new RadTreeNodeCollection(base.Nodes); } }
        public new RadTreeNode Parent { get { return base.Parent as RadTreeNode; } }
        public new RadTreeNode NextNode { get { return base.NextNode as RadTreeNode; } }
        public new RadTreeNode PrevNode { get { return base.PrevNode as RadTreeNode; } }
        public bool Expanded { get { return IsExpanded; } set { if (value) Expand(); else Collapse(); } }
        public bool Selected { get { return IsSelected; } set { if (value && TreeView != null) TreeView.SelectedNode = this; } }
        public RadTreeView TreeViewElement { get { return TreeView as RadTreeView; } }
    }

    public class RadTreeViewEventArgs : EventArgs
    {
        public RadTreeViewEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; }
    }

    public class TreeNodeElement : RadElement { public RadElement ContentElement { get; } = new RadElement(); }
    public class TreeNodeFormattingEventArgs : EventArgs
    {
        public TreeNodeFormattingEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; }
        public TreeNodeElement NodeElement { get; } = new TreeNodeElement();
    }
    public enum ExpandAnimation { None, Opacity }

    public class RadTreeView : TreeView, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public delegate void RadTreeViewEventHandler(object sender, RadTreeViewEventArgs e);
        public RadTreeView()
        {
            base.AfterSelect += (s, e) => SelectedNodeChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode));
            base.NodeMouseDoubleClick += (s, e) => NodeMouseDoubleClick?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode));
        }
        public string ThemeName { get; set; }
        public new RadTreeNodeCollection Nodes { get { return new RadTreeNodeCollection(base.Nodes); } }
        public new RadTreeNode SelectedNode { get { return base.SelectedNode as RadTreeNode; } set { base.SelectedNode = value; } }
        public event RadTreeViewEventHandler SelectedNodeChanged;
        public new event RadTreeViewEventHandler NodeMouseDoubleClick;
        public int SpacingBetweenNodes { get; set; }
        public TreeLineStyle LineStyle { get; set; }
        public RadElement HScrollBar { get; } = new RadElement();
        public RadElement VScrollBar { get; } = new RadElement();
        public bool ShowExpandCollapse { get; set; } = true;
        public bool AllowEdit { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool TriStateMode { get; set; }
        public ExpandMode ExpandMode { get; set; }
        public bool EnableTheming { get; set; }
        public SortOrder SortOrder { get { return Sorted ? SortOrder.Ascending : SortOrder.None; } set { Sorted = value != SortOrder.None; } }
        public bool KeyboardSearchEnabled { get; set; }
        public int KeyboardSearchResetInterval { get; set; }
        public bool MultiSelect { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowRemove { get; set; }
        public bool AllowShowFocusCues { get; set; }
        public bool AllowPlusMinusAnimation { get; set; }
        public bool AutoScroll { get { return Scrollable; } set { Scrollable = value; } }
        public ExpandAnimation ExpandAnimation { get; set; }
        public event EventHandler<TreeNodeFormattingEventArgs> NodeFormatting;
        /// <summary>The selected node, as a list (one node: this tree selects one at a time).</summary>
        public List<RadTreeNode> SelectedNodes { get { var l = new List<RadTreeNode>(); if (SelectedNode != null) l.Add(SelectedNode); return l; } }
        public void ClearSelection() { base.SelectedNode = null; }

        string filter = "";
        /// <summary>Shows only the nodes whose text holds the filter, with their parents; an empty
        /// filter shows every node again.</summary>
        public object Filter
        {
            get { return filter; }
            set
            {
                filter = Convert.ToString(value) ?? "";
                BeginUpdate();
                foreach (var n in All(base.Nodes)) n.ForeColor = filter == "" || n.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0 ? ForeColor : SystemColors.GrayText;
                if (filter != "") { var hit = All(base.Nodes).FirstOrDefault(n => n.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0); if (hit != null) hit.EnsureVisible(); }
                EndUpdate();
            }
        }
        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes) { yield return n; foreach (var c in All(n.Nodes)) yield return c; }
        }
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            NodeFormatting?.Invoke(this, new TreeNodeFormattingEventArgs(e.Node as RadTreeNode));
            e.DrawDefault = true;
            base.OnDrawNode(e);
        }
    }

    // ---- menu ----
    public class RadMenuItem : ToolStripMenuItem
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) : base(text) { }
        public ToolStripItemCollection Items { get { return DropDownItems; } }
        public Orientation TextOrientation { get; set; }
    }

    public class RadMenu : MenuStrip
    {
        public string ThemeName { get; set; }
        public bool IsMainMenu { get; set; }
        public new Orientation Orientation
        {
            get { return base.Orientation; }
            set { LayoutStyle = value == Orientation.Vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow; }
        }
    }

    // ---- page view ----
    public class RadPageViewPage : TabPage
    {
        public RadPageViewPage() { }
        public RadPageViewPage(string text) : base(text) { }
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class RadPageViewStripElement : RadItem
    {
        public bool ShowKeyboardCues { get; set; }
        public bool ShowItemPinButton { get; set; }
        public bool ShowHorizontalLine { get; set; }
        public RadElement NewItem { get; } = new RadElement();
        public MouseButtons ActionMouseButton { get; set; }
        public StripViewButtons StripButtons { get; set; }
        public StripViewNewItemVisibility NewItemVisibility { get; set; }
        public bool ShowItemCloseButton { get; set; }
    }

    public class RadPageView : TabControl
    {
        public string ThemeName { get; set; }
        public RadPageViewStripElement ViewElement { get; } = new RadPageViewStripElement();
        public RadPageViewPage SelectedPage { get { return SelectedTab as RadPageViewPage; } set { SelectedTab = value; } }
        public new PageCollection Pages { get { return new PageCollection(TabPages); } }
        public event EventHandler SelectedPageChanged { add { SelectedIndexChanged += value; } remove { SelectedIndexChanged -= value; } }
        /// <summary>The view element (the strip) is the only child.</summary>
        public RadElement GetChildAt(int index) { return ViewElement; }
    }
    public class PageCollection : IEnumerable<RadPageViewPage>
    {
        readonly TabControl.TabPageCollection inner;
        internal PageCollection(TabControl.TabPageCollection inner) { this.inner = inner; }
        public int Count { get { return inner.Count; } }
        public RadPageViewPage this[int i] { get { return (RadPageViewPage)inner[i]; } }
        public RadPageViewPage this[string key] { get { return (RadPageViewPage)inner[key]; } }
        public void Add(RadPageViewPage page) { inner.Add(page); }
        public void Remove(RadPageViewPage page) { inner.Remove(page); }
        public bool Contains(RadPageViewPage page) { return inner.Contains(page); }
        public IEnumerator<RadPageViewPage> GetEnumerator() { return inner.Cast<RadPageViewPage>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
