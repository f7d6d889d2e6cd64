/*
 * Displays and edits grid cells through a WPF RichTextBox. If a live RichTextBox is already
 * attached to the cell, DrawCell only copies the flow direction to it. Otherwise DrawCell works
 * out bounds inside the cell margins, paints the background with a shared painter and then calls
 * the base drawing. ApplyCellStyle and RefreshCellStyle give the box either the edited
 * FlowDocument or a one-run document built from the cell value. Handlers added by
 * AttachSelectionHandler write the document back to the grid model when focus is lost, and
 * DetachSelectionHandler removes them. HandleKeyDown picks the result returned for each key while
 * a cell is being edited.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Scroll;
using System.Windows.Media;
using System.Windows.Input;

internal class RichTextCellRenderer:GridVirtualizingCellRenderer<RichTextBox> {
    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="RichTextCellRenderer"/> class.
    /// </summary>
    public RichTextCellRenderer()
    {
        this.IsControlTextShown = false;

        this.IsFocusable = true;

        this.SupportsRenderOptimization = true;

        this.AllowTransparentBackground = true;

        this.AllowRecycle = true;
    }
    #endregion
    #region Background
    /// <summary>
    /// One painter instance serves every cell this renderer draws; DrawCell uses it only to fill
    /// the background.
    /// </summary>
    private RichTextCellPainter painter = new RichTextCellPainter();
    protected override void DrawCell(DrawingContext dc, RenderCellArgs args, Spire.Spreadsheet.Grid.GridRenderStyleInfo style)
    {
        // When the cell already has a live RichTextBox, that box draws its own content, so only
        // its FlowDirection is synced and background painting is skipped.
        if(args.CellUIElements!=null)
        {
            RichTextBox textBox = (RichTextBox)args.CellUIElements.UIElements[0];
            textBox.FlowDirection = style.FlowDirection;
            return;
        }
        System.Windows.Thickness margins = style.TextMargins.ToWpfThickness();
        if (style.HasImageIndex)
        {
            margins = style.AdjustPaddingForImageContentAlignment(margins, args.CellRect.Size);
        }
        else
        {
            margins = style.ErrorInfo.PaddingAfterIncrementDecrementButton(margins, args.CellRect.Size);
        }
        System.Windows.Rect rect = args.MarginBounds(args.CellRect, margins);
        // Left and Right margins are raised to at least 2 (a left margin of 0 becomes 2) before
        // the bounds are computed again further down.
        margins.Left = Math.Max(margins.Left, 2);
        margins.Right = Math.Max(margins.Right, 2);
        if (style.HorizontalAlignment == Spire.Spreadsheet.Grid.GridHorizontalAlignment.General)
        {
            // With General alignment and an error icon on the left, the left margin is set to 20,
            // which replaces the clamped value.
            if (style.ErrorInfo.HasErrorMessage && style.ErrorInfo.ErrorContentAlignment == ImageContentAlignment.Left)
            {
                margins.Left = 20;
            }
        }
        rect = args.MarginBounds(args.CellRect, margins);
        // An empty rectangle ends drawing here, so neither the background nor the base drawing
        // runs.
        if (rect.IsEmpty)
        {
            return;
        }
        this.painter.DrawCellBackground(dc, rect, style);
        base.DrawCell(dc, args, style);
        return;

    }
    #endregion
    #region Rendering
    internal override void RefreshCellStyle(RichTextBox renderer, GridRenderStyleInfo style)
    {
        renderer.Padding = new Thickness(0);
        renderer.IsReadOnly = style.ReadOnly;
        var document = this.GetEditedValue(style) as FlowDocument;
        // The cell value is checked before the edited document; when both are null, the renderer
        // keeps whatever Document it already had.
        if (document == null && style.CellValue != null)
        {
            renderer.Document = (new FlowDocument(new Paragraph(new Run(style.CellValue.ToString()))));
        }
        if (document != null)
        {
            // A FlowDocument can belong to only one RichTextBox at a time, so its current owner is
            // given an empty document before this renderer takes it.
            if (document.Parent != null)
            {
                RichTextBox rtText = document.Parent as RichTextBox;
                rtText.Document = new FlowDocument();
                rtText = null;
            }
            renderer.Document = document;
        }
        if (style.FlowDirection == FlowDirection.RightToLeft)
        {
            renderer.FlowDirection = style.FlowDirection;
            // The matrix (-1,0,0,1,Width,0) mirrors the box horizontally, and the Width offset
            // shifts the mirrored content back into place.
            renderer.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, renderer.Width, 0);
        }
        VisualContainer.SetWantsMouseInput(renderer, true);
    }

    public override void ApplyCellStyle(RichTextBox renderer, GridRenderStyleInfo style)
    {
        base.ApplyCellStyle(renderer, style);
        renderer.Padding = new Thickness(0);
        renderer.IsReadOnly = style.ReadOnly;
        // Unlike RefreshCellStyle, the base styling runs first here, and the cell-value fallback
        // is used only when no edited document exists.
        var document = this.GetEditedValue(style) as FlowDocument;
        if (document != null)
        {
            if (document.Parent != null)
            {
                RichTextBox rtText = document.Parent as RichTextBox;
                rtText.Document = new FlowDocument();
                rtText = null;
            }
            renderer.Document = document;
        }
        else if (style.CellValue != null)
        {
            renderer.Document = (new FlowDocument(new Paragraph(new Run(style.CellValue.ToString()))));
        }
        if (style.FlowDirection == FlowDirection.RightToLeft)
        {
            renderer.FlowDirection = style.FlowDirection;
            renderer.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, renderer.Width, 0);
        }
        VisualContainer.SetWantsMouseInput(renderer, true);
    }

    internal override void AttachSelectionHandler(RichTextBox renderer)
    {
        renderer.TextChanged += new TextChangedEventHandler(Document_TextChanged);
        renderer.LostFocus += new RoutedEventHandler(Document_LostFocus);
        base.AttachSelectionHandler(renderer);
    }

    void Document_LostFocus(object sender, RoutedEventArgs e)
    {
        // The whole FlowDocument, not its plain text, is stored as the current cell's value in the
        // grid model.
        GridStyleInfo style = this.GridControl.Model[this.CurrentCell.RowIndex, this.CurrentCell.ColumnIndex];
        style.CellValue = (sender as RichTextBox).Document;
    }
    public override void HandleMouseDown(FrameworkElement renderer, MouseControllerEventArgs e)
    {
        // A new selection controller is created for each mouse-down, and the click is passed to it
        // for processing.
        CellSelectMouseController controller = new CellSelectMouseController(GridControl);
        controller.ProcessMouseEvent(e);
        return;
    }
    void Document_TextChanged(object sender, TextChangedEventArgs e)
    {
            return;
    }

    internal override void DetachSelectionHandler(RichTextBox renderer)
    {
        // Swapping in an empty document frees the previous FlowDocument, so another RichTextBox
        // can take it.
        renderer.Document = new FlowDocument();
        renderer.TextChanged -= Document_TextChanged;
        renderer.LostFocus -= Document_LostFocus;
        base.DetachSelectionHandler(renderer);
    }

    internal override object GetStyleCellValue(RichTextBox renderer)
    {
        // Only plain text is returned, so formatting is lost, and paragraph ends show up as line
        // breaks.
        var textRange = new TextRange(renderer.Document.ContentStart, renderer.Document.ContentEnd);
        var value = textRange.Text;
        return value;
    }

    #endregion
    #region Events
    protected override void OnTextInput(TextCompositionEventArgs e)
    {
        // Typing starts an edit and subscribes the cell content; the typed character itself is not
        // inserted here.
        this.CurrentCell.BeginEdit();
        
        this.CurrentCell.SubscribeContent(true);
    }

    protected override bool HandleKeyDown(KeyEventArgs e)
    {
        bool isctrl = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0 ? true : false;
        // Outside editing mode, every key returns true.
        if (!this.CurrentCell.IsEditing)
        {
            return true;
        }
        Key key = e.Key;
        switch (key)
        {
            case Key.Escape:
                return true;
            case Key.Tab:
                return true;
            // Ctrl+Return ends the edit and returns true, while plain Return returns false.
            case Key.Return:
                if (isctrl)
                {
                    this.CurrentCell.EndEdit();
                    return true;
                }
                else
                {
                    return false;
                }
            case Key.Left:
                {
                    string value;
                    RichTextBox textBox = this.CurrentCellUIElement;
                    // This takes the text before the caret with newlines and tabs removed. An
                    // empty result means the caret has no visible text to its left, so true is
                    // returned.
                    TextRange textRange = new TextRange(textBox.Document.ContentStart, textBox.CaretPosition);
                    value = textRange.Text;
                    value = value.Replace(System.Environment.NewLine, "").Replace("\n", "").Replace("\t", "");
                    if (value.Length == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            case Key.Right:
                {
                    string value;
                    RichTextBox textBox = this.CurrentCellUIElement;
                    // This mirrors the Left case using the text after the caret. The trailing
                    // paragraph break is removed, so a caret after the last character yields "".
                    TextRange textRange = new TextRange(textBox.CaretPosition ,textBox.Document.ContentEnd);
                    value = textRange.Text;
                    value = value.Replace(System.Environment.NewLine, "").Replace("\n", "").Replace("\t", "");
                    if (value.Length == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            default:
                return false;
        }
    }
    #endregion
}
