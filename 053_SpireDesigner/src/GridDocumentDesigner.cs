/*
 * Root designer for a grid-based design surface that turns keyboard and mouse input into editing
 * actions and exposes its grid settings through IDesignerOptionService. Keystrokes from the
 * KeyboardController reach DesignerControl_KeyDown, which moves the tab selection, cancels the
 * open transaction, or shifts or resizes the selected controls by a grid step. Each of those
 * property changes is made undoable through a host transaction in SetControlProperty. Mouse events
 * from the MouseDesignMonitor are filtered by InSelectableControl and passed to handlers
 * registered through the Add/Remove methods, and one of them also refreshes a per-control tooltip.
 * Both monitors are hooked up in OnCreateHandle and torn down in Dispose, while the option service
 * is registered in Initialize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Spire.Designer
{
    internal class GridDocumentDesigner : DocumentDesigner, IDesignerOptionService
    {
        /// <summary>
        /// Callback applied to each affected control; the point is a delta, added to Location by
        /// MoveControl or to Size by ResizeSelection.
        /// </summary>
        public delegate void ControlAction(Control control, System.Drawing.Point offset);

        #region Private
        /// <summary>
        /// Created in the constructor but only bound to the designer view in OnCreateHandle;
        /// Dispose releases it and sets it to null.
        /// </summary>
        private KeyboardController _keyboardController;
        private MouseDesignMonitor _mouseMonitor;
        /// <summary>
        /// Created in OnCreateHandle, so it is null until the handle exists; CanShowToolTip,
        /// UpdateToolTip and ClearToolTips all use it.
        /// </summary>
        private ToolTip _tooltip;
        /// <summary>
        /// Multicast delegates filled by the Add/Remove methods and invoked by the Raise methods
        /// and UpdateToolTip, only for controls accepted by InSelectableControl.
        /// </summary>
        MouseDesignerEventHandler _onClick;
        MouseDesignerEventHandler _onMouseEnter;
        MouseDesignerEventHandler _onDoubleClick;
        MouseDesignerEventHandler _onToolTipRequested;

        /// <summary>
        /// When false, CanShowToolTip blanks the hovered control's tooltip and refuses to show one.
        /// </summary>
        internal bool optionServiceEnabled = true;

        public GridDocumentDesigner()
        {
            _keyboardController = new KeyboardController();
            _mouseMonitor = new MouseDesignMonitor();
        }

        public KeyboardController GetKeyboardController()
        {
            return _keyboardController;
        }

        /// <summary>
        /// Synchronized locks on this designer instance, so concurrent add and remove calls on a
        /// handler field do not lose a subscriber; the other add/remove pairs follow the same
        /// pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddClick(MouseDesignerEventHandler handler)
        {
            _onClick += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveClick(MouseDesignerEventHandler handler)
        {
            _onClick -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddMouseEnter(MouseDesignerEventHandler handler)
        {
            _onMouseEnter += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveMouseEnter(MouseDesignerEventHandler handler)
        {
            _onMouseEnter -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDoubleClick(MouseDesignerEventHandler handler)
        {
            _onDoubleClick += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDoubleClick(MouseDesignerEventHandler handler)
        {
            _onDoubleClick -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddToolTipRequested(MouseDesignerEventHandler handler)
        {
            _onToolTipRequested += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveToolTipRequested(MouseDesignerEventHandler handler)
        {
            _onToolTipRequested -= handler;
        }

        public override void Initialize(IComponent component)
        {
            // Registers this designer as the host's IDesignerOptionService so that GetOptionValue
            // and SetOptionValue can be reached by anything looking up that service; Dispose
            // removes it again.
            base.Initialize(component);
            ((IDesignerHost)GetService(typeof(IDesignerHost))).AddService(typeof(IDesignerOptionService), this);
        }

        protected override void Dispose(bool disposing)
        {
            // Undoes the registration made in Initialize before the monitors are released; the
            // host lookup may return null during teardown, hence the check.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
                host.RemoveService(typeof(IDesignerOptionService));

            if (_keyboardController != null)
            {
                _keyboardController.Dispose();
                _keyboardController = null;
            }

            if (_mouseMonitor != null)
            {
                // Detaching first stops mouse events from reaching the Raise methods before the
                // monitor is disposed.
                _mouseMonitor.Detach();
                _mouseMonitor.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Selects the next (or previous) control in tab order
        /// </summary>
        private void SelectTabControl(bool forward)
        {
            // Walks the control tree in depth-first tab order: a control with children that is not
            // a ContainerControl is stepped into, while a ContainerControl counts as a single
            // stop. Both the selection service and the ParentAppearanceMirror root are required,
            // and without either nothing happens.
            var selectionSvc = (ISelectionService)GetService(typeof(ISelectionService));
            if (selectionSvc == null)
                return;

            ParentAppearanceMirror root = (ParentAppearanceMirror)GetService(typeof(ParentAppearanceMirror));
            if (root == null)
                return;

            Control selected = (Control)selectionSvc.PrimarySelection;

            // With nothing selected, forward starts at the root's first control, and backward
            // descends through last children until it reaches a ContainerControl or a leaf.
            if (selected == null)
            {
                if (forward)
                    selected = ControlHelper.GetFirstControl(root.Controls);
                else
                {
                    selected = root;
                    while (selected.Controls.Count != 0)
                    {
                        selected = ControlHelper.GetLastControl(selected.Controls);
                        if (selected is ContainerControl)
                            break;
                    }
                }
            }
            else
            {
                Control lastparent = selected.Parent;

                if (forward)
                {
                    if (selected.Controls.Count != 0 && !(selected is ContainerControl))
                        selected = ControlHelper.GetFirstControl(selected.Controls);
                    else
                    {
                        // Climbs while the current control is the last child of its parent, so
                        // leaving a nested group continues with the parent's next sibling; the
                        // climb stops at the root.
                        while (selected == ControlHelper.GetLastControl(lastparent.Controls) && lastparent != root)
                        {
                            selected = lastparent;
                            lastparent = lastparent.Parent;
                        }
                        selected = ControlHelper.GetNextControl(selected, lastparent.Controls);
                    }
                }
                else
                {
                    // Going backward from the first tab stop inside a group selects the group
                    // itself; otherwise the previous sibling is taken and then descended to its
                    // deepest last child.
                    if (selected.TabIndex == 0 && lastparent != root)
                        selected = lastparent;
                    else
                    {
                        selected = ControlHelper.GetPreviousControl(selected, lastparent.Controls);
                        while (selected != null && selected.Controls.Count != 0 && !(selected is ContainerControl))
                            selected = ControlHelper.GetLastControl(selected.Controls);
                    }
                }
            }

            // Replace makes the result the only selected component.
            selectionSvc.SetSelectedComponents(new Control[] { selected }, SelectionTypes.Replace);
        }

        private void DesignerControl_KeyDown(object sender, KeyEventArgs e)
        {
            // 9 is the Tab key and 0x10000 is the Shift modifier bit, so Tab moves forward and
            // Shift+Tab moves backward.
            if (e.KeyValue == 9) //Tab
            { SelectTabControl(((int)e.Modifiers & 0x00010000) == 0x00000000); return; }

            // 0x20000 is the Control modifier bit, which switches arrow steps from one grid cell
            // to one pixel.
            bool ctrlDown = ((int)e.Modifiers & 0x00020000) != 0x00000000;
            int keycode = e.KeyValue;

            // 27 is Escape: with a selection and an open host transaction, that transaction is
            // cancelled, rolling back its pending changes.
            if (keycode == 27)
            {
                ISelectionService s = (ISelectionService)GetService(typeof(ISelectionService));
                if (s != null && s.PrimarySelection != null)
                {
                    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                    if (host != null && host.InTransaction)
                        (host as DesignerHost).GetActiveTransaction().Cancel();
                }
                return;
            }

            Point p;
            // 37 to 40 are Left, Up, Right and Down. With an 8 by 8 grid, Left gives (-8, 0) and
            // Ctrl+Left gives (-1, 0); any other key is ignored.
            switch (keycode)
            {
                case 37:
                    p = new Point(ctrlDown ? -1 : -base.GridSize.Width, 0);
                    break;

                case 38:
                    p = new Point(0, ctrlDown ? -1 : -base.GridSize.Height);
                    break;

                case 39:
                    p = new Point(ctrlDown ? 1 : base.GridSize.Width, 0);
                    break;

                case 40:
                    p = new Point(0, ctrlDown ? 1 : base.GridSize.Height);
                    break;

                default:
                    return;
            }

            // Without Shift the offset moves the selection; with Shift the same offset is added to
            // the size, so Shift+Right on an 8-pixel grid makes each control 8 pixels wider.
            if (((int)e.Modifiers & 0x00010000) == 0x00000000)
                MoveSelection(p);
            else
                FitSelection(p);
        }

        /// <summary>
        /// Modify design property and saving undo buffer (undo/redo)
        /// </summary>
        /// <param name="o">Object</param>
        /// <param name="name">Object property name</param>
        /// <param name="val">new value</param>
        private void SetControlProperty(Control o, object val, string name)
        {
            // Setting the value through the PropertyDescriptor rather than on the control directly
            // routes the edit through the designer's property system, and the transaction groups
            // it into one undo step. Unsited controls and unknown property names are ignored
            // without error.
            PropertyDescriptor prop = null;
            DesignerTransaction dt = null;

            ISite oSite = o.Site;
            if (oSite == null)
                return;

            prop = TypeDescriptor.GetProperties(o)[name];
            if (prop == null)
                return;

            IDesignerHost ih = (IDesignerHost)oSite.GetService(typeof(IDesignerHost));
            // The transaction name joins a fixed marker, the property name and the control name,
            // for example Location and button1.
            dt = ih.CreateTransaction("_(Code_Generated_Transaction)" + name + "_(Code_Generated_Transaction)_" + o.Name);

            // If the host returns no transaction, the value is still set, only without grouping.
            if (dt == null)
            {
                prop.SetValue(o, val);
                return;
            }

            try
            {
                prop.SetValue(o, val);
                dt.Commit();
            }
            finally
            {
                if (dt != null)
                    dt = null;
            }
        }

        /// <summary>
        /// Resizing a control by the given offset, with undo/redo
        /// </summary>
        private void ResizeSelection(Control ctrl, Point p)
        {
            // Example: a 100 by 50 control with offset (8, 0) becomes 108 by 50.
            Size s = ctrl.Size;
            s.Width += p.X; s.Height += p.Y;
            SetControlProperty(ctrl, s, "Size");
        }

        /// <summary>
        /// Position Control with setting controls Variable value and acting undo/Redo
        /// </summary>
        private void MoveControl(Control ctrl, Point p)
        {
            // Example: location (10, 20) with offset (0, -8) becomes (10, 12).
            Point l = ctrl.Location;
            l.X += p.X; l.Y += p.Y;
            SetControlProperty(ctrl, l, "Location");
        }

        #endregion

        /// <summary>        
        /// moved selected control
        /// </summary>
        private void MoveSelection(Point p)
        {
            ExecuteSelectionAction(p, MoveControl);
        }

        private void FitSelection(Point p)
        {
            ExecuteSelectionAction(p, ResizeSelection);
        }

        private void ExecuteSelectionAction(Point p, ControlAction actionHandler)
        {
            // Only controls sharing the primary selection's parent are changed, so a selection
            // spread across containers affects only the primary's siblings; an empty selection
            // does nothing.
            ISelectionService s = (ISelectionService)GetService(typeof(ISelectionService));
            if (s == null)
                return;

            var selectedContainer = s.GetSelectedComponents();
            if (selectedContainer.Count <= 0)
                return;

            Control pkControl = (Control)s.PrimarySelection;

            foreach (Control ctrl in selectedContainer)
            {
                if (pkControl.Parent != ctrl.Parent)
                    continue;

                actionHandler(ctrl, p);
            }
        }

        protected override void OnCreateHandle()
        {
            base.OnCreateHandle();
            // A 50 ms initial delay and ShowAlways let tooltips appear promptly even when the view
            // is not the active window.
            _tooltip = new ToolTip();
            _tooltip.InitialDelay = 50;
            _tooltip.ShowAlways = true;
            // Keyboard input is read from the root view control, which exists only once the handle
            // has been created.
            _keyboardController.SetTargetControl((Control)((IRootDesigner)this).GetView(ViewTechnology.Default));
            _mouseMonitor.Attach();
            _keyboardController.AddKeyDown(new KeyEventHandler(DesignerControl_KeyDown));
            // Each monitor event is routed to one of the Raise methods or UpdateToolTip, which do
            // the filtering before calling subscribers.
            _mouseMonitor.AddMouseMove(new MouseComponentEventHandler(RaiseClick));
            _mouseMonitor.AddMouseDoubleClick(new MouseComponentEventHandler(UpdateToolTip));
            _mouseMonitor.AddMouseDown(new MouseComponentEventHandler(RaiseMouseEnter));
            _mouseMonitor.AddMouseUp(new MouseComponentEventHandler(RaiseDoubleClick));
        }

        #region IDesignerOptionService Members

        public virtual void SetOptionValue(string pageName, string valueName, object value)
        {
            // Requests are handled only when the page name equals the process's current directory;
            // SetOptionValue ignores any other page and GetOptionValue returns null for it.
            if (pageName != Environment.CurrentDirectory)
                return;

            if (valueName == "DrawGrid")
            {
                DrawGrid = (bool)value;
            }
            else if (valueName == "GridSize.Height")
            {
                // Size is a value type, so the grid size is copied, changed and written back;
                // changing only the copy would have no effect.
                Size s = base.GridSize;
                s.Height = (int)value;
                base.GridSize = s;
                return;
            }
            else if (valueName == "GridSize.Width")
            {
                Size s = base.GridSize;
                s.Width = (int)value;
                base.GridSize = s;
                return;
            }
            else if (valueName == "GridSize")
            {
                base.GridSize = (Size)value;
                return;
            }
            else if (valueName == "OnSetOptionValue")
            {
                // PreFilterProperties fills the empty table with whatever properties the base
                // designer adds; if one is keyed by this name it is set to the given boolean,
                // otherwise the call does nothing.
                Hashtable table = new Hashtable();
                base.PreFilterProperties(table);
                PropertyDescriptor prop = (PropertyDescriptor)table["OnSetOptionValue"];
                if (prop != null)
                    prop.SetValue(this, (bool)value);
            }
        }

        public virtual object GetOptionValue(string pageName, string valueName)
        {
            // Works like SetOptionValue in reverse: grid values come back boxed as bool, int or
            // Size, and any unknown name returns null.
            if (pageName != Environment.CurrentDirectory)
                return null;

            if (valueName == "DrawGrid")
            {
                return DrawGrid;
            }
            else if (valueName == "GridSize.Height")
            {
                Size s = base.GridSize;
                return s.Height;
            }
            else if (valueName == "GridSize.Width")
            {
                Size s = base.GridSize;
                return s.Width;
            }
            else if (valueName == "GridSize")
            {
                return base.GridSize;
            }
            else if (valueName == "OnGetOptionValue")
            {
                Hashtable table = new Hashtable();
                base.PreFilterProperties(table);
                PropertyDescriptor prop = (PropertyDescriptor)table["OnGetOptionValue"];
                if (prop != null)
                    return prop.GetValue(this);
                return null;
            }
            return null;
        }

        #endregion

        private bool InSelectableControl(Control ctr)
        {
            // Returns true for the mirror root itself or a direct child of it; deeper descendants,
            // a null control or a missing mirror service give false.
            ParentAppearanceMirror mirror = (ParentAppearanceMirror)GetService(typeof(ParentAppearanceMirror));
            if (mirror == null)
                return false;
            if (ctr == null)
                return false;
            if (ctr.Parent is ParentAppearanceMirror)
                return true;
            return ctr is ParentAppearanceMirror;
        }

        protected override void OnDragDrop(DragEventArgs de)
        {
            base.OnDragDrop(de);
        }

        public void RaiseClick(object sender, MouseDesignEventArgs e)
        {
            // Subscribers receive the hit control as sender rather than this designer.
            if (InSelectableControl(e.Control) && _onClick != null)
                _onClick(e.Control, e);
        }

        public void RaiseMouseEnter(object sender, MouseDesignEventArgs e)
        {
            if (InSelectableControl(e.Control) && _onMouseEnter != null)
                _onMouseEnter(e.Control, e);
        }

        public void RaiseDoubleClick(object sender, MouseDesignEventArgs e)
        {
            if (InSelectableControl(e.Control) && _onDoubleClick != null)
                _onDoubleClick(e.Control, e);
        }

        internal void ResetState()
        {
        }

        internal void ClearToolTips()
        {
            if (_tooltip != null)
                _tooltip.RemoveAll();
        }

        /// <summary>
        /// Whether a tooltip may be shown for the control; empties it when tooltips are off
        /// </summary>
        private bool CanShowToolTip(Control control)
        {
            // Clearing the text here removes any tip set while tooltips were enabled.
            if (!optionServiceEnabled)
            {
                _tooltip.SetToolTip(control, String.Empty);
                return false;
            }
            ParentAppearanceMirror mirror = (ParentAppearanceMirror)GetService(typeof(ParentAppearanceMirror));
            if (mirror == null)
                return false;
            // Forms and the mirror root never get tooltips; only the mirror's direct children do.
            if (control is Form)
                return false;
            if (control is ParentAppearanceMirror)
                return false;
            return control.Parent is ParentAppearanceMirror;
        }

        /// <summary>
        /// Control tostringe and index
        /// </summary>
        private string GetCtrlSignText(Control control)
        {
            var s = String.Empty;
            // Produces, for example, "System.Windows.Forms.Button; button1; 10,20;75,23; Index:
            // 3", giving the type, name, location, size and tab index.
            s = control.GetType() + "; " + control.Name + "; "
                + control.Location.X.ToString() + "," + control.Location.Y.ToString() + ";"
                + control.Width.ToString() + "," + control.Height.ToString();

            return s + "; Index: " + control.TabIndex.ToString();
        }

        public void UpdateToolTip(object sender, MouseDesignEventArgs e)
        {
            string text = String.Empty;
            if (e.Control != null && CanShowToolTip(e.Control))
            {
                text = GetCtrlSignText(e.Control);
                // Setting the text only when it has changed keeps an already visible tooltip from
                // being reset on every event.
                if (!_tooltip.GetToolTip(e.Control).Equals(text))
                    _tooltip.SetToolTip(e.Control, text);
            }

            // Subscribers are notified for any selectable control even when no tooltip was shown,
            // such as while tooltips are disabled.
            if (InSelectableControl(e.Control) && _onToolTipRequested != null)
                _onToolTipRequested(e.Control, e);
        }
    }
}
