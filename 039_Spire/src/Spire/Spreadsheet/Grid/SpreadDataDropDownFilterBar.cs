/*
 * Turns a filter-bar cell into a combo box whose list holds either a column-supplied items source
 * or the distinct values of the cell's column, and turns a pick or typed text into a filter on
 * that column. PrepareDropDown and RefreshDropDown detach and then reattach the text box, list box
 * and drop-down handlers, fill the list when it is empty and set the text box from the cell value.
 * Key-up, list clicks and Enter copy the chosen text into previousFilterText and then call
 * SaveFilterToDataContent to apply an Equals filter. They remove the column's filter at index 0
 * instead for text "3", for the empty list entry or for a matching list item. After most filter
 * changes, RefreshFilterStatusMessage rebuilds one status string from every visible column's
 * filters and sends it to the enclosing SpreadDataControl's status bar.
 * CurrentCell.IsInDropDownFilterCell is raised around these filter updates and lowered once they
 * finish.
 */
using Spire.Linq;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Filter-bar cell renderer built on the combo-box drop-down. Editability comes from the
    /// column's FilterBarStyle.IsEditable, list items come from SetItemsSource, and filters are
    /// written through the SpreadDataTableModel that owns the grid.
    /// </summary>
    internal class SpreadDataDropDownFilterBar : SpreadCellDropDownCellRenderer<SpreadCellComboBoxDropDown>
    {
        /// <summary>
        /// Nearest ScrollViewer ancestor of the grid, found in ActivateFilterEditor.
        /// ScrollViewer_PreviewMouseDown reads its viewport size to spot clicks outside the
        /// scrolled content.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Text that SaveFilterToDataContent passes to ApplyFilter. Callers must set it just before
        /// saving: key-up stores the typed text, and list clicks and Enter store the selected
        /// value's text.
        /// </summary>
        private string previousFilterText = string.Empty;
        /// <summary>
        /// Render optimization is turned off for this cell type, so the base renderer does not take
        /// its optimized rendering path for it.
        /// </summary>
        public SpreadDataDropDownFilterBar()
        {
            SupportsRenderOptimization = false;
        }

        /// <summary>
        /// Detaching before attaching keeps each handler registered once, however often the cell is
        /// prepared. The list is filled only while it is empty, and the first entry is selected.
        /// For column values that entry is the blank item SetItemsSource inserts. The text box text
        /// then comes from the cell value, as the branches below show.
        /// </summary>
        internal override void PrepareDropDown(SpreadCellComboBoxDropDown celluiElement, GridRenderStyleInfo style)
        {
            DetachEditorHandlers(celluiElement);
            AttachEditorHandlers(celluiElement);
            if (celluiElement.ListBoxPart != null && celluiElement.ListBoxPart.Items.Count == 0)
            {
                SetItemsSource(celluiElement, style);
                celluiElement.ListBoxPart.SelectedIndex = 0;
            }
            if (celluiElement.TextBoxPart != null)
            {
                celluiElement.TextBoxPart.Foreground = new SolidColorBrush(Colors.Black);
            }
            if (celluiElement.TextBoxPart == null || celluiElement.ListBoxPart == null)
                return;
            string columnCaption = style.CellValue.ToString();
            SpreadDataControl gridControl = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(GridControl);
            // A cell value longer than one character that begins with "3" loses that first
            // character. For example, "3Price" shows as "Price", while a plain "3" or "Price" is
            // shown unchanged by the last line of the method.
            if (columnCaption.Length > 1 && columnCaption.Remove(1) == String.Format("{0}", 3))
            {
                // Without groups, or while the text box is still empty, the stripped cell value
                // replaces the text. With groups and existing text, the current text is kept, and
                // only a leading "3" is stripped from it.
                if (!gridControl.Model.Table.HasGroups || celluiElement.TextBoxPart.Text == String.Empty)
                {
                    celluiElement.TextBoxPart.Text = columnCaption.Remove(0, 1);
                    return;
                }
                if (celluiElement.TextBoxPart.Text.Length > 1 && celluiElement.TextBoxPart.Text.Remove(1) == String.Format("{0}", 3))
                {
                    celluiElement.TextBoxPart.Text = celluiElement.TextBoxPart.Text.Remove(0, 1);
                }
                return;
            }
            celluiElement.TextBoxPart.Text = columnCaption;
        }

        /// <summary>
        /// The base refresh runs first. After that, the steps match PrepareDropDown: handler
        /// rewiring, filling an empty list, black text and the same "3"-prefix caption rule. A
        /// change to either method's caption logic has to be made in both.
        /// </summary>
        public override void RefreshDropDown(SpreadCellComboBoxDropDown celluiElement, GridRenderStyleInfo style)
        {
            base.RefreshDropDown(celluiElement, style);
            DetachEditorHandlers(celluiElement);
            AttachEditorHandlers(celluiElement);
            if (celluiElement.ListBoxPart != null && celluiElement.ListBoxPart.Items.Count == 0)
            {
                SetItemsSource(celluiElement, style);
                celluiElement.ListBoxPart.SelectedIndex = 0;
            }
            if (celluiElement.TextBoxPart != null)
            {
                celluiElement.TextBoxPart.Foreground = new SolidColorBrush(Colors.Black);
            }
            if (celluiElement.TextBoxPart == null || celluiElement.ListBoxPart == null)
                return;
            String columnCaption = style.CellValue.ToString();
            SpreadDataControl gridControl = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(GridControl);
            if (columnCaption.Length > 1 && columnCaption.Remove(1) == String.Format("{0}", 3))
            {
                if (!gridControl.Model.Table.HasGroups || celluiElement.TextBoxPart.Text == String.Empty)
                {
                    celluiElement.TextBoxPart.Text = columnCaption.Remove(0, 1);
                    return;
                }
                if (celluiElement.TextBoxPart.Text.Length > 1 && celluiElement.TextBoxPart.Text.Remove(1) == String.Format("{0}", 3))
                {
                    celluiElement.TextBoxPart.Text = celluiElement.TextBoxPart.Text.Remove(0, 1);
                }
                return;
            }
            celluiElement.TextBoxPart.Text = columnCaption;
        }

        /// <summary>
        /// Runs when the filter editor becomes active. It hooks the scroll viewer, reloads the list
        /// from current data, applies the editable or exclusive style and focuses the combo box. In
        /// AutoComplete mode it also starts editing and selects all text, so the first keystroke
        /// replaces the old filter text.
        /// </summary>
        protected override void ActivateFilterEditor()
        {
            scrollViewer = DependencyObjectExtensions.FindParentElementOfType<ScrollViewer>(GridControl);
            if (scrollViewer != null)
            {
                // Removing before adding stops repeated activations from stacking several copies
                // of the handler on the same scroll viewer.
                scrollViewer.PreviewMouseDown -= ScrollViewer_PreviewMouseDown;
                scrollViewer.PreviewMouseDown += ScrollViewer_PreviewMouseDown;
            }
            if (CurrentCellUIElement != null)
            {
                SetItemsSource(CurrentCellUIElement, CurrentStyle);
            }
            ApplyDropDownStyle();
            if (CurrentCellUIElement == null)
                return;
            CurrentCellUIElement.Focus();
            // AutoComplete is set only by ApplyDropDownStyle for columns whose FilterBarStyle is
            // editable. Exclusive columns stay focused on the combo box without entering edit
            // mode.
            if (CurrentCellUIElement.DropDownStyle == GridDropDownStyle.AutoComplete)
            {
                CurrentCell.BeginEdit();
                CurrentCellUIElement.TextBoxPart.Focus();
                CurrentCellUIElement.TextBoxPart.Select(0, CurrentCellUIElement.TextBoxPart.Text.Length);
            }
        }

        /// <summary>
        /// Positions beyond ViewportWidth or ViewportHeight lie outside the visible content, for
        /// example over a scroll bar. With a viewport 400 wide, a press at X 410 moves focus to the
        /// grid if the combo box or its text box holds it. A press at X 300 does nothing.
        /// </summary>
        private void ScrollViewer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point mouseDownPoint = e.GetPosition(scrollViewer);
            if (mouseDownPoint.X > scrollViewer.ViewportWidth || mouseDownPoint.Y > scrollViewer.ViewportHeight)
            {
                if (CurrentCellUIElement != null && (CurrentCellUIElement.IsFocused || CurrentCellUIElement.TextBoxPart.IsFocused) && GridControl != null)
                {
                    GridControl.Focus();
                }
            }
        }

        /// <summary>
        /// Maps the column's FilterBarStyle.IsEditable onto both the style and the live combo box.
        /// Editable columns get AutoComplete with writable text. Others get Exclusive, are
        /// read-only and set IsDisabled. New entries are turned off in both cases. The method
        /// returns without change when no column resolves or no combo box exists.
        /// </summary>
        internal void ApplyDropDownStyle()
        {
            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
            if (viewColumn == null || CurrentCellUIElement == null)
            {
                return;
            }
            if (viewColumn.FilterBarStyle.IsEditable)
            {
                CurrentStyle.DropDownStyle = GridDropDownStyle.AutoComplete;
                CurrentCellUIElement.DropDownStyle = GridDropDownStyle.AutoComplete;
                IsAutoComplete = true;
                IsAllowNewEntries = false;
                IsDisabled = false;
                CurrentCellUIElement.IsReadOnly = false;
            }
            else
            {
                CurrentStyle.DropDownStyle = GridDropDownStyle.Exclusive;
                CurrentCellUIElement.DropDownStyle = GridDropDownStyle.Exclusive;
                IsDisabled = true;
                IsAutoComplete = false;
                IsAllowNewEntries = false;
                CurrentCellUIElement.IsReadOnly = true;
            }
        }

        /// <summary>
        /// While the current cell is editing, the base reset is skipped, so the filter state stays
        /// as it is during typing.
        /// </summary>
        public override void ResetFilterState()
        {
            if (HasCurrentCellState && CurrentCell.IsEditing)
            {
                return;
            }
            base.ResetFilterState();
        }

        /// <summary>
        /// The drop-down filter flag is cleared before the base ends the edit. Afterwards the
        /// grid's scrolling width is reset for this cell's row and column.
        /// </summary>
        protected override void EndFilterEdit()
        {
            CurrentCell.IsInDropDownFilterCell = false;
            base.EndFilterEdit();
            GridControl.ResetScrollingWidth(CellRowColumnIndex);
        }

        /// <summary>
        /// Fills both the list box and the cell model's list from one of two sources. A column
        /// FilterBarStyle.ItemsSource is used as given, with ValueMember and DisplayMember applied
        /// when set and no blank entry added. Otherwise the list is built from the column's record
        /// values, with a blank first entry.
        /// </summary>
        private void SetItemsSource(SpreadCellComboBoxDropDown celluiElement, GridRenderStyleInfo style)
        {
            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
            if (viewColumn != null && viewColumn.FilterBarStyle.ItemsSource != null)
            {
                celluiElement.ListBoxPart.ItemsSource = viewColumn.FilterBarStyle.ItemsSource;
                GridListModel.ListModel.ItemsSource = viewColumn.FilterBarStyle.ItemsSource;
                if (viewColumn.FilterBarStyle.ValueMember != null)
                {
                    celluiElement.ListBoxPart.SelectedValuePath = viewColumn.FilterBarStyle.ValueMember;
                }
                if (viewColumn.FilterBarStyle.DisplayMember != null)
                {
                    celluiElement.ListBoxPart.DisplayMemberPath = viewColumn.FilterBarStyle.DisplayMember;
                }
                return;
            }
            // Without a FilterBarStyle source, the model must be a SpreadDataTableModel, because a
            // direct cast is used here.
            SpreadDataTableModel gridModel = (SpreadDataTableModel)GridControl.Model;
            // The cell's column index is mapped to an index into VisibleColumns. A result of -1,
            // or a view with no records, leaves both lists untouched.
            int columnIndex = SpreadDataTableModelHelper.ResolveToScrollColumnIndex(gridModel, style.CellRowColumnIndex.ColumnIndex);
            if (columnIndex == -1 || gridModel.View.Records == null)
            {
                return;
            }
            List<object> collection = EnumerateColumnValues(columnIndex).ToList<object>();
            // Duplicates are dropped, then values are sorted, with DBNull keyed by NullFilterText
            // and a null sorted before other values. Nulls are then shown as NullFilterText. For
            // example, B, null, A, B becomes B, null, A, then null, A, B, then NullFilterText, A,
            // B. DBNull entries keep their value and only use the text as the sort key.
            List<object> itemsSource = collection.Distinct()
                .OrderBy(t => t == DBNull.Value ? (object)gridModel.TableProperties.NullFilterText : t)
                .Select(t => t != null ? t : (object)gridModel.TableProperties.NullFilterText)
                .ToList<object>();
            // The empty string at index 0 is the entry that clears the filter. The Enter handling
            // in ProcessDropDownKey removes the column filter when this item is chosen.
            itemsSource.Insert(0, "");
            if (celluiElement.ListBoxPart != null)
            {
                celluiElement.ListBoxPart.ItemsSource = itemsSource;
            }

            // The cell model's list receives the same list as the list box, so index lookups such
            // as FindItemIndex in ProcessDropDownKey work on the items the user sees.
            GridListModel.ListModel.ItemsSource = itemsSource;
        }

        /// <summary>
        /// Each time the drop-down opens, the list is reloaded so it reflects current record
        /// values. Stale highlights are then cleared, the selection is dropped when the text is
        /// empty, the selected container is highlighted, and PerformItemListSearch realigns the
        /// selection with the typed text.
        /// </summary>
        private void ComboBoxPart_DropDownOpened(object sender, EventArgs e)
        {
            SpreadCellComboBoxDropDown comboBox = sender as SpreadCellComboBoxDropDown;
            if (comboBox == null || !comboBox.IsDropDownOpen)
                return;
            SetItemsSource(comboBox, CurrentStyle);
            HoverListBox listBox = comboBox.ListBoxPart;
            if (listBox.SelectedIndex > -1)
            {
                for (int i = 0; i < listBox.Items.Count; i++)
                {
                    // Containers are looked up only once generation has started. Items without a
                    // generated container give null and are skipped.
                    if (listBox.ItemContainerGenerator.Status != GeneratorStatus.NotStarted)
                    {
                        HoverListBoxItem item = (HoverListBoxItem)listBox.ItemContainerGenerator.ContainerFromIndex(i);
                        if (item != null)
                        {
                            item.IsHighlighted = false;
                        }
                    }
                }
            }
            // With empty text, nothing is treated as chosen, so the later highlight step and the
            // search start with no selection.
            if (comboBox.TextBoxPart.Text == string.Empty)
            {
                listBox.SelectedIndex = -1;
            }
            if (listBox.SelectedIndex > -1)
            {
                HoverListBoxItem selectedItem = (HoverListBoxItem)listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex);
                if (selectedItem != null && !selectedItem.IsHighlighted)
                {
                    selectedItem.IsHighlighted = true;
                }
            }
            PerformItemListSearch(comboBox.ListBoxPart);
        }

        /// <summary>
        /// Lazy iterator that yields one value per record in View.Records, in record order,
        /// duplicates and nulls included. Nothing runs until the sequence is enumerated, as
        /// SetItemsSource does with ToList. Suspend and Resume enclose only the column lookup. The
        /// record count is read again on each step.
        /// </summary>
        public virtual IEnumerable<object> EnumerateColumnValues(int columnIndex)
        {
            SpreadDataTableModel tableModel = GridControl.Model as SpreadDataTableModel;
            tableModel.Suspend();
            SpreadDataVisibleColumn column = tableModel.TableProperties.VisibleColumns[columnIndex];
            tableModel.Resume();
            for (int recordIndex = 0; recordIndex < tableModel.View.Records.Count; recordIndex++)
            {
                object value = null;
                // Unbound columns read their value by record position. Bound columns read it from
                // the record's Data object by MappingName.
                if (column.IsUnbound)
                {
                    value = tableModel.Table.GetItemValue(recordIndex, column.MappingName);
                }
                else
                {
                    value = tableModel.Table.GetRecordValue(tableModel.View.Records[recordIndex].Data, column.MappingName);
                }
                yield return value;
            }
        }

        /// <summary>
        /// Must stay paired one-for-one with DetachEditorHandlers. A handler added here but not
        /// removed there would fire twice after the next PrepareDropDown or RefreshDropDown.
        /// Without a list box part, nothing is attached.
        /// </summary>
        protected override void AttachEditorHandlers(SpreadCellComboBoxDropDown celluiElement)
        {
            if (celluiElement.ListBoxPart == null)
                return;
            celluiElement.AddDropDownOpenedHandler(ComboBoxPart_DropDownOpened);
            celluiElement.ListBoxPart.PreviewMouseLeftButtonUp += ListBox_MouseUp;
            celluiElement.TextBoxPart.PreviewMouseDown += ComboBoxPart_MouseDown;
            celluiElement.LostFocus += ComboBoxPart_LostFocused;
            celluiElement.TextBoxPart.PreviewKeyDown += OnEditorKeyDown;
            celluiElement.TextBoxPart.TextChanged += OnFilterTextChanged;
            celluiElement.TextBoxPart.KeyUp += TextBoxPart_KeyUp;
        }

        protected override void DetachEditorHandlers(SpreadCellComboBoxDropDown celluiElement)
        {
            if (celluiElement.ListBoxPart == null)
                return;
            celluiElement.RemoveDropDownOpenedHandler(ComboBoxPart_DropDownOpened);
            celluiElement.ListBoxPart.PreviewMouseLeftButtonUp -= ListBox_MouseUp;
            celluiElement.TextBoxPart.PreviewMouseDown -= ComboBoxPart_MouseDown;
            celluiElement.LostFocus -= ComboBoxPart_LostFocused;
            celluiElement.TextBoxPart.PreviewKeyDown -= OnEditorKeyDown;
            celluiElement.TextBoxPart.TextChanged -= OnFilterTextChanged;
            celluiElement.TextBoxPart.KeyUp -= TextBoxPart_KeyUp;
        }

        /// <summary>
        /// A press in the text box of an editable column activates the cell, makes the text
        /// writable and selects all of it, so typing replaces the current filter. For a column that
        /// is not editable, the text box is made read-only. With no column resolved, the read-only
        /// path is taken.
        /// </summary>
        private void ComboBoxPart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
            if (CurrentCellUIElement == null)
                return;
            if (CurrentCellUIElement.TextBoxPart == null)
                return;
            if (viewColumn != null && viewColumn.FilterBarStyle.IsEditable)
            {
                CurrentCell.Activate(true);
                CurrentCellUIElement.TextBoxPart.IsReadOnly = false;
                CurrentCellUIElement.IsReadOnly = false;
                CurrentCellUIElement.TextBoxPart.SelectAll();
                CurrentCellUIElement.TextBoxPart.Focus();
                CurrentCellUIElement.TextBoxPart.Select(0, CurrentCellUIElement.TextBoxPart.Text.Length);
                return;
            }
            CurrentCellUIElement.TextBoxPart.IsReadOnly = true;
        }

        /// <summary>
        /// Acts only when the text is empty. It removes the column's filter at index 0, the same
        /// slot every clearing path in this class uses. It then sets the text to the string that
        /// GeneratedInternalTypeHelper.DecryptString returns for argument 6 and rebuilds the status
        /// message.
        /// </summary>
        private void ComboBoxPart_LostFocused(object sender, RoutedEventArgs e)
        {
            if (CurrentCellUIElement.TextBoxPart.Text != "")
                return;
            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
            if (viewColumn.Filters.Count > 0)
            {
                viewColumn.Filters.RemoveAt(0);
            }
            CurrentCellUIElement.TextBoxPart.Text = GeneratedInternalTypeHelper.DecryptString("", 6);
            RefreshFilterStatusMessage();
        }

        /// <summary>
        /// The base handling runs first. The same editable or read-only toggle as
        /// ComboBoxPart_MouseDown is then applied for mouse events routed through the grid's mouse
        /// controller.
        /// </summary>
        public override void OnMouseControllerEvent(int nRow, int nCol, MouseControllerEventArgs aeKeyDown)
        {
            base.OnMouseControllerEvent(nRow, nCol, aeKeyDown);
            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
            if (CurrentCellUIElement == null)
                return;
            if (CurrentCellUIElement.TextBoxPart == null)
                return;
            if (viewColumn != null && viewColumn.FilterBarStyle.IsEditable)
            {
                CurrentCell.Activate(true);
                CurrentCellUIElement.TextBoxPart.IsReadOnly = false;
                CurrentCellUIElement.IsReadOnly = false;
                CurrentCellUIElement.TextBoxPart.SelectAll();
                CurrentCellUIElement.TextBoxPart.Focus();
                CurrentCellUIElement.TextBoxPart.Select(0, CurrentCellUIElement.TextBoxPart.Text.Length);
                return;
            }
            CurrentCellUIElement.TextBoxPart.IsReadOnly = true;
        }

        /// <summary>
        /// The drop-down style is refreshed before the base handles the key, so the base sees the
        /// column's current editability.
        /// </summary>
        protected override void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            ApplyDropDownStyle();
            base.OnEditorKeyDown(sender, e);
        }

        /// <summary>
        /// Clears the status bar as soon as the text becomes empty. Non-empty text gets its message
        /// from TextBoxPart_KeyUp instead.
        /// </summary>
        protected override void OnFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            base.OnFilterTextChanged(sender, e);
            if ((sender as TextBox).Text == string.Empty)
            {
                UpdateMessage(String.Empty);
            }
        }

        /// <summary>
        /// After each key release, non-empty text other than "3" is applied as an Equals filter.
        /// Text "3" removes the filter at index 0, and empty text changes no filter here. Then the
        /// best-matching list item is selected and the status is refreshed for non-empty text. The
        /// drop-down filter flag is raised for this whole sequence.
        /// </summary>
        private void TextBoxPart_KeyUp(object sender, KeyEventArgs e)
        {
            SpreadDataVisibleColumn gridColumn = null;
            TextBox TextBox = sender as TextBox;
            try
            {
                CurrentCell.IsInDropDownFilterCell = true;
                previousFilterText = TextBox.Text;
                if (TextBox.Text != String.Format("{0}", 3) && TextBox.Text != "")
                {
                    SaveFilterToDataContent();
                }
                if (TextBox.Text == String.Format("{0}", 3))
                {
                    gridColumn = GetViewColumnByColumn();
                    if (gridColumn.Filters.Count > 0)
                    {
                        gridColumn.Filters.RemoveAt(0);
                    }
                }
            }
            catch
            {
                if (TextBox.Text == String.Format("{0}", 3))
                {
                    gridColumn = GetViewColumnByColumn();
                    if (gridColumn.Filters.Count > 0)
                    {
                        gridColumn.Filters.RemoveAt(0);
                    }
                }
            }
            string searchValue;
            // The list selection follows the typed text, using SearchComboItem's best match,
            // before highlight and current item are brought in line.
            int bestMatchIndex = SearchComboItem(CurrentCellUIElement.TextBoxPart.Text, true, -1, true, out searchValue);
            CurrentCellUIElement.ListBoxPart.SelectedIndex = bestMatchIndex;
            PerformItemListSearch(CurrentCellUIElement.ListBoxPart);
            if (TextBox.Text != String.Empty)
            {
                RefreshFilterStatusMessage();
            }
            CurrentCell.IsInDropDownFilterCell = false;
        }

        /// <summary>
        /// The cell model viewed as the filter-bar cell model. The cast uses "as", so this is null
        /// when the cell model has another type.
        /// </summary>
        private SpreadDataDropDownFilterBarCellModel ComboBoxModel
        {
            get
            {
                return CellModel as SpreadDataDropDownFilterBarCellModel;
            }
        }

        /// <summary>
        /// A list click is ignored during arrange, when nothing is selected, or within 20 pixels of
        /// the list's right edge. For example, with ActualWidth 200, a release at X 185 is ignored
        /// and one at X 150 is handled. Otherwise the item's display text goes into the cell and
        /// the column filter is updated.
        /// </summary>
        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var helperClick = sender as HoverListBox;
            Point mouseUpPoint = e.GetPosition(helperClick);
            if (IsInArrange)
                return;
            if (helperClick.SelectedItem == null)
                return;
            if (mouseUpPoint.X > helperClick.ActualWidth - 20)
                return;
            CurrentCell.BeginEdit();
            object newValue = helperClick.SelectedItem;
            newValue = GetItemCurrencyPosition(helperClick, newValue);
            if (CurrentCellUIElement != null)
            {
                // SuspendEvents is held around the text assignment, so handlers that check it skip
                // this change made in code.
                SuspendEvents = true;
                CurrentCellUIElement.Text = newValue != null ? newValue.ToString() : string.Empty;
                SuspendEvents = false;
            }
            // Cell text and filter content are written only if the text has not already been
            // changed and a current cell exists.
            if (!AlreadyTextChanged && HasCurrentCellState)
            {
                UpdateCellText(newValue != null ? newValue.ToString() : string.Empty);
                SaveFilterToDataContent(CellRowColumnIndex, newValue);
            }
            CurrentCell.IsInDropDownFilterCell = true;
            // A selected item whose text equals the string that
            // GeneratedInternalTypeHelper.DecryptString returns for argument 2 removes the filter
            // at index 0. Any other item sets previousFilterText from SelectedValue and applies
            // the filter.
            if (helperClick.SelectedItem.ToString() == GeneratedInternalTypeHelper.DecryptString("", 2))
            {
                SpreadDataVisibleColumn gridColumn = GetViewColumnByColumn();
                if (gridColumn != null && gridColumn.Filters.Count > 0)
                {
                    gridColumn.Filters.RemoveAt(0);
                }
            }
            else
            {
                previousFilterText = helperClick.SelectedValue.ToString();
                SaveFilterToDataContent();
            }
            RefreshFilterStatusMessage();
            CurrentCell.IsInDropDownFilterCell = false;
            CurrentCellUIElement.ListBoxPart.SelectedItem = helperClick.SelectedValue;
            PerformItemListSearch(CurrentCellUIElement.ListBoxPart);
        }

        /// <summary>
        /// Resolves the current cell's column in VisibleColumns, or returns null when there is no
        /// current cell state, the model is not a SpreadDataTableModel, or the index is out of
        /// range. For example, a resolved index of 5 with five visible columns gives null, because
        /// valid indexes are 0 to 4.
        /// </summary>
        private SpreadDataVisibleColumn GetViewColumnByColumn()
        {
            SpreadDataVisibleColumn viewColumn = null;
            if (!HasCurrentCellState)
                return viewColumn;
            SpreadDataTableModel gridModel = GridControl.Model as SpreadDataTableModel;
            int viewColumnIndex = SpreadDataTableModelHelper.ResolveToScrollColumnIndex(gridModel, CellRowColumnIndex.ColumnIndex);
            if (gridModel != null && gridModel.TableProperties != null && gridModel.TableProperties.VisibleColumns.Count > 0
                && viewColumnIndex >= 0 && gridModel.TableProperties.VisibleColumns.Count > viewColumnIndex)
            {
                viewColumn = gridModel.TableProperties.VisibleColumns[viewColumnIndex];
            }
            return viewColumn;
        }

        /// <summary>
        /// Handles keys for the filter drop-down. Handled events and a missing combo box return
        /// false at once. For Left and Right the result is true only when the caret cannot move
        /// further that way inside the text. Up and Down with the list open always return false and
        /// mark the key handled.
        /// </summary>
        protected override bool ProcessDropDownKey(KeyEventArgs keyEventArgs)
        {
            bool IsCtrl = (keyEventArgs.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool IsAlt = (keyEventArgs.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0;
            bool IsShift = (keyEventArgs.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;
            if (keyEventArgs.Handled)
            {
                return false;
            }
            if (CurrentCellUIElement == null)
            {
                return false;
            }
            // Alt+Down, F4, or Space in Exclusive mode toggle the drop-down and mark the key
            // handled. The same key still falls through to the switch below.
            if ((IsAlt && keyEventArgs.SystemKey == Key.Down) || keyEventArgs.Key == Key.F4
                || (CurrentStyle.DropDownStyle == GridDropDownStyle.Exclusive && keyEventArgs.Key == Key.Space))
            {
                CurrentCellUIElement.IsDropDownOpen = !CurrentCellUIElement.IsDropDownOpen;
                keyEventArgs.Handled = true;
            }
            HoverListBox HelperClick = CurrentCellUIElement.ListBoxPart;
            HoverListBoxItem Item = null;
            // While editing, Ctrl or Shift combinations other than Tab return false before any
            // key-specific handling.
            if ((IsCtrl || IsShift) && CurrentCell.IsEditing && keyEventArgs.Key != Key.Tab)
            {
                return false;
            }
            Key CurrentKey = keyEventArgs.Key;
            switch (CurrentKey)
            {
                case Key.Tab:
                    CurrentCell.IsInDropDownFilterCell = false;
                    if (CurrentCellUIElement.TextBoxPart != null)
                    {
                        CurrentCellUIElement.TextBoxPart.SelectionStart = 0;
                    }
                    return true;
                // With a selection and no arrange pass running, the keyboard-tracked current item
                // becomes the selection if the list is open. Its display text is written to the
                // cell, the list closes and the model's current index is synced. The filter is
                // then cleared for the blank entry or applied for any other value. Without Shift,
                // the edit also ends and the cell is activated again.
                case Key.Enter:
                    if (!IsInArrange && HelperClick.SelectedItem != null)
                    {
                        if (IsDroppedDown)
                        {
                            HelperClick.SelectedItem = HelperClick.Items.CurrentItem;
                        }
                        object newValue = HelperClick.SelectedItem;
                        Type type = HelperClick.SelectedItem.GetType();
                        // For simple item types, other than those deriving directly from Type, the
                        // text is read through DisplayMemberPath. Property descriptors come from
                        // the source's ITypedList when it has one, and from TypeDescriptor
                        // otherwise.
                        if (PropertyValueHelper.IsSimpleType(type) && type.BaseType != typeof(Type))
                        {
                            if (HelperClick.ItemsSource is ITypedList)
                            {
                                PropertyDescriptorCollection SubProps = ((ITypedList)HelperClick.ItemsSource).GetItemProperties(null);
                                newValue = PropertyDescriptorExtensions.GetValue(SubProps, HelperClick.SelectedItem, HelperClick.DisplayMemberPath).ToString();
                            }
                            else
                            {
                                newValue = TypeDescriptor.GetProperties(HelperClick.SelectedItem.GetType())[HelperClick.DisplayMemberPath].GetValue(HelperClick.SelectedItem).ToString();
                            }
                        }
                        SuspendEvents = true;
                        CurrentCellUIElement.Text = newValue != null ? newValue.ToString() : string.Empty;
                        SuspendEvents = false;
                        CurrentCell.BeginEdit();
                        CurrentCellUIElement.IsDropDownOpen = false;
                        ComboBoxModel.ListModel.CurrentIndex = ComboBoxModel.FindItemIndex(CurrentStyle, newValue);
                        if (!AlreadyTextChanged)
                        {
                            UpdateCellText(newValue != null ? newValue.ToString() : string.Empty);
                            SaveFilterToDataContent(CellRowColumnIndex, newValue);
                            keyEventArgs.Handled = true;
                        }
                        // The empty-text item is the blank first entry that SetItemsSource
                        // inserts, so choosing it removes the column filter.
                        if (HelperClick.SelectedItem.ToString() == String.Empty)
                        {
                            SpreadDataVisibleColumn viewColumn = GetViewColumnByColumn();
                            if (viewColumn != null && viewColumn.Filters.Count > 0)
                            {
                                viewColumn.Filters.RemoveAt(0);
                            }
                        }
                        else
                        {
                            previousFilterText = HelperClick.SelectedValue.ToString();
                            SaveFilterToDataContent();
                        }
                    }
                    if (!IsShift)
                    {
                        CurrentCell.EndEdit();
                        CurrentCell.Activate();
                        keyEventArgs.Handled = true;
                    }
                    return true;
                // Escape closes an open list, cancels the edit and deactivates the cell, so typed
                // text not yet saved is discarded.
                case Key.Escape:
                    if (CurrentCellUIElement.IsDropDownOpen)
                    {
                        CurrentCellUIElement.IsDropDownOpen = false;
                    }
                    CurrentCell.CancelEdit();
                    CurrentCell.Deactivate();
                    keyEventArgs.Handled = true;
                    return true;
                case Key.Home:
                case Key.End:
                    return !CurrentCell.IsEditing;
                // Outside editing, Left returns true. While editing, it returns true only with the
                // caret at position 0; for example, caret at 0 gives true and caret at 2 gives
                // false.
                case Key.Left:
                    if (!CurrentCell.IsEditing)
                        return true;
                    if (CurrentCellUIElement.TextBoxPart == null)
                        return false;
                    return CurrentCellUIElement.TextBoxPart.SelectionStart == 0;
                // Outside editing, Right returns true. While editing, it returns true only when
                // the whole text is selected; for example, "abc" with SelectionLength 3 gives
                // true.
                case Key.Right:
                    if (!CurrentCell.IsEditing)
                        return true;
                    TextBox textbox = CurrentCellUIElement.TextBoxPart;
                    if (textbox == null)
                        return false;
                    return textbox.SelectionLength == textbox.Text.Length;
                // With the list open, the current item moves back one. The SelectedIndex > 0 guard
                // stops at the first entry. The new item is highlighted and its text copied into
                // the text box with CanProcessKey off. The key is marked handled whether or not
                // anything moved.
                case Key.Up:
                    if (IsDroppedDown)
                    {
                        PerformItemListSearch(HelperClick);
                        if (HelperClick.SelectedIndex > 0)
                        {
                            Item = (HoverListBoxItem)HelperClick.ItemContainerGenerator.ContainerFromIndex(HelperClick.Items.IndexOf(HelperClick.Items.CurrentItem));
                            if (Item != null)
                            {
                                Item.IsHighlighted = false;
                                HelperClick.Items.MoveCurrentToPrevious();
                                if (HelperClick.Items.CurrentItem != null)
                                {
                                    HelperClick.SelectedItem = HelperClick.Items.CurrentItem;
                                    Item = (HoverListBoxItem)HelperClick.ItemContainerGenerator.ContainerFromIndex(HelperClick.Items.IndexOf(HelperClick.Items.CurrentItem));
                                    HelperClick.HighlightItem(Item);
                                    CanProcessKey = false;
                                    // The text comes from HelperClick.SelectedItem, which was set
                                    // to the new current item just above.
                                    CurrentCellUIElement.TextBoxPart.Text = GetItemCurrencyPosition(HelperClick, Item).ToString();
                                    CurrentCellUIElement.TextBoxPart.SelectAll();
                                }
                            }
                        }
                        keyEventArgs.Handled = true;
                        return false;
                    }
                    if (CurrentCellUIElement.TextBoxPart == null)
                    {
                        keyEventArgs.Handled = true;
                        return false;
                    }
                    return true;
                // With the list open, the current item moves forward one. The bound SelectedIndex
                // <= Count - 2 keeps the last item in place; with four items, index 2 advances to
                // 3, but index 3 stays. SelectedIndex is then set from the new current item.
                case Key.Down:
                    if (IsDroppedDown)
                    {
                        PerformItemListSearch(HelperClick);
                        if (HelperClick.SelectedIndex >= 0 && HelperClick.SelectedIndex <= HelperClick.Items.Count - 2 && HelperClick.Items.CurrentItem != null)
                        {
                            Item = (HoverListBoxItem)HelperClick.ItemContainerGenerator.ContainerFromIndex(HelperClick.Items.IndexOf(HelperClick.Items.CurrentItem));
                            if (Item != null)
                            {
                                Item.IsHighlighted = false;
                                HelperClick.Items.MoveCurrentToNext();
                                HelperClick.SelectedItem = HelperClick.Items.CurrentItem;
                                Item = (HoverListBoxItem)HelperClick.ItemContainerGenerator.ContainerFromIndex(HelperClick.Items.IndexOf(HelperClick.Items.CurrentItem));
                                HelperClick.HighlightItem(Item);
                                CanProcessKey = false;
                                CurrentCellUIElement.TextBoxPart.Text = GetItemCurrencyPosition(HelperClick, Item).ToString();
                                CurrentCellUIElement.TextBoxPart.SelectAll();
                                HelperClick.SelectedIndex = HelperClick.Items.IndexOf(HelperClick.Items.CurrentItem);
                            }
                        }
                        keyEventArgs.Handled = true;
                        return false;
                    }
                    if (CurrentCellUIElement.TextBoxPart == null)
                    {
                        keyEventArgs.Handled = true;
                        return false;
                    }
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// If the collection has no current item but a selection exists, only the current item is
        /// moved to the selection, so Up and Down start from it. Otherwise the best match for the
        /// text is selected and its container highlighted. That container is null when it has not
        /// been generated.
        /// </summary>
        private void PerformItemListSearch(HoverListBox c)
        {
            if (c.Items.CurrentItem == null && c.SelectedIndex > -1)
            {
                c.Items.MoveCurrentTo(c.SelectedItem);
                return;
            }
            string searchValue;
            var bestMatchIndex = SearchComboItem(CurrentCellUIElement.TextBoxPart.Text, true, -1, true, out searchValue);
            c.SelectedIndex = bestMatchIndex;
            var itemToHighlight = (HoverListBoxItem)c.ItemContainerGenerator.ContainerFromIndex(bestMatchIndex);
            c.HighlightedItem = itemToHighlight;
        }

        /// <summary>
        /// The result depends only on SelectedItem; the passed value is never returned unchanged.
        /// For non-simple types, or types deriving directly from Type, the item's ToString is
        /// returned. Otherwise DisplayMemberPath is read through ITypedList or TypeDescriptor.
        /// </summary>
        private static object GetItemCurrencyPosition(HoverListBox HelperClick, object newValue)
        {
            Type type = HelperClick.SelectedItem.GetType();
            if (!PropertyValueHelper.IsSimpleType(type) || type.BaseType == typeof(Type))
            {
                return HelperClick.SelectedItem.ToString();
            }
            if (HelperClick.ItemsSource is ITypedList)
            {
                PropertyDescriptorCollection SubProps = ((ITypedList)HelperClick.ItemsSource).GetItemProperties(null);
                newValue = PropertyDescriptorExtensions.GetValue(SubProps, HelperClick.SelectedItem, HelperClick.DisplayMemberPath).ToString();
            }
            else
            {
                newValue = TypeDescriptor.GetProperties(HelperClick.SelectedItem.GetType())[HelperClick.DisplayMemberPath].GetValue(HelperClick.SelectedItem).ToString();
            }
            return newValue;
        }

        /// <summary>
        /// Walks the visible columns in order and collects every FilterPredicate in their Filters.
        /// The first filter's text is followed by Convert.ToChar(3). Each later one is preceded by
        /// that character, its PredicateType name and the character again. For filters X then Y,
        /// the result is X, separator, separator, PredicateType name, separator, Y.
        /// </summary>
        private void RefreshFilterStatusMessage()
        {
            SpreadDataTableModel model = (SpreadDataTableModel)GridControl.Model;
            if (model == null || model.Grid == null)
                return;
            string StatusText = "";
            int filterIndex = 0;
            foreach (SpreadDataVisibleColumn gridColumn in model.TableProperties.VisibleColumns)
            {
                if (gridColumn == null || gridColumn.Filters.Count <= 0)
                    continue;
                foreach (FilterPredicate filter in gridColumn.Filters.OfType<FilterPredicate>())
                {
                    if (filter == null)
                        continue;
                    if (filterIndex > 0)
                    {
                        StatusText = StatusText + Convert.ToChar(3) + filter.PredicateType.ToString() + Convert.ToChar(3) + GetPredicateText(filter, gridColumn);
                    }
                    else
                    {
                        StatusText = StatusText + GetPredicateText(filter, gridColumn) + Convert.ToChar(3);
                    }
                    filterIndex++;
                }
            }
            // A result that is empty after Trim clears the status bar instead of showing the
            // separators alone.
            if (StatusText.Trim() == "")
            {
                UpdateMessage("");
                return;
            }
            UpdateMessage(StatusText);
        }

        /// <summary>
        /// Writes the message to the StatusBarMessage of the nearest SpreadDataControl ancestor of
        /// the model's grid. It does nothing when there is no model, no grid or no such ancestor.
        /// </summary>
        private void UpdateMessage(string Message)
        {
            SpreadDataTableModel model = (SpreadDataTableModel)GridControl.Model;
            if (model != null && model.Grid != null)
            {
                SpreadDataControl gridControl = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(model.Grid);
                if (gridControl != null)
                {
                    gridControl.StatusBarMessage = Message;
                }
            }
        }

        /// <summary>
        /// Applies an Equals filter with previousFilterText and the table-wide
        /// FilterBarPredicateType to the current cell's column. It returns silently when that
        /// column cannot be resolved. Callers set previousFilterText first, because this method
        /// reads no text itself.
        /// </summary>
        private void SaveFilterToDataContent()
        {
            SpreadDataTableModel model = (SpreadDataTableModel)GridControl.Model;
            SpreadDataVisibleColumn gridColumn = GetViewColumnByColumn();
            if (gridColumn == null)
                return;
            int filterColumn = SpreadDataTableModelHelper.ResolveToScrollColumnIndex(model, CellRowColumnIndex.ColumnIndex);
            if (model == null || model.TableProperties == null || model.TableProperties.VisibleColumns.Count <= 0)
                return;
            if (filterColumn < 0 || model.TableProperties.VisibleColumns.Count <= filterColumn)
                return;
            model.ApplyFilter(gridColumn, previousFilterText, FilterType.Equals, model.TableProperties.FilterBarPredicateType, false, true);
        }

        /// <summary>
        /// The column label is HeaderText when non-empty, else MappingName, else empty. The label
        /// is wrapped in the string that GeneratedInternalTypeHelper.DecryptString returns for
        /// argument 6. That same string is placed around the filter value. Every FilterType case,
        /// including default, builds identical text, so the output does not vary with FilterType.
        /// </summary>
        private string GetPredicateText(FilterPredicate filter, SpreadDataVisibleColumn gridColumn)
        {
            string filterValue = filter.FilterValue.ToString();
            FilterType filterType = filter.FilterType;
            string columnName = "";
            if (gridColumn != null)
            {
                if (gridColumn.HeaderText != "")
                {
                    columnName = gridColumn.HeaderText;
                }
                else if (gridColumn.MappingName != "")
                {
                    columnName = gridColumn.MappingName;
                }
                else
                {
                    columnName = "";
                }
            }
            columnName = GeneratedInternalTypeHelper.DecryptString("", 6) + columnName + GeneratedInternalTypeHelper.DecryptString("", 6);
            switch (filterType)
            {
                case FilterType.LessThan:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.LessThanOrEqual:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.Equals:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.NotEquals:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.GreaterThanOrEqual:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.GreaterThan:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.StartsWith:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.EndsWith:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                case FilterType.Contains:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
                default:
                    return columnName + GeneratedInternalTypeHelper.DecryptString("", 6) + filterValue + GeneratedInternalTypeHelper.DecryptString("", 6);
            }
        }
    }
}
