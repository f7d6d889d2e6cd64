/*
 * Draws a time-span cell without keeping a live editor in it. Paint fills the bounds with a brush
 * that shows a laid-out SprTimeEditor, cached per cell size, and then draws the text through
 * GridTextBoxPaint. When the style sets a format, the text is first rebuilt by a throwaway editor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spire.Windows.Controls;
using System.Collections.Generic;
namespace Spire.Spreadsheet.Grid
{
  internal class TimeSpanEditPaint
  {
    /// <summary>
    /// Keyed on exact size, so 80x20 and 80x21 each get their own brush; nothing here removes
    /// entries.
    /// </summary>
    private Dictionary<Size, VisualBrush> brushCache = new Dictionary<Size, VisualBrush>();

    public TimeSpanEditPaint()
    {
    }

    public void Paint(DrawingContext drawingContext, Rect bounds, string text, GridStyleInfo style)
    {
      drawingContext.DrawRectangle(this.GetBackgroundBrush(bounds.Size, style), null, bounds);
      // Without a format the caller's text is drawn unchanged.
      if (style.HasTimeSpanEdit && style.SprTimeEditor.HasFormat)
        text = FormatText(text, style);
      GridTextBoxPaint.PaintText(drawingContext, bounds, text, style);
    }

    private string FormatText(string text, GridStyleInfo style)
    {
      SprTimeEditor sprTimeEditor = new SprTimeEditor();
      if (style.HasTimeSpanEdit)
      {
        TimeSpan timeSpan = new TimeSpan();
        bool flag = false;
        // Unset NullString and Format values fall back to the defaults in
        // GridTimeSpanEditStyleInfo.Default.
        sprTimeEditor.NullString = style.SprTimeEditor.HasNullString ? style.SprTimeEditor.NullString : GridTimeSpanEditStyleInfo.Default.NullString;
        sprTimeEditor.Format = style.SprTimeEditor.HasFormat ? style.SprTimeEditor.Format : GridTimeSpanEditStyleInfo.Default.Format;
        // Parses the cell's value rather than the text argument; for example "01:30:00" gives one
        // hour thirty minutes, while a null or unparsable value sets Value to null.
        if (style.CellValue != null && TimeSpan.TryParse(style.CellValue.ToString(), out timeSpan))
        {
          flag = true;
        }
        if (flag)
          sprTimeEditor.Value = new TimeSpan?(timeSpan);
        else
          sprTimeEditor.Value = null;
      }
      string result = ((System.Windows.Controls.TextBox) sprTimeEditor).Text;
      sprTimeEditor = null;
      return result;
    }

    private VisualBrush GetBackgroundBrush(Size size, GridStyleInfo style)
    {
      if (this.brushCache.ContainsKey(size))
        return this.brushCache[size];
      // Animation is turned off while the editor is built and laid out, and the finally block
      // restores the saved setting even if construction throws.
      bool animationEnabled = WpfHelper.IsClientAreaAnimationEnabled();
      try
      {
        WpfHelper.SetClientAreaAnimationEnabled(false);
        SprTimeEditor sprTimeEditor = new SprTimeEditor();
        sprTimeEditor.Background = Brushes.Transparent;
        sprTimeEditor.BorderThickness = new Thickness(0.0);
        sprTimeEditor.BeginInit();
        sprTimeEditor.Width = size.Width;
        sprTimeEditor.Height = size.Height;
        sprTimeEditor.IsReadOnly = false;
        sprTimeEditor.EndInit();
        // Measure and Arrange give the editor a laid-out size before it becomes the brush's
        // visual.
        sprTimeEditor.Measure(size);
        sprTimeEditor.Arrange(new Rect(size));
        VisualBrush visualBrush = new VisualBrush();
        visualBrush.Visual = sprTimeEditor;
        this.brushCache[size] = visualBrush;
        return visualBrush;
      }
      finally
      {
        WpfHelper.SetClientAreaAnimationEnabled(animationEnabled);
      }
    }
  }
}
