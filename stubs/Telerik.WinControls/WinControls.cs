// Stand-in for Telerik UI for WinForms (Telerik.WinControls): the shared types, themes, message box and
// localization providers, written on the WinForms controls with the members 005_obdazoidad calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum ValueResetFlags { None, Local, All }
    public enum ArrowDirection { Left, Up, Right, Down }
    public enum RadGridViewBeginEditMode { BeginEditOnKeystroke, BeginEditOnKeystrokeOrF2, BeginEditOnF2, BeginEditProgrammatically }
    public enum RadMessageIcon { None, Info, Question, Exclamation, Error }

    public enum GradientStyles { Solid, Linear, Radial, Glass, OfficeGlass, Gel, Vista }
    public enum ImageScaling { None, SizeToFit }

    /// <summary>An element of a control's visual tree: it carries the look the code sets and, where
    /// it stands for a part of a control (its text box, title bar, close button), acts on that part.</summary>
    public class RadElement
    {
        public static readonly object FontProperty = new object();
        internal Control Host;
        bool enabled = true;
        public RadElement() { }
        internal RadElement(Control host) { Host = host; }
        public ElementVisibility Visibility { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public string Text { get; set; }
        public string ToolTipText { get; set; }
        public string Name { get; set; }
        public bool AutoSize { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public ContentAlignment Alignment { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public ImageLayout ImageLayout { get; set; }
        public ImageScaling ImageScaling { get; set; }
        public GradientStyles GradientStyle { get; set; }
        public bool StretchHorizontally { get; set; }
        public bool Selected { get; set; }
        public bool HideSelection { get; set; }
        /// <summary>Enabled; on a form's close button it switches the form's close box.</summary>
        public bool Enabled { get { return enabled; } set { enabled = value; if (Host is Form f && Name == "CloseButton") f.ControlBox = value; } }
        public void ResetValue(object property, ValueResetFlags flags) { }
        public void SelectAll() { if (Host is TextBoxBase t) t.SelectAll(); else if (Host is UpDownBase u) u.Select(0, u.Text.Length); }
        public void Select(int start, int length) { if (Host is TextBoxBase t) t.Select(start, length); else if (Host is UpDownBase u) u.Select(start, length); }
        public bool Focus() { return Host != null && Host.Focus(); }
    }
    public class VisualElement : RadElement { public VisualElement() { } internal VisualElement(Control host) : base(host) { } }
    public class RadItem : VisualElement { public RadItem() { } internal RadItem(Control host) : base(host) { } }

    /// <summary>The title bar of a form.</summary>
    public class RadTitleBarElement : RadElement
    {
        internal RadTitleBarElement(Form form) : base(form) { CloseButton = new RadElement(form) { Name = "CloseButton" }; }
        public RadElement CloseButton { get; }
        public RadElement TitlePrimitive { get; } = new RadElement();
        public RadElement FillPrimitive { get; } = new RadElement();
    }
    public class RadFormElement : RadElement
    {
        internal RadFormElement(Form form) : base(form) { TitleBar = new RadTitleBarElement(form); }
        public RadTitleBarElement TitleBar { get; }
    }
    public class RootRadElement : RadElement { public bool ApplyShapeToControl { get; set; } }

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public string ToolTipText { get; set; }
        public object Item { get; set; }
    }
    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);

    /// <summary>Holds the theme name the program chose; the controls keep the system look.</summary>
    public static class ThemeResolutionService
    {
        public static string ApplicationThemeName { get; set; } = "";
    }

    /// <summary>Gives the current provider of a kind of texts.</summary>
    public static class LocalizationProvider<T> where T : class, new()
    {
        static T current;
        public static T CurrentProvider { get { return current ?? (current = new T()); } set { current = value; } }
    }

    /// <summary>Texts of the message box buttons.</summary>
    public class RadMessageLocalizationProvider
    {
        public virtual string GetLocalizedString(string id) { return id; }
    }

    /// <summary>The message box form: text, icon and the buttons the caller asks for.</summary>
    public class RadMessageBoxForm : Form
    {
        internal readonly Label label = new Label { AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        internal readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
        public RadMessageBoxForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog; MinimizeBox = false; MaximizeBox = false;
            Size = new Size(420, 170); StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(label); Controls.Add(buttons);
        }
        internal void Prepare(string text, string caption, MessageBoxButtons kind)
        {
            label.Text = text; Text = caption; buttons.Controls.Clear();
            var p = LocalizationProvider<RadMessageLocalizationProvider>.CurrentProvider;
            Add(kind, p);
        }
        void Add(MessageBoxButtons kind, RadMessageLocalizationProvider p)
        {
            DialogResult[] results;
            switch (kind)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.Cancel, DialogResult.OK }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.No, DialogResult.Yes }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Cancel, DialogResult.Retry }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            foreach (var r in results)
                buttons.Controls.Add(new Button { Text = p.GetLocalizedString(r.ToString()), DialogResult = r, Name = r.ToString() });
            AcceptButton = (IButtonControl)buttons.Controls[buttons.Controls.Count - 1];
        }
    }

    /// <summary>Modal message box over one shared form.</summary>
    public static class RadMessageBox
    {
        static RadMessageBoxForm instance;
        public static RadMessageBoxForm Instance { get { if (instance == null || instance.IsDisposed) instance = new RadMessageBoxForm(); return instance; } }
        public static bool ShowInTaskbar { get; set; }
        public static string ThemeName { get; private set; }
        public static void SetThemeName(string themeName) { ThemeName = themeName; }
        public static DialogResult Show(string text) { return Show(null, text, "", MessageBoxButtons.OK, RadMessageIcon.None); }
        public static DialogResult Show(string text, string caption) { return Show(null, text, caption, MessageBoxButtons.OK, RadMessageIcon.None); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon) { return Show(null, text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon)
        {
            var f = Instance;
            f.Prepare(text, caption, buttons);
            f.ShowInTaskbar = ShowInTaskbar;
            return owner != null && owner.Handle != IntPtr.Zero ? f.ShowDialog(owner) : f.ShowDialog();
        }
    }
}

namespace Telerik.WinControls.Enumerations { public enum ToggleState { Off, On, Indeterminate } }
namespace Telerik.WinControls.Primitives { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Layouts { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Themes { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Styles { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Paint { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Keyboard { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Interfaces { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Localization { internal class NamespaceHolder { } }
namespace Telerik.WinControls.RichTextEditor { internal class NamespaceHolder { } }
namespace Telerik.WinControls.RichTextEditor.UI { internal class NamespaceHolder { } }
namespace Telerik.WinControls.UI.Docking { internal class NamespaceHolder { } }
namespace Telerik.WinControls.Data { internal class NamespaceHolder { } }
