/*
 * ToolBoxControl shows toolbox items grouped into category tabs. Tab headers up to and including
 * the active tab are stacked from the top, later headers are stacked from the bottom, and the
 * nested TabStrip canvas paints the active tab's items between them. The items, categories and
 * current selection live in a ToolboxService that this control wraps. LoadToolBox rebuilds the
 * tabs from that service, and each tab's Changed event pushes its active item back as the selected
 * toolbox item. Keyboard, wheel and scroll bar input move through the items, and one floating
 * TextBox renames tabs or items. Dragging onto tab headers or reordering tabs is handled here,
 * dragging inside the item list is handled by TabStrip, and both use TabCollection's selected tab
 * as the shared drop marker.
 */
namespace Spire.Designer.Components
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;

	/// <summary>
	/// Toolbox control with category tabs.
	/// </summary>
	[System.Drawing.ToolboxBitmapAttribute(typeof(Spire.Designer.FormDesigner))]	public partial class ToolBoxControl : System.Windows.Forms.UserControl
		{
            /// <summary>
            /// Tabs in display order. A tab's index decides whether its header is drawn in the top
            /// stack or the bottom stack; see GetTabLocation and GetTabAt.
            /// </summary>
            private TabCollection tabs;
			/// <summary>
			/// Tab whose items the canvas paints. Change it through the ActiveTab property so the
			/// scroll position is saved and restored; only the field is read from TabStrip and hot
			/// paths.
			/// </summary>
			private ItemStrip activeTab = null;
			/// <summary>
			/// Owns the real toolbox items, category names and selected item. It is created in the
			/// constructor, and every public toolbox member forwards to it.
			/// </summary>
			private Spire.Designer.ToolboxService toolboxService = null;
            /// <summary>
            /// Paint and drop surface for the active tab's items. It reaches back to this control
            /// through SetOwner, and because it is nested it can read the private activeTab field.
            /// </summary>
            internal TabStrip canvas = new TabStrip();
			/// <summary>
			/// Non-null while the rename box is editing a tab header. ProcessCmdKey and
			/// ExitRenameMode check it before renamedItem.
			/// </summary>
			private ItemStrip renamedTab = null;
			private StripItem renamedItem = null;
            /// <summary>
            /// One text box serves both tab and item renaming. It stays hidden except between a
            /// Start...Rename call and ExitRenameMode.
            /// </summary>
            private System.Windows.Forms.TextBox renameBox = new TextBox();
            private System.Windows.Forms.ScrollBar scrollBar = new VScrollBar();
            private System.Drawing.Point mouseLocation;
            
            // Selected category
            private string selectedCategory = string.Empty;
            
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.ImageList imageList;
            /// <summary>
            /// Tab under a right-button press. OnMouseDown sets it and OnMouseUp consumes it, so
            /// the tab is activated on release.
            /// </summary>
            private ItemStrip pressedTab = null;
            /// <summary>
            /// Area in which a dragged string targets the active tab instead of the tab header
            /// under the cursor; see OnDragOver.
            /// </summary>
            private System.Drawing.Rectangle dropArea;

            /// <summary>
            /// Gets or sets form designer instance.
            /// </summary>
            [Browsable(true),
            Description("Gets or sets form designer instance.")]
            public Spire.Designer.FormDesigner FormDesigner
            {
                get
                {
                    // Both accessors forward to the toolbox service, and the control keeps no copy
                    // of the designer.
                    return this.toolboxService.GetDesigner();
                }
                set
                {
                    this.toolboxService.SetDesigner(value);
                }
            }

            /// <summary>
            /// Stored in the toolbox service. SelectedCategory falls back to it while no category
            /// has been chosen.
            /// </summary>
            public string DefaultCategory
            {
                get
                {
                    return this.toolboxService.GetDefaultCategory();
                }
                set
                {
                    this.toolboxService.SetDefaultCategory(value);
                }
            }

			[Browsable(false)]
			public CategoryNameCollection CategoryNames
			{
				get
				{
					return this.toolboxService.CategoryNames;
				}
			}

			/// <summary>
			/// The getter returns DefaultCategory while the field is still the empty string. The
			/// setter stores the name even when no tab has it yet, because SelectTab's result is
			/// ignored. LoadToolBox later retries the stored name. For example, setting "Data"
			/// before any tabs exist keeps "Data", and the next LoadToolBox activates that tab.
			/// </summary>
			public string SelectedCategory
			{
				get
				{
					if(selectedCategory.Equals(string.Empty))
					{
						return this.DefaultCategory;
					}
					else
					{
						return this.selectedCategory;
					}
				}
				set
				{
					selectedCategory = value;
					this.SelectTab(value);
				}
			}

            private TabCollection Tabs
            {
                get
                {
                    return this.tabs;
                }
            }

            /// <summary>
            /// The setter first saves the scroll bar position into the outgoing tab. It then
            /// configures the scroll bar for the incoming tab, so each tab remembers its own scroll
            /// offset across switches.
            /// </summary>
            private ItemStrip ActiveTab
            {
                get
                {
                    return this.activeTab;
                }
                set
                {
                    if (this.activeTab != value)
                    {
                        if (this.activeTab != null)
                        {
                            this.activeTab.ScrollOffset = this.scrollBar.Value;
                        }

                        this.activeTab = value;

                        if (this.activeTab != null)
                        {
                            scrollBar.SmallChange = 1;
                            // A page is the number of whole item rows that fit in the canvas: a
                            // 200 px canvas with 20 px items gives LargeChange 10.
                            scrollBar.LargeChange = this.canvas.Height / this.activeTab.ItemHeight;
                            scrollBar.Maximum = this.activeTab.Items.Count;
                            // Maximum is set before Value because ScrollBar rejects a Value
                            // outside Minimum..Maximum, and the restored offset may exceed the
                            // previous tab's range.
                            scrollBar.Value = this.activeTab.ScrollOffset;
                        }
                    }

                    // This runs even when the tab did not change, so assigning the current tab
                    // just forces a repaint.
                    Refresh();
                }
            }

			#region non category

			/// <summary>
			/// Matches the tab text with case-sensitive string.Equals, and the first matching tab
			/// wins if names repeat. It returns true at once when the active tab already matches.
			/// When no tab matches, it returns false and leaves ActiveTab unchanged.
			/// </summary>
			private bool SelectTab(string category)
			{
				bool found = false;

				if((this.ActiveTab != null) && (this.ActiveTab.Text.Equals(category)))
					return true;

				foreach(ItemStrip tab in this.Tabs)
				{
					if(tab.Text.Equals(category))
					{
						this.ActiveTab = tab;
						found = true;
                        break;
					}
				}

				return found;
			}


			#endregion


            #region Layout

            /// <summary>
            /// Recomputes the page size so PageUp/PageDown and wheel paging follow the new canvas
            /// height.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);

                if (this.activeTab != null)
                {
                    this.scrollBar.LargeChange = this.canvas.Height / this.activeTab.ItemHeight;
                }
            }

            #endregion


            #region Constructor

            /// <summary>
            /// The order matters. Tabs must exist before any layout or key handling. Adding the
            /// rename box first puts it at the front of the z-order, above the canvas.
            /// InitializeResources runs last and loads the image list that LoadToolBox needs for
            /// the "edit tab..." entries.
            /// </summary>
            public ToolBoxControl()
            {
                // Listen for resize event
                this.ResizeRedraw = true;
                this.AllowDrop = false;
                this.tabs = new TabCollection(this);

                // Full custom, double-buffered painting limits flicker from the many Refresh calls
                // made during drag, scroll and key handling.
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.DoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.ResizeRedraw, true);

                // Initialize the rename text box
                this.renameBox.Visible = false;
                this.renameBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.Controls.Add(this.renameBox);

                // Initialize scroll bar
                scrollBar.Scroll += new ScrollEventHandler(this.OnScroll);
                this.Controls.Add(this.scrollBar);

                // Setup canvas
                this.canvas.SetOwner(this);
                Controls.Add(this.canvas);

                // Initialize toolbox service
                this.toolboxService = new Spire.Designer.ToolboxService();

                // Initialize resources
                InitializeResources();
            }

            /// <summary>
            /// Abandons the edit: the box is hidden and its text is not applied. Only the Return
            /// branch of ProcessCmdKey copies the text before calling this. The tab rename is
            /// checked first, so each call clears at most one of the two rename targets.
            /// </summary>
            protected void ExitRenameMode()
            {
                if (this.renamedTab != null)
                {
                    this.renameBox.Visible = false;
                    this.renamedTab = null;
                }
                else if (this.renamedItem != null)
                {
                    this.renameBox.Visible = false;
                    this.renamedItem = null;
                }
            }

            #endregion

            #region Toolbox items

            /// <summary>
            /// The tab strips are not updated here. A newly added item appears in the UI only after
            /// the next LoadToolBox.
            /// </summary>
            public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
            {
                this.toolboxService.AddLinkedToolboxItem(toolboxItem, category, host);
            }

            public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
            {
                // Passing null leaves the choice of category to the toolbox service.
                this.toolboxService.AddLinkedToolboxItem(toolboxItem, null, host);
            }

            public void AddToolboxItem(ToolboxItem toolboxItem)
            {
                this.toolboxService.AddToolboxItem(toolboxItem);
            }

            public void AddToolboxItem(ToolboxItem toolboxItem, string category)
            {
                this.toolboxService.AddToolboxItem(toolboxItem, category);
            }

            /// <summary>
            /// Returns the service's selection, which OnTabChanged keeps in step with the active
            /// tab's active item.
            /// </summary>
            public ToolboxItem GetSelectedToolboxItem()
            {
                return this.toolboxService.GetSelectedToolboxItem();
            }

            public ToolboxItemCollection GetToolboxItems()
            {
                return this.toolboxService.GetToolboxItems();
            }

            public ToolboxItemCollection GetToolboxItems(string category)
            {
                return this.toolboxService.GetToolboxItems(category);
            }

            public void RemoveToolboxItem(ToolboxItem toolboxItem)
            {
                this.toolboxService.RemoveToolboxItem(toolboxItem);
            }

            public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
            {
                this.toolboxService.RemoveToolboxItem(toolboxItem, category);
            }
            #endregion

            /// <summary>
            /// Scrolls the given item into view.
            /// </summary>
            ///
            internal void EnsureItemVisible(StripItem item)
            {
                // The item's index is compared with the scroll bar value measured in rows,
                // assuming fixed 20 px rows and a 15 px margin. With a 215 px canvas, (215-15)/20
                // = 10 rows are visible after the top one. At Value 0 an item at index 12 scrolls
                // to Value 2, and an item at index 1 with Value 4 scrolls to Value 1.
                int index;

                if (this.activeTab == null)
                    return;

                index = this.activeTab.Items.IndexOf(item);

                if (index == -1)
                    return;

                // OnScroll is called directly because setting Value in code does not raise the
                // Scroll event, and the tab's offset and canvas repaint depend on it.
                if (index < (this.scrollBar.Value))
                {
                    // The index is clamped to the scroll bar range, because ScrollBar throws for
                    // an out-of-range Value.
                    this.scrollBar.Value = Math.Max(this.scrollBar.Minimum, Math.Min(this.scrollBar.Maximum, index));
                    this.OnScroll(null, null);
                }
                else if (index > this.scrollBar.Value + (this.canvas.Height - 15) / 20)
                {
                    this.scrollBar.Value = Math.Max(this.scrollBar.Minimum, Math.Min(this.scrollBar.Maximum, index - (this.canvas.Height - 15) / 20));
                    this.OnScroll(null, null);
                }
            }

            #region Overridden control methods

            /// <summary>
            /// Overridden. Processes a dialog key.
            /// </summary>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // The base class gets the key first, so shortcuts it handles win. Return commits a
                // rename. Ctrl+Up and Ctrl+Down switch to the neighbouring tab. The plain
                // navigation keys move the active item and are ignored while renaming, so the
                // rename box keeps them. Without an active tab every key here is left unhandled.
                int index;
                bool renaming;

                if (base.ProcessCmdKey(ref msg, keyData))
                    return true;

                // While a rename is active, item navigation keys are blocked so the caret keys
                // work inside the text box.
                renaming = (this.renamedTab != null) || (this.renamedItem != null);

                if (this.activeTab == null)
                    return false;

                if (keyData == Keys.Return)
                {
                    if (this.renamedTab != null)
                    {
                        // The new text is applied before ExitRenameMode, which would otherwise
                        // discard it.
                        this.renamedTab.Text = this.renameBox.Text;
                        this.ExitRenameMode();
                    }
                    else if (this.renamedItem != null)
                    {
                        this.renamedItem.Text = this.renameBox.Text;
                        this.ExitRenameMode();
                    }
                    // Return is consumed whenever a tab is active, even when nothing is being
                    // renamed.
                    return true;
                }
                else if (keyData == Keys.Escape)
                {
                    if ((this.renamedTab == null) && (this.renamedItem != null))
                    {
                        this.ExitRenameMode();
                    }
                    // Escape is always consumed here, whatever the rename state.
                    return true;
                }
                else if (keyData == (Keys.Up | Keys.Control))
                {
                    // The target index is clamped at 0, so on the first tab Max(0, -1) keeps the
                    // same tab.
                    this.ActiveTab = this.Tabs.GetTab(Math.Max(0, this.Tabs.IndexOfTab(this.ActiveTab) - 1));
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Down | Keys.Control))
                {
                    // The target index is clamped at the last tab: with 3 tabs on index 2, Min(2,
                    // 3) stays on 2.
                    this.ActiveTab = this.Tabs.GetTab(Math.Min(this.Tabs.Count - 1, this.Tabs.IndexOfTab(this.ActiveTab) + 1));
                    this.Refresh();
                    return true;
                }
                else if (keyData == Keys.Up)
                {
                    if ((this.activeTab.Items.Count > 0) && !renaming)
                    {
                        if (this.activeTab.ActiveItem == null)
                            this.activeTab.ActiveItem = this.activeTab.Items[0];
                        else
                            this.activeTab.ActiveItem = this.activeTab.Items[Math.Max(0, this.activeTab.Items.IndexOf(this.activeTab.ActiveItem) - 1)];

                        // The hover item is cleared because TabStrip.OnMouseDown turns HotItem
                        // into the active item, and a stale hover would undo the keyboard choice.
                        this.activeTab.HotItem = null;
                        this.EnsureItemVisible(this.activeTab.ActiveItem);
                        this.Refresh();
                    }
                    return true;
                }
                else if (keyData == Keys.Down)
                {
                    if ((this.activeTab.Items.Count > 0) && !renaming)
                    {
                        if (this.activeTab.ActiveItem == null)
                            this.activeTab.ActiveItem = this.activeTab.Items[0];
                        else
                            this.activeTab.ActiveItem = this.activeTab.Items[Math.Min(this.activeTab.Items.Count - 1, this.activeTab.Items.IndexOf(this.activeTab.ActiveItem) + 1)];

                        this.activeTab.HotItem = null;
                        this.EnsureItemVisible(this.activeTab.ActiveItem);
                        this.Refresh();
                    }
                    return true;
                }
                else if ((this.activeTab.Items.Count > 0) && !renaming && (keyData == Keys.Home))
                {
                    this.activeTab.ActiveItem = this.activeTab.Items[0];
                    this.EnsureItemVisible(this.activeTab.ActiveItem);
                    this.Refresh();
                }
                else if ((this.activeTab.Items.Count > 0) && !renaming && (keyData == Keys.End))
                {
                    this.activeTab.ActiveItem = this.activeTab.Items[this.activeTab.Items.Count - 1];
                    this.EnsureItemVisible(this.activeTab.ActiveItem);
                    this.Refresh();
                }
                else if ((this.activeTab.Items.Count > 0) && !renaming && (keyData == Keys.PageUp))
                {
                    // Moves back one page. With LargeChange 10, an active item at index 12 goes to
                    // 2, and one at index 5 goes to 0.
                    index = Math.Max(0, this.activeTab.Items.IndexOf(this.activeTab.ActiveItem) - this.scrollBar.LargeChange);
                    this.activeTab.ActiveItem = this.activeTab.Items[index];
                    this.EnsureItemVisible(this.activeTab.ActiveItem);
                    this.Refresh();
                }
                else if ((this.activeTab.Items.Count > 0) && !renaming && (keyData == Keys.PageDown))
                {
                    // Moves forward one page and stops at the last item: with 15 items, an active
                    // item at index 8 plus 10 goes to Min(14, 18) = 14.
                    index = Math.Min(this.activeTab.Items.Count - 1, this.activeTab.Items.IndexOf(this.activeTab.ActiveItem) + this.scrollBar.LargeChange);
                    this.activeTab.ActiveItem = this.activeTab.Items[index];
                    this.EnsureItemVisible(this.activeTab.ActiveItem);
                    this.Refresh();
                }

                // Home, End, PageUp and PageDown also reach this line, so they update the
                // selection but are reported as not handled.
                return false;
            }

            /// <summary>
            /// Scrolls the item into view first so that the computed location is on screen. The box
            /// is then placed from LocateItem's point plus the control and canvas offsets and a 16
            /// px icon column, less 20 px for each scrolled row. At scroll value 3 the box moves up
            /// 60 px. Focus goes to the box so typing edits it directly.
            /// </summary>
            private void StartItemRename(StripItem item)
            {
                System.Drawing.Point location;

                this.EnsureItemVisible(item);

                this.renamedItem = item;
                location = this.activeTab.LocateItem(item);
                location.X += (this.Bounds.X + 5 + this.canvas.Location.X + 16);
                location.Y += (this.Bounds.Y + 3 + this.canvas.Location.Y) - (this.scrollBar.Value * 20);
                this.renameBox.Location = location;
                this.renameBox.Width = this.Width - 10;
                this.renameBox.Height = this.Font.Height - 2;
                this.renameBox.Text = item.Text;
                this.renameBox.Visible = true;
                this.renameBox.Focus();
            }

            /// <summary>
            /// The tab is resolved through its index, and the box is placed 3 px right and 1 px
            /// down from the header. If the header is not visible, GetTabLocation returns (-1,-1)
            /// and the box lands at (2,0).
            /// </summary>
            private void StartTabRename(ItemStrip tab)
            {
                int index;

                index = this.Tabs.IndexOfTab(tab);
                this.renamedTab = this.Tabs.GetTab(index);

                System.Drawing.Point location = this.GetTabLocation(this.renamedTab);
                location.X += 3;
                location.Y += 1;

                this.renameBox.Location = location;
                this.renameBox.Width = this.Width - 10;
                this.renameBox.Height = this.Font.Height - 2;
                this.renameBox.Text = this.renamedTab.Text;
                this.renameBox.Visible = true;
                this.renameBox.Focus();
            }

            /// <summary>
            /// Makes the item under the pointer the active item and repaints. The signature lets it
            /// serve as an event handler.
            /// </summary>
            private void ActivateHotItem(object sender, System.EventArgs e)
            {
                this.activeTab.ActiveItem = this.activeTab.HotItem;
                this.Refresh();
            }

            /// <summary>
            /// Each header is Font.Height+4 tall with a 1 px gap. The first loop places headers
            /// from the top up to the active tab. The second loop places later headers from the
            /// bottom and stops when one would come within a row of the top stack. With Font.Height
            /// 13, Height 300, 5 tabs and tab 1 active, tabs 0 and 1 sit at 0 and 18, and tabs 4, 3
            /// and 2 sit at 282, 264 and 246. A hidden or absent target gives (-1,-1).
            /// </summary>
            private System.Drawing.Point GetTabLocation(ItemStrip target)
            {
                ItemStrip tab;
                int top = 0;
                int bottom = 0;
                int index;

                for (index = 0; index < this.tabs.Count; index++)
                {
                    tab = this.tabs.GetTab(index);
                    top = index * (this.Font.Height + 4 + 1);

                    if (tab == target)
                        return new System.Drawing.Point(0, top);

                    bottom = top + this.Font.Height + 4;

                    // Stopping at the active tab sends every later tab to the bottom stack; the
                    // loop variable index keeps the active tab's position for the second loop.
                    if (tab == this.activeTab)
                        break;
                }

                for (int i = this.tabs.Count - 1; i > index; i--)
                {
                    tab = this.tabs.GetTab(i);
                    top = base.Height - ((this.tabs.Count - i) * (this.Font.Height + 4 + 1));

                    if (top < bottom + (this.Font.Height + 4 + 1))
                        break;

                    if (tab == target)
                        return new System.Drawing.Point(0, top);
                }

                return new System.Drawing.Point(-1, -1);
            }

            /// <summary>
            /// Hit-tests the vertical position against the same header layout that GetTabLocation
            /// uses. Both bounds are inclusive, so the 1 px gap belongs to the upper header: with
            /// Font.Height 13, y=17 hits tab 0 and y=18 hits tab 1. It returns null for the item
            /// area or when the stacks would overlap.
            /// </summary>
            private ItemStrip GetTabAt(int x, int y)
            {
                ItemStrip tab;
                int top;
                int bottom = 0;
                int index;

                for (index = 0; index < this.tabs.Count; index++)
                {
                    tab = this.tabs.GetTab(index);
                    top = index * (this.Font.Height + 4 + 1);
                    bottom = top + this.Font.Height + 4;

                    if ((y >= top) && (y <= bottom))
                        return tab;

                    if (tab == this.activeTab)
                        break;
                }

                for (int i = this.tabs.Count - 1; i > index; i--)
                {
                    tab = this.tabs.GetTab(i);
                    top = base.Height - ((this.tabs.Count - i) * (this.Font.Height + 4 + 1));

                    if (top < bottom)
                        return null;

                    if ((y >= top) && (y <= top + this.Font.Height + 4))
                        return tab;
                }

                return null;
            }

            /// <summary>
            /// Same hit test as GetTabAt, but it returns the tab's index, or -1, for use when
            /// reordering dragged tabs.
            /// </summary>
            private int GetTabIndexAt(int x, int y)
            {
                ItemStrip tab;
                int top;
                int bottom = 0;
                int index;

                for (index = 0; index < this.tabs.Count; index++)
                {
                    tab = this.tabs.GetTab(index);
                    top = index * (this.Font.Height + 4 + 1);
                    bottom = top + this.Font.Height + 4;

                    if ((y >= top) && (y <= bottom))
                        return index;

                    if (tab == this.activeTab)
                        break;
                }

                for (int i = this.tabs.Count - 1; i > index; i--)
                {
                    top = base.Height - ((this.tabs.Count - i) * (this.Font.Height + 4 + 1));

                    if (top < bottom + (this.Font.Height + 4 + 1))
                        return -1;

                    if ((y >= top) && (y <= top + this.Font.Height + 4))
                        return i;
                }

                return -1;
            }

            /// <summary>
            /// Bit 8 of KeyState is the Ctrl key. When the source allows both Move and Copy,
            /// holding Ctrl chooses Copy. Otherwise the single allowed effect is used, or None if
            /// neither is allowed.
            /// </summary>
            private static DragDropEffects GetDragEffect(DragEventArgs e)
            {
                if (((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Move) > 0) && ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Copy) > 0))
                {
                    if ((e.KeyState & 8) > 0)
                        return System.Windows.Forms.DragDropEffects.Copy;
                    else
                        return System.Windows.Forms.DragDropEffects.Move;
                }
                else if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Move) > 0)
                    return System.Windows.Forms.DragDropEffects.Move;
                else if ((e.AllowedEffect & System.Windows.Forms.DragDropEffects.Copy) > 0)
                    return System.Windows.Forms.DragDropEffects.Copy;
                else
                    return System.Windows.Forms.DragDropEffects.None;
            }

            /// <summary>
            /// Any rename ends first, so a drag never leaves the box open. Dragged items pick Copy
            /// or Move from the Ctrl key alone. A dragged tab is accepted only if it belongs to
            /// this control, and it becomes the selected tab that OnDragOver later moves. Plain
            /// strings are accepted, and any other data is refused.
            /// </summary>
            protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
            {
                ItemStrip tab;

                this.ExitRenameMode();

                base.OnDragEnter(e);

                System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));

                if (e.Data.GetDataPresent(typeof(StripItem)))
                {
                    if ((e.KeyState & 8) > 0)
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.Move;
                    }

                    return;
                }
                else if (e.Data.GetDataPresent(typeof(ItemStrip)))
                {
                    tab = (ItemStrip)e.Data.GetData(typeof(ItemStrip));

                    if (!this.Tabs.ContainsTab(tab))
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.None;
                        return;
                    }

                    this.Tabs.SetSelectedTab(tab);
                    e.Effect = ToolBoxControl.GetDragEffect(e);
                    return;
                }
                else if (e.Data.GetDataPresent(typeof(string)))
                {
                    e.Effect = ToolBoxControl.GetDragEffect(e);
                    return;
                }
                else
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.None;
                    return;
                }
            }

            protected override void OnDragLeave(System.EventArgs e)
            {
                base.OnDragLeave(e);

                // SetSelectedTab(null) also resets the previously selected tab's state, so no
                // header stays marked after the drag leaves.
                this.Tabs.SetSelectedTab(null);
                ResetSunkenItems(this.activeTab);

                this.Refresh();
            }

            /// <summary>
            /// Drag and drop event
            /// </summary>
            /// <param name="e"></param>
            protected override void OnDragDrop(DragEventArgs e)
            {
                // Handles an item dropped on a tab header. The drop is ignored unless the header
                // under the point is the one OnDragOver selected and it is clickable. Move
                // transfers the item from the active tab to the end of the target tab, and moving
                // onto the active tab itself changes nothing. Copy appends a clone to the target,
                // even when that is the active tab.
                StripItem item;
                ItemStrip target;

                base.OnDragDrop(e);

                System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));

                if (e.Data.GetDataPresent(typeof(StripItem)))
                {
                    item = (StripItem)e.Data.GetData(typeof(StripItem));

                    target = this.GetTabAt(point.X, point.Y);

                    if ((target == null) || (target != this.Tabs.GetSelectedTab()) || !target.Clickable)
                    {
                        return;
                    }

                    this.Tabs.GetSelectedTab().State = ItemState.Sunken;
                    // The style is reset so the dropped item does not keep the sunken drop-target
                    // marker.
                    item.Style = ItemStyle.Normal;

                    switch (e.Effect)
                    {
                        case DragDropEffects.Move:

                            if (this.Tabs.GetSelectedTab() != this.activeTab)
                            {
                                this.activeTab.Items.Remove(item);
                                this.Tabs.GetSelectedTab().Items.Add(item);
                            }
                            break;
                        case DragDropEffects.Copy:

                            StripItem copy = item.Clone();
                            this.Tabs.GetSelectedTab().Items.Add(copy);
                            break;
                    }

                    this.Tabs.SetSelectedTab(null);
                    this.Refresh();
                }
                else if (!e.Data.GetDataPresent(typeof(string)))
                {
                    this.Tabs.SetSelectedTab(null);
                    this.Refresh();
                }
            }

            /// <summary>
            /// The Sunken style marks the item a drop would land on during an in-tab drag (see
            /// TabStrip.OnDragOver). This resets every such item and does nothing for a null tab.
            /// </summary>
            private void ResetSunkenItems(ItemStrip tab)
            {
                if (tab == null)
                    return;

                foreach (StripItem item in tab.Items)
                {
                    if (item.Style == ItemStyle.Sunken)
                    {
                        item.Style = ItemStyle.Normal;
                    }
                }
            }

            /// <summary>
            /// DragOver fires repeatedly, so every branch repaints only when the marked tab
            /// actually changes. Dragged items select a clickable header under the cursor and are
            /// refused unless a clickable tab is selected. Dragged strings target the active tab
            /// inside dropArea, otherwise the header under the cursor, which may be null. A dragged
            /// tab is moved live to the header index under the cursor.
            /// </summary>
            protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
            {
                ItemStrip target;
                ItemStrip previous;
                int index;

                ExitRenameMode();

                base.OnDragOver(e);

                System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));

                if (e.Data.GetDataPresent(typeof(StripItem)))
                {
                    // Item markers inside the list are cleared because the cursor is now over this
                    // control and not over the canvas.
                    ResetSunkenItems(this.activeTab);
                    target = this.GetTabAt(point.X, point.Y);

                    if ((target != null) && (target != this.Tabs.GetSelectedTab()))
                    {
                        if (target.Clickable)
                        {
                            this.Tabs.SetSelectedTab(target);
                        }
                        else
                        {
                            this.Tabs.SetSelectedTab(null);
                        }

                        Refresh();
                    }

                    if ((this.Tabs.GetSelectedTab() == null) || !this.Tabs.GetSelectedTab().Clickable)
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.None;
                        return;
                    }

                    e.Effect = ToolBoxControl.GetDragEffect(e);
                    return;
                }
                else if (e.Data.GetDataPresent(typeof(string)))
                {
                    previous = this.Tabs.GetSelectedTab();

                    if (this.dropArea.Contains(point.X, point.Y))
                    {
                        this.Tabs.SetSelectedTab(this.activeTab);
                    }
                    else
                    {
                        this.Tabs.SetSelectedTab(this.GetTabAt(point.X, point.Y));
                    }

                    if (previous != this.Tabs.GetSelectedTab())
                    {
                        this.Refresh();
                    }
                    return;
                }
                else if (e.Data.GetDataPresent(typeof(ItemStrip)))
                {
                    index = this.GetTabIndexAt(point.X, point.Y);

                    if (index != -1)
                    {
                        // The dragged tab is the one OnDragEnter selected. Removing and
                        // reinserting it reorders the tabs: dragging A of A,B,C over index 2 gives
                        // B,C,A. RemoveTab hands ActiveTab to a neighbour if the dragged tab was
                        // active.
                        ItemStrip dragged = this.Tabs.GetSelectedTab();
                        this.Tabs.RemoveTab(dragged);
                        this.Tabs.InsertTab(index, dragged);
                        this.Refresh();
                    }

                    e.Effect = System.Windows.Forms.DragDropEffects.Move;
                }
            }

            /// <summary>
            /// Works only while the scroll bar is visible. Only the sign of Delta counts, so each
            /// wheel event moves a fixed amount. With 3 wheel lines and Value 5, an upward notch
            /// gives 2. A non-positive system setting scrolls by a page (LargeChange) instead, and
            /// the result is clamped to the scroll bar range.
            /// </summary>
            protected override void OnMouseWheel(MouseEventArgs e)
            {
                int value;

                base.OnMouseWheel(e);

                if (!this.scrollBar.Visible)
                {
                    return;
                }

                if (SystemInformation.MouseWheelScrollLines <= 0)
                {
                    value = this.scrollBar.Value - System.Math.Sign(e.Delta) * this.scrollBar.LargeChange;
                }
                else
                {
                    value = this.scrollBar.Value - System.Math.Sign(e.Delta) * SystemInformation.MouseWheelScrollLines;
                }

                this.scrollBar.Value = System.Math.Max(this.scrollBar.Minimum, System.Math.Min(this.scrollBar.Maximum, value));
                this.OnScroll(null, null);
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Loads the 16x16 icon strip from this type's resources, with magenta as the
            /// transparent colour. Image 0 becomes the icon of every "edit tab..." entry that
            /// LoadToolBox creates, so this must run before LoadToolBox.
            /// </summary>
            private void InitializeResources()
            {
                this.components = new System.ComponentModel.Container();
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ToolBoxControl));
                imageList = new System.Windows.Forms.ImageList(this.components);
                this.imageList.ImageSize = new System.Drawing.Size(16, 16);
                this.imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)(rm.GetObject("imageList1.ImageStream"));
                this.imageList.TransparentColor = System.Drawing.Color.Magenta;
                this.Name = "ControlWalkerToolbox";
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                // Only the right button arms a tab switch; other buttons fall through to the base
                // behaviour.
                if (e.Button != MouseButtons.Right)
                    return;

                ItemStrip tab = this.GetTabAt(e.X, e.Y);

                if (tab != null)
                {
                    this.pressedTab = tab;
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {

                // Releasing any button activates a tab armed by a right press, wherever the
                // release happens.
                if (this.pressedTab != null)
                {
                    this.ActiveTab = this.pressedTab;
                    this.pressedTab.State = ItemState.Sunken;
                    this.pressedTab = null;
                }

                // Any rename still open is discarded, not committed, when the mouse is released.
                this.ExitRenameMode();

                this.Refresh();
                base.OnMouseUp(e);
            }

            /// <summary>
            /// Called by the scroll bar and directly with null arguments. It stores the offset in
            /// the active tab and repaints only the canvas, which is the only part that scrolls.
            /// </summary>
            private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
            {
                if (this.activeTab == null)
                    return;

                this.activeTab.ScrollOffset = this.scrollBar.Value;
                this.canvas.Refresh();
            }

            /// <summary>
            /// Clears the tab strips first, then removes every item from the toolbox service, so
            /// both the UI and the data end up empty.
            /// </summary>
            public void ClearAll()
            {
                this.ClearTabs();

                foreach (System.Drawing.Design.ToolboxItem item in this.toolboxService.GetToolboxItems())
                {
                    this.toolboxService.RemoveToolboxItem(item);
                }
            }


            /// <summary>
            /// Each tab's items are emptied before the collection is cleared. Resetting ActiveTab
            /// afterwards saves the old tab's scroll offset and leaves nothing for the canvas to
            /// paint.
            /// </summary>
            private void ClearTabs()
            {
                foreach (ItemStrip tab in this.Tabs)
                {
                    tab.Items.Clear();
                }

                this.Tabs.Clear();
                this.ActiveTab = null;
                this.Refresh();
            }

            /// <summary>
            /// Rebuilds the UI from the service. Each category becomes a tab whose first entry is
            /// an "edit tab..." item with no ToolboxItem attached, followed by that category's
            /// items. A failure in any category is rethrown as a new Exception whose message starts
            /// with the entry text, which stops the load. Afterwards the stored category is
            /// activated, falling back to the first tab.
            /// </summary>
            public void LoadToolBox()
            {
                ClearTabs();

                this.toolboxService.AddItemUsed(new EventHandler(OnToolboxItemUsed));

                foreach (string category in this.toolboxService.CategoryNames)
                {
                    try
                    {
                        // canvas.GetOwner() is this control, so tabs go into this control's own
                        // collection.
                        ItemStrip tab = this.canvas.GetOwner().Tabs.AddTab(new ItemStrip(category));

                        // The Changed subscription keeps the service's selected toolbox item in
                        // step with the active item; see OnTabChanged.
                        tab.Changed += new System.EventHandler(this.OnTabChanged);

                        tab.Items.Add(new StripItem("edit tab...", null, new Bitmap(this.imageList.Images[0])));

                        foreach (ToolboxItem toolboxItem in this.toolboxService.GetToolboxItems(category))
                        {
                            tab.Items.Add(new StripItem(toolboxItem.DisplayName, toolboxItem, toolboxItem.Bitmap));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception("edit tab..." + ex.Message);
                    }
                }

                // A blank category name, including a blank default, activates the first tab.
                // Otherwise the stored name is tried and the first tab is used if no tab matches.
                if (this.SelectedCategory.Trim().Length == 0)
                {
                    if (this.canvas.GetOwner().Tabs.Count > 0)
                    {
                        this.canvas.GetOwner().ActiveTab = this.canvas.GetOwner().Tabs.GetTab(0);
                    }
                }
                else
                {
                    if (this.SelectTab(this.selectedCategory) == false)
                    {
                        if (this.canvas.GetOwner().Tabs.Count > 0)
                        {
                            this.canvas.GetOwner().ActiveTab = this.canvas.GetOwner().Tabs.GetTab(0);
                        }
                    }
                }
            }

            /// <summary>
            /// After the service reports an item as used, the active item resets to index 0. After
            /// LoadToolBox that index is the "edit tab..." entry, which carries no ToolboxItem.
            /// </summary>
            private void OnToolboxItemUsed(object sender, System.EventArgs e)
            {
                if (this.activeTab.Items.Count > 0)
                {
                    this.activeTab.ActiveItem = this.activeTab.Items[0];
                    this.canvas.Refresh();
                }
            }

            private void OnTabChanged(object sender, System.EventArgs e)
            {
                // The Tag cast with as turns entries without a ToolboxItem, such as "edit tab...",
                // into a null selection.
                StripItem item = (sender as ItemStrip).ActiveItem;

                if (item != null)
                {
                    this.toolboxService.SetSelectedToolboxItem(item.Tag as System.Drawing.Design.ToolboxItem);
                }
                else
                {
                    this.toolboxService.SetSelectedToolboxItem(null);
                }
            }


            #endregion

    #region Panels

	/// <summary>
	/// ToolBoxContainer
	/// </summary>

    internal class TabStrip : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by the owning control's constructor. Most handlers here use it without a null check,
        /// so the strip works only after SetOwner.
        /// </summary>
        private ToolBoxControl owner = null;
        private System.Drawing.Point mouseLocation;

        public ToolBoxControl GetOwner()
        {
            return this.owner;
        }

        public void SetOwner(ToolBoxControl value)
        {
            this.owner = value;
        }

        public TabStrip()
        {
            this.ResizeRedraw = true;
            // Drop events reach this strip's handlers only once AllowDrop is turned on, and the
            // constructor leaves it off.
            this.AllowDrop = false;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if ((this.owner != null) && (this.owner.activeTab != null))
            {
                // All item painting is delegated to the active tab over the full client area.
                // Nothing is painted when there is no owner or no active tab.
                this.owner.activeTab.PaintItems(e.Graphics, this.Font, new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            owner.ExitRenameMode();

            // Drops into the item list need a clickable active tab. Strings and dragged items then
            // get their effect from GetDragEffect.
            if ((this.owner.activeTab == null)
                || !this.owner.activeTab.Clickable)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }

            if (e.Data.GetDataPresent(typeof(string))
                || e.Data.GetDataPresent(typeof(StripItem)))
            {
                e.Effect = ToolBoxControl.GetDragEffect(e);
                return;
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }
        }

        protected override void OnDragLeave(System.EventArgs e)
        {
            base.OnDragLeave(e);

            // Clears the header marker and the sunken item marker so nothing stays highlighted
            // after the drag leaves the list.
            owner.Tabs.SetSelectedTab(null);
            owner.ResetSunkenItems(owner.activeTab);
            this.Refresh();
        }

        protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
        {
            int index;

            base.OnDragDrop(e);
            System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));

            if (e.Data.GetDataPresent(typeof(StripItem)))
            {
                StripItem item = (StripItem)e.Data.GetData(typeof(StripItem));
                
                // Move reorders within the active tab using the sunken item that OnDragOver
                // marked. Its index is read before the dragged item is removed. Dragging A in
                // [E,A,B,C] onto C (index 3) gives [E,B,C,A]. Dragging C onto A (index 1) gives
                // [E,C,A,B].
                DragDropEffects effect = e.Effect;

                switch (effect)
                {
                    case System.Windows.Forms.DragDropEffects.Move:
                        StripItem target = owner.activeTab.ItemAt(point.X, point.Y);

                        // Dropping onto the active item, which is normally the dragged one, leaves
                        // the order unchanged.
                        if (target != owner.activeTab.ActiveItem)
                        {
                            index = owner.activeTab.Items.IndexOfSunken();

                            if (index != -1)
                            {
                                this.owner.activeTab.Items.Remove(item);
                                this.owner.activeTab.Items.Insert(index, item);
                            }
                        }
                        break;
                    case System.Windows.Forms.DragDropEffects.Copy:
                        // The clone is reset to Normal style and appended to the end of the active
                        // tab, whatever item lies under the drop point.
                        StripItem copy = item.Clone();
                        copy.Style = ItemStyle.Normal;
                        this.owner.activeTab.Items.Add(copy);
                        break;
                }

                // All drop markers are cleared and the whole owner is repainted, so the headers
                // and the list agree again.
                this.owner.ResetSunkenItems(this.owner.activeTab);
                this.owner.Tabs.SetSelectedTab(null);
                this.owner.Refresh();
            }
            else if (!e.Data.GetDataPresent(typeof(string)))
            {
                this.owner.Tabs.SetSelectedTab(null);
                this.owner.Refresh();
            }
        }


        private void ClearSunkenItems(ItemStrip tab)
        {
            foreach (StripItem item in tab.Items)
            {
                if (item.Style == ItemStyle.Sunken)
                {
                    item.Style = ItemStyle.Normal;
                }
            }
        }

        /// <summary>
        /// Any rename ends as soon as a drag moves over the list. For dragged items, the item under
        /// the cursor becomes the single sunken drop target. An empty area or the active item
        /// clears the markers instead, and hovering the active item also sets the tab's state to
        /// Selected. Dragged strings select the active tab as their target. Items already marked
        /// sunken are skipped, so repeated DragOver events do not repaint.
        /// </summary>
        protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
        {
            base.OnDragOver(e);
            this.owner.ExitRenameMode();
            System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));

            if (e.Data.GetDataPresent(typeof(StripItem)))
            {
                if (!owner.activeTab.Clickable)
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.None;
                    return;
                }

                StripItem target = this.owner.activeTab.ItemAt(point.X, point.Y);

                if (target == null)
                {
                    this.owner.ResetSunkenItems(this.owner.activeTab);
                    this.owner.Refresh();
                }
                else if (target == this.owner.activeTab.ActiveItem)
                {
                    this.owner.ResetSunkenItems(this.owner.activeTab);
                    this.owner.activeTab.State = ItemState.Selected;
                    this.owner.Refresh();
                }
                else if (target.Style != ItemStyle.Sunken)
                {
                    this.owner.ResetSunkenItems(this.owner.activeTab);
                    target.Style = ItemStyle.Sunken;
                    this.owner.Tabs.SetSelectedTab(this.owner.activeTab);
                    this.owner.Refresh();
                }

                // The effect is set even when no item lies under the cursor; OnDragDrop then finds
                // no sunken index and does not move anything.
                e.Effect = ToolBoxControl.GetDragEffect(e);
                return;
            }
            else if (e.Data.GetDataPresent(typeof(string)))
            {
                if (this.owner.activeTab != this.owner.Tabs.GetSelectedTab())
                {
                    this.owner.Tabs.SetSelectedTab(this.owner.activeTab);
                    this.owner.Refresh();
                }
                return;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (this.owner.activeTab == null)
                return;

            // The hover item is cleared when the pointer leaves, so it no longer names an item
            // that is not under the pointer.
            this.owner.activeTab.HotItem = null;
            this.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.owner.activeTab != null)
            {
                // Any button makes the hover item the active item. If HotItem is null at that
                // moment, the active item becomes null too.
                this.owner.activeTab.ActiveItem = this.owner.activeTab.HotItem;
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.owner != null) {
                this.owner.ExitRenameMode();
                this.Refresh();
            }

            base.OnMouseUp(e);
        }
    }

    #endregion

    #region Wrapers and collections

    /// <summary>
    /// The prevalent Tabs collection.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    internal partial class TabCollection : System.Collections.ICollection
    {
        /// <summary>
        /// Tab marked as a drag source or drop target during drag and drop. It is separate from the
        /// owner's active tab, and only SetSelectedTab changes it.
        /// </summary>
        private ItemStrip selectedTab;
        private ToolBoxControl owner;
        /// <summary>
        /// Untyped list of ItemStrip entries; GetTab casts each one on access.
        /// </summary>
        private System.Collections.ArrayList items = new System.Collections.ArrayList();

        public TabCollection(ToolBoxControl value)
        {
            this.owner = value;
        }

        int System.Collections.ICollection.Count
        {
            get { return this.items.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// The collection itself serves as the lock object, and IsSynchronized reports false, so
        /// callers must lock on their own.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Appends without checking for duplicates and returns the same tab, so LoadToolBox can
        /// configure it in one expression.
        /// </summary>
        internal virtual ItemStrip AddTab(ItemStrip tab)
            {
                this.items.Add(tab);
                return tab;
            }

            /// <summary>
            /// Clear tabs
            /// </summary>
            ///
            public virtual void Clear()
            {
                // Leaves selectedTab and the owner's ActiveTab unchanged; ClearTabs resets
                // ActiveTab itself.
                this.items.Clear();
            }

            /// <summary>
            /// Check if tab exists.
            /// </summary>
            ///
            internal bool ContainsTab(ItemStrip tab)
            {
                return this.items.Contains(tab);
            }

            /// <summary>
            /// Get tab collection enumerator.
            /// </summary>
            ///
            public System.Collections.IEnumerator GetEnumerator()
            {
                return this.items.GetEnumerator();
            }

            /// <summary>
            /// Gets a tab index.
            /// </summary>
            ///
            internal int IndexOfTab(ItemStrip tab)
            {
                return this.items.IndexOf(tab);
            }

            /// <summary>
            /// Gets tab at given index.
            /// </summary>
            ///
            internal ItemStrip GetTab(int index)
            {
                // The ArrayList indexer throws ArgumentOutOfRangeException for an index outside
                // 0..Count-1.
                return ((ItemStrip)this.items[index]);
            }

            /// <summary>
            /// Sets tab at given index.
            /// </summary>
            /// 
            internal void SetTab(int index, ItemStrip tab)
            {
                // Replaces the entry without the ActiveTab handoff that RemoveTab performs.
                this.items[index] = tab;
            }

            /// <summary>
            /// Copy to
            /// </summary>
            ///
            public void CopyTo(System.Array array, int index)
            {
                this.items.CopyTo(array, index);
            }

            /// <summary>
            /// Get the current tab.
            /// </summary>
            ///
            internal ItemStrip GetSelectedTab()
            {
                return this.selectedTab;
            }

            /// <summary>
            /// Set the current tab.
            /// </summary>
            ///
            internal void SetSelectedTab(ItemStrip tab)
            {
                // The previous tab's state goes back to Sunken and the new one becomes Selected.
                // Passing null just removes the mark. Passing the current tab sets it Sunken and
                // then Selected again.
                if (this.selectedTab != null)
                    this.selectedTab.State = ItemState.Sunken;

                this.selectedTab = tab;

                if (this.selectedTab != null)
                    this.selectedTab.State = ItemState.Selected;
            }

            /// <summary>
            /// Insert a new tab.
            /// </summary>
            ///
            internal virtual ItemStrip InsertTab(int index, ItemStrip tab)
            {
                // Accepts any index from 0 to Count, and inserting at Count appends.
                this.items.Insert(index, tab);
                return tab;
            }

            /// <summary>
            /// Remove the given tab.
            /// </summary>
            ///
            internal virtual void RemoveTab(ItemStrip tab)
            {
                int index;

                // Removing the active tab first hands activation to the previous tab, otherwise
                // the next one, otherwise none, while the tab is still listed. In A,B,C, removing
                // active A activates B, and removing active C also activates B.
                if (tab == this.owner.ActiveTab)
                {
                    index = IndexOfTab(tab);

                    if (index > 0) // if we have previous entries - switch to previous
                    {
                        this.owner.ActiveTab = this.GetTab(index - 1);
                    }
                    else if (index < (this.Count - 1)) // if index is not last - switch to next
                    {
                        this.owner.ActiveTab = this.GetTab(index + 1);
                    }
                    else this.owner.ActiveTab = null;
                }

                // Removing a tab that is not in the list does nothing.
                this.items.Remove(tab);
            }

            /// <summary>
            /// Remove the tab at the given index.
            /// </summary>
            ///
            public virtual void RemoveTabAt(int index)
            {
                // Removes by position without the ActiveTab handoff that RemoveTab performs.
                this.items.RemoveAt(index);
            }
        }

        #endregion
        }
}
