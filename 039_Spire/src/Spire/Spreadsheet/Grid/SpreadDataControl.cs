/*
 * Handles the control's Loaded event: marks the auto-sizer loaded and, if asked to size after
 * load, narrows the control to the space its parent or nearest ScrollViewer offers. It then fills
 * the last column or shares the width evenly, applies the update mode and subscribes to table
 * border changes.
 */
using Spire.OpenExcelLibrary.Reports;
using Spire.OpenExcelLibrary.Reports.Utils;
using Spire.Spreadsheet.Grid.Rendering;
using Spire.Spreadsheet.RichText;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Spreadsheet;
using Spire.Spreadsheet.Spreadsheet.DataSource;
using Spire.Spreadsheet.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

#nullable disable
namespace Spire.Spreadsheet.Grid;

internal partial class SpreadDataControl : ContentControl, IDisposable
{
  private void SpreadDataControl_Loaded(object A_0, RoutedEventArgs A_1)
  {
    if (!groupDropAreaVisible)
    {
      loadCompleted = true;
    }
    Model.ColumnAutoSizer.IsSpreadDataControlLoaded = true;
    Model.ColumnAutoSizer.d();
    if (ColumnSizer == GridControlLengthUnitType.AutoOnLoad || ColumnSizer == GridControlLengthUnitType.AutoOnLoadWithLastColumnFill)
      Model.ColumnAutoSizer.IsAutoOnLoad = true;
    if (ApplySizingAfterLoad && Model != null && Model.ColumnWidths != null)
    {
      Thickness borderThickness = BorderThickness;
      // Width of all columns but the last, e.g. widths 50, 60, 40 give 150 - 40 = 110.
      double tVal = Model.ColumnWidths.TotalExtent - Model.ColumnWidths[Model.ColumnWidths.LineCount - 1];
      double num3 = double.NaN;
      FrameworkElement frameworkElement = Parent as FrameworkElement;
      if (frameworkElement != null)
      {
        num3 = frameworkElement.ActualWidth;
        // Walks up to the nearest ScrollViewer and, if one is found, uses the smaller of its
        // actual and viewport widths.
        while (frameworkElement != null && !(frameworkElement is ScrollViewer))
          frameworkElement = DependencyObjectExtensions.Parent(frameworkElement) as FrameworkElement;
        if (frameworkElement is ScrollViewer)
          num3 = Math.Min(frameworkElement.ActualWidth, ((ScrollViewer) frameworkElement).ViewportWidth);
      }
      // Only runs when no explicit Width is set and the available width is known and narrower than
      // the rendered one.
      if (double.IsNaN(Width) && !double.IsNaN(num3) && num3 < ActualWidth)
      {
        Width = num3;
        if (ColumnSizer == GridControlLengthUnitType.AutoOnLoadWithLastColumnFill || ColumnSizer == GridControlLengthUnitType.AutoWithLastColumnFill)
          ((IEditableLineSizeHost) Model.ColumnWidths)[Model.ColumnWidths.LineCount - 1] = num3 - tVal - 3.0;
        if (ColumnSizer == GridControlLengthUnitType.Star)
        {
          // Star mode shares the width minus 3 evenly, e.g. 303 over 3 columns gives 100 each.
          double val1 = (num3 - 3.0) / (double) Model.ColumnCount;
          for (int lineIndex = 0; lineIndex < Model.ColumnCount; ++lineIndex)
            Model.Views.First<GridControlBase>().adh(lineIndex, val1);
        }
        else if (Width > Model.ColumnWidths.TotalExtent)
          Width = Model.ColumnWidths.TotalExtent + 3.0;
        // With an explicit Width, Stretch would centre the control, so Left keeps it at the left
        // edge.
        if (HorizontalAlignment == HorizontalAlignment.Stretch)
          HorizontalAlignment = HorizontalAlignment.Left;
      }
    }
    ApplyUpdateMode();
    Model.TableStyle.Borders.c(new DataRecordEventHandler(OnTableBordersChanged));
  }
}
