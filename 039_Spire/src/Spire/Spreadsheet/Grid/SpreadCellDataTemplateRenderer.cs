/*
 * Draws grid cells as a ContentControl that shows the cell through a data template: an item
 * template for display and an edit template for the current cell. Both look up a template by
 * resource key first and fall back to the template object held on the style info. While a cell is
 * current, the renderer listens for TextBox text changes and ComboBox selection changes that
 * bubble up from the templated content. It also listens for PropertyChanged on the cell value when
 * that value implements INotifyPropertyChanged. Any of these can call OnRefresh once the value
 * differs, and every handler attached in an Attach method is removed in its matching Detach
 * method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;


namespace Spire.Spreadsheet.Grid
{       
    internal class SpreadCellDataTemplateRenderer : Spire.Spreadsheet.Grid.GridVirtualizingCellRenderer<System.Windows.Controls.ContentControl>
    {
        #region SpreadCellDataTemplateRenderer
        /// <summary>
        /// Both handler delegates are built once in the constructor, so AttachSelectionHandler and
        /// DetachSelectionHandler pass the same instances to AddHandler and RemoveHandler.
        /// </summary>
        RoutedEventHandler textBoxTextChangedHandler;
        SelectionChangedEventHandler comboBoxSelectionChangedHandler;
        object oldCellValue;
        /// <summary>
        /// Keeps the exact object whose PropertyChanged was subscribed, so DetachValueNotifier
        /// unsubscribes from that object even if the cell now holds a different value.
        /// </summary>
        INotifyPropertyChanged oldCellValueAsNotifyPropertyChanged;

        public SpreadCellDataTemplateRenderer()
        {
            this.IsFocusable = true;
            this.AllowRecycle = true;

            this.textBoxTextChangedHandler = new RoutedEventHandler(_textBox_TextChanged);
            this.comboBoxSelectionChangedHandler = new SelectionChangedEventHandler(_comboBox_SelectionChanged);
        }

        #endregion

        #region Initialize Event Hooks

        #region RefreshCellStyle

        /// <summary>
        /// Chooses the edit template. A non-null CellEditTemplateKey that resolves through the grid
        /// control's TryFindResource wins. If there is no key, or the lookup returns null,
        /// CellEditTemplate is assigned even when it is null.
        /// </summary>
        internal override void RefreshCellStyle(ContentControl uiElement, GridRenderStyleInfo styleInfo)
        {
            base.RefreshCellStyle(uiElement, styleInfo);

            bool hasTemplate = false;
            DataTemplate editTemplate = null;

            if (styleInfo.CellEditTemplateKey != null)
            {
                // The direct cast throws InvalidCastException if the key resolves to a resource
                // that is not a DataTemplate.
                editTemplate = (DataTemplate)styleInfo.GridControl.TryFindResource(styleInfo.CellEditTemplateKey);
                hasTemplate = editTemplate != null;

                if (hasTemplate)
                    uiElement.ContentTemplate = editTemplate;
            }

            if (!hasTemplate)
            {
                uiElement.ContentTemplate = styleInfo.CellEditTemplate;
            }

            GridControlBase.SetDelayLoad(uiElement, false);
        }

        #endregion

        #region ApplyCellStyle

        /// <summary>
        /// Mirrors RefreshCellStyle, but for the display template: CellItemTemplateKey is resolved
        /// first, and CellItemTemplate is the fallback.
        /// </summary>
        public override void ApplyCellStyle(ContentControl item, GridRenderStyleInfo styleInfo)
        {
            base.ApplyCellStyle(item, styleInfo);

            bool hasTemplate = false;
            DataTemplate itemTemplate = null;

            if (styleInfo.CellItemTemplateKey != null)
            {
                itemTemplate = (DataTemplate)styleInfo.GridControl.TryFindResource(styleInfo.CellItemTemplateKey);
                hasTemplate = itemTemplate != null;

                if (hasTemplate)
                    item.ContentTemplate = itemTemplate;
            }

            if (!hasTemplate)
            {
                item.ContentTemplate = styleInfo.CellItemTemplate;
            }

            Spire.Spreadsheet.Grid.GridControlBase.SetDelayLoad(item, false);
        }

        #endregion

        #endregion

        #region Arrange element

        /// <summary>
        /// ArrangeCell and MeasureCell are overridden with empty bodies and do not call base, so
        /// the base arrange and measure logic never runs for these cells.
        /// </summary>
        protected override void ArrangeCell(UIElement uiElement, Rect rect)
        {
        }

        protected override void MeasureCell(UIElement uiElement, Size size)
        {
        }
        #endregion

        #region Bound UI in GridControlBase.CurrentCell.PropertyChanged event

        /// <summary>
        /// Subscribes only when the current cell element's Content is a GridStyleInfo whose
        /// CellValue implements INotifyPropertyChanged. Any other value leaves no value
        /// subscription.
        /// </summary>
        protected override void AttachValueNotifier()
        {
            GridStyleInfo currentStyle = null;

            base.AttachValueNotifier();

            if (this.CurrentCellUIElement != null)
            {
                currentStyle = this.CurrentCellUIElement.Content as GridStyleInfo;

                if (currentStyle != null)
                    this.oldCellValueAsNotifyPropertyChanged = currentStyle.CellValue as INotifyPropertyChanged;

                if (this.oldCellValueAsNotifyPropertyChanged != null)
                    this.oldCellValueAsNotifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(oldCellValueAsNotifyPropertyChanged_PropertyChanged);
            }
        }

        protected override void DetachValueNotifier()
        {
            base.DetachValueNotifier();

            if (this.oldCellValueAsNotifyPropertyChanged != null)
                this.oldCellValueAsNotifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(oldCellValueAsNotifyPropertyChanged_PropertyChanged);
            // Clearing the field makes a second detach a no-op.
            this.oldCellValueAsNotifyPropertyChanged = null;
        }

        /// <summary>
        /// Reads the new value from CurrentStyle rather than from the sender. It skips changes that
        /// arrive during arrange or while the current cell is cancelling an edit. A refresh also
        /// needs CanRefresh to allow it.
        /// </summary>
        void oldCellValueAsNotifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            object newValue;

            // No changes for the value is allowed for the Arrange process.
            if (this.IsInArrange)
                return;

            if (this.CurrentCell.IsInCancelEdit)
                return;

            newValue = this.CurrentStyle.CellValue;

            if ((this.HasChanged(newValue) || this.oldCellValue == null) && this.CanRefresh())
                OnRefresh();
        }
        #endregion

        #region Key handling

        /// <summary>
        /// Checks run in a fixed order. Any Ctrl combination or Tab returns true before the switch
        /// is reached. End, Home and Delete start editing and return false. Arrow keys return true
        /// only when the cell is not editing. Every other key goes to the base handler.
        /// </summary>
        protected override bool HandleKeyDown(KeyEventArgs e)
        {
            bool controlPressed;
            Key key;

            controlPressed = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            if (controlPressed)
                return true;

            key = e.Key;
            if (key == Key.Tab)
                return true;

            switch (key)
            {
                case Key.End:
                case Key.Home:
                case Key.Delete:
                    this.CurrentCell.BeginEdit(true);
                    return false;
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    return !this.CurrentCell.IsEditing;
            }

            return base.HandleKeyDown(e);
        }

        #endregion

        #region Bind Events

        internal override void AttachSelectionHandler(ContentControl uiElement)
        {
            base.AttachSelectionHandler(uiElement);

            uiElement.AddHandler(TextBox.TextChangedEvent, this.textBoxTextChangedHandler);
            uiElement.AddHandler(ComboBox.SelectionChangedEvent, this.comboBoxSelectionChangedHandler);
        }

        internal override void DetachSelectionHandler(ContentControl uiElement)
        {
            // Clearing Content first drops the previous cell's data from the element before it is
            // recycled.
            uiElement.Content = null;
            uiElement.RemoveHandler(TextBox.TextChangedEvent, this.textBoxTextChangedHandler);
            uiElement.RemoveHandler(ComboBox.SelectionChangedEvent, this.comboBoxSelectionChangedHandler);

            base.DetachSelectionHandler(uiElement);
        }

        /// <summary>
        /// Runs for any selection change that bubbles through the cell element. It returns early
        /// during arrange, when the source's IgnoreChangedEvent flag is true, when the source is
        /// not inside the current cell, or while an edit is ending. It refreshes only if
        /// CurrentStyle.CellValue has changed and CanRefresh allows it.
        /// </summary>
        void _comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Selector selector;
            object newValue;
            bool? oldIgnoreChangedEvent;

            // No changes for the value is allowed for the Arrange process.
            if (this.IsInArrange)
                return;

            selector = e.OriginalSource as Selector;

            oldIgnoreChangedEvent = Spire.Spreadsheet.Grid.GridControlBase.GetIgnoreChangedEvent(selector);

            if (oldIgnoreChangedEvent.HasValue && oldIgnoreChangedEvent.Value)
                return;

            if (!this.IsInCurrentCell(selector))
                return;

            if (this.CurrentCell.IsInEndEdit)
                return;

            newValue = CurrentStyle.CellValue;

            if (this.HasChanged(newValue) && this.CanRefresh())
                OnRefresh();
        }

        /// <summary>
        /// Uses the same guard sequence as the ComboBox handler. When no refresh happens, whether
        /// because the value is unchanged or CanRefresh refuses, the text box is queued for undo
        /// instead.
        /// </summary>
        void _textBox_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBoxBase textBox;
            object newValue;
            bool? oldIgnoreChangedEvent;

            // No changes for the value is allowed for the Arrange process.
            if (this.IsInArrange)
                return;

            textBox = e.OriginalSource as TextBoxBase;

            oldIgnoreChangedEvent = Spire.Spreadsheet.Grid.GridControlBase.GetIgnoreChangedEvent(textBox);

            if (oldIgnoreChangedEvent.HasValue && oldIgnoreChangedEvent.Value)
                return;

            if (!this.IsInCurrentCell(textBox))
                return;

            if (this.CurrentCell.IsInEndEdit)
            {
                return;
            }

            newValue = CurrentStyle.CellValue;

            if (this.HasChanged(newValue) && this.CanRefresh())
                OnRefresh();
            else
                this.QueueTextBoxUndo(textBox);
        }

        #endregion
        
        #region GetElementText and OnTextInput

        /// <summary>
        /// Ignores the renderer argument and always reads CurrentStyle. A null CellValue yields an
        /// empty string; any other value yields its ToString().
        /// </summary>
        internal override string GetElementText(ContentControl renderer)
        {
            return CurrentStyle.CellValue != null ? CurrentStyle.CellValue.ToString() : string.Empty;
        }

        /// <summary>
        /// Typed text ends any edit in progress and then begins a new one with true. The event args
        /// are not marked as handled here.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            this.CurrentCell.EndEdit();
            this.CurrentCell.BeginEdit(true);
        }
        #endregion
    }
}
