/*
 * Read-only set of WPF brushes, fonts, borders, margins and thicknesses that together describe how
 * a grid is drawn, grouped by header, value cell, grouping, summary, selection, filter button,
 * plus/minus button and column options areas. Every member is a getter, so the values are fixed by
 * the implementer and callers can only read them.
 */
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    interface ISpreadDataVisualStyle
    {
        /// <summary>
        /// Header colours for the normal state and for hovering; the matching hover foreground is
        /// declared at the end of the interface, apart from these.
        /// </summary>
        Brush HeaderBackgroundBrush { get;}
        Brush HeaderForegroundBrush { get;}
        Brush HeaderHoverBackgroundBrush { get;}

        /// <summary>
        /// The header border set, plus a separate inner border brush whose width is given by
        /// HeaderInnerBorderThickness.
        /// </summary>
        CellBordersInfo HeaderCellBorders { get;}
        Brush HeaderInnerBorder { get;}
        Thickness HeaderInnerBorderThickness { get;}

        GridFontInfo HeaderFont { get;}
        CellMarginsInfo HeaderTextMargins { get;}
        
        /// <summary>
        /// Value cells have their own borders, colours, margins and font, parallel to the header
        /// members above.
        /// </summary>
        CellBordersInfo ValueCellBorders { get;}
        Brush ValueForegroundBrush { get;}
        Brush ValueBackgroundBrush { get;}
        CellMarginsInfo ValueTextMargins { get;}
        GridFontInfo ValueFont { get;}
        
        /// <summary>
        /// Sort widget brush, then grouping and summary styling: group area colours, group header
        /// font and borders, and caption and row colours and fonts for summaries.
        /// </summary>
        Brush SortWidgetBrush { get;}
        Brush GroupAreaBackgroundBrush { get;}
        Brush GroupAreaForegroundBrush { get;}
        GridFontInfo GroupHeaderFont { get;}
        CellBordersInfo GroupCellBorders { get;}
        Brush SummaryCaptionBackground { get;}
        Brush SummaryCaptionForeground { get;}
        GridFontInfo SummaryCaptionFont { get;}
        Brush SummaryRowBackground { get;}
        Brush SummaryRowForeground { get;}
        GridFontInfo SummaryRowFont { get;}
        Brush RowHeaderBackground { get;}
        Brush RowHeaderForeground { get;}
        /// <summary>
        /// Highlight and current-cell look; CurrentCellBorderWidth is a single double, unlike the
        /// Thickness-typed borders elsewhere.
        /// </summary>
        Brush HighlightBrush { get;}
        Brush CurrentCellBorderBrush { get;}
        double CurrentCellBorderWidth { get;}
        Brush HighlightSelectionBackground { get;}
        Brush HighlightSelectionForeground { get;}
        Brush ColumnOptionsPopupBackground { get;}
        Brush ColumnOptionsPopupForeground { get;}
        Brush ColumnOptionsButtonBackground { get;}
        Brush ColumnOptionsCloseButtonBrush { get;}
        /// <summary>
        /// Filter button brushes come as inner and outer pairs, with a second pair for hovering and
        /// one brush for the applied state.
        /// </summary>
        Brush FilterButtonInnerBrush { get;}
        Brush FilterButtonOuterBrush { get;}
        Brush FilterButtonHoverInnerBrush { get;}
        Brush FilterButtonHoverOuterBrush { get;}
        Brush FilterButtonAppliedBrush { get;}
        /// <summary>
        /// Plus/minus button colours for four states (normal, expanded, hover and caption
        /// selected), each given as a background, border and foreground triple.
        /// </summary>
        Brush PlusMinusButtonBackground { get;}
        Brush PlusMinusButtonBorderBrush { get;}
        Brush PlusMinusButtonForeground { get;}
        Brush PlusMinusExpandedButtonBackground { get;}
        Brush PlusMinusExpandedButtonBorderBrush { get;}
        Brush PlusMinusExpandedButtonForeground { get;}
        Brush PlusMinusHoverButtonBackground { get;}
        Brush PlusMinusHoverButtonBorderBrush { get;}
        Brush PlusMinusHoverButtonForeground { get;}
        Brush PlusMinusCaptionSelectedButtonBackground { get;}
        Brush PlusMinusCaptionSelectedButtonBorderBrush { get;}
        Brush PlusMinusCaptionSelectedButtonForeground { get;}
        /// <summary>
        /// Separate brushes for the drag-drop indicator, ordinary and alternate rows, and record
        /// and group caption cells under the pointer.
        /// </summary>
        Brush DragDropIndicatorBrush { get;}
        Brush RowBackground { get;}
        Brush AlternateRowBackground { get;}
        Brush HoveringRecordCellBackground { get;}
        Brush GroupCaptionSelectionBackground { get;}
        Brush GroupCaptionSelectionForeground { get;}
        Brush CurrentCellSelectionBackground { get; }
        Brush CurrentCellSelectionForeground { get; }
        Brush HeaderOptionsHoverBackground { get;}
        Brush HeaderOptionsCheckedBackground { get;}
        Brush HeaderOptionsBorderBrush { get;}
        /// <summary>
        /// Outer grid border, given as a brush and a Thickness.
        /// </summary>
        Brush GridBorderBrush { get;}
        Thickness GridBorderThickness { get;}
        Brush HoveringGroupCaptionCellBackground { get;}
        Brush ColumnOptionsButtonBorderBrush { get;}
        Brush HeaderHoverForegroundBrush { get;}

    }
}
