/*
 * Resolves the brushes, borders and margins used to paint column-options buttons, plus/minus
 * expander buttons, group captions, the current cell and value cells. Each method casts Grid to
 * SpreadDataControlBaseImpl and walks a chain: StyleManager, then one appearance group (header,
 * row, expander or value cell), then the single setting, checking each step for null. If Grid is
 * null or of another type, or any link in the chain is null, the method returns the matching
 * GridVisualStyle value instead. For two of the value-cell methods, the fallback comes from the
 * caller's ISpreadDataVisualStyle instead. Nothing is cached, so every call reads the style
 * manager's current state, and the methods can be called in any order.
 */
namespace Spire.Spreadsheet.Grid {
using Spire.Spreadsheet.Commands;
using Spire.Spreadsheet.Decoration;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Spire.Spreadsheet.UI;
using Spire.Spreadsheet.Cells;

    internal partial class SpreadDataTableModel:GridModel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Header-group lookup. The style manager's column-options button background wins when set.
        /// If Grid is null or another type, or StyleManager, HeaderAppearence or the brush is null,
        /// GridVisualStyle's background is returned.
        /// </summary>
        internal System.Windows.Media.Brush ResolveColumnOptionsButtonBackground()
        {
            // The && chain short-circuits from left to right, so each member is read only after
            // the object holding it is known to be non-null. The cast is repeated at every step
            // rather than kept in a local.
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsButtonBackground != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsButtonBackground : GridVisualStyle.ColumnOptionsButtonBackground;
        }
        
        /// <summary>
        /// Same header chain for the border brush. Example: with StyleManager set but
        /// HeaderAppearence null, the third test fails and
        /// GridVisualStyle.ColumnOptionsButtonBorderBrush is returned.
        /// </summary>
        internal System.Windows.Media.Brush ResolveColumnOptionsButtonBorderBrush()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsButtonBorderBrush != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsButtonBorderBrush : GridVisualStyle.ColumnOptionsButtonBorderBrush;
        }
        
        /// <summary>
        /// Row-group lookup for the background of a selected group caption. RowAppearence is the
        /// group consulted, not HeaderAppearence.
        /// </summary>
        internal System.Windows.Media.Brush ResolveGroupCaptionSelectionBackground()
        {
            // The condition is true when any link is missing, and the body returns on its first
            // pass, so the loop never repeats and acts as a single fallback test.
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.GroupCaptionSelectionBackground != null))));)
            {
                return GridVisualStyle.GroupCaptionSelectionBackground;
            }
            // Reached only when every link in the chain was found non-null just above, so this
            // read walks the same path without a further check.
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.GroupCaptionSelectionBackground;
        }
        
        /// <summary>
        /// Row-group lookup for the current cell's selection background, using the
        /// conditional-operator form of the same null chain.
        /// </summary>
        internal System.Windows.Media.Brush ResolveCurrentCellSelectionBackground()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.CurrentCellSelectionBackground != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.CurrentCellSelectionBackground : GridVisualStyle.CurrentCellSelectionBackground;
        }
        
        /// <summary>
        /// Foreground counterpart of ResolveGroupCaptionSelectionBackground; it uses the same row
        /// chain and falls back to GridVisualStyle's foreground.
        /// </summary>
        internal System.Windows.Media.Brush ResolveGroupCaptionSelectionForeground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.GroupCaptionSelectionForeground != null))));)
            {
                return GridVisualStyle.GroupCaptionSelectionForeground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.GroupCaptionSelectionForeground;
        }
        
        /// <summary>
        /// Foreground counterpart of ResolveCurrentCellSelectionBackground. A custom background
        /// with no custom foreground mixes a style-manager brush with a GridVisualStyle brush.
        /// </summary>
        internal System.Windows.Media.Brush ResolveCurrentCellSelectionForeground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.CurrentCellSelectionForeground != null))));)
            {
                return GridVisualStyle.CurrentCellSelectionForeground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.RowAppearence.CurrentCellSelectionForeground;
        }
        
        /// <summary>
        /// Header-group lookup for the close button's brush on the column-options UI.
        /// </summary>
        internal System.Windows.Media.Brush ResolveColumnOptionsCloseButtonBrush()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsCloseButtonBrush != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.HeaderAppearence.ColumnOptionsCloseButtonBrush : GridVisualStyle.ColumnOptionsCloseButtonBrush;
        }
        
        /// <summary>
        /// Expander-group lookup. Example: with ExpanderAppearence set but its
        /// PlusMinusExpandedButtonBackground null, the fourth test fails and GridVisualStyle's
        /// expanded-button background is returned.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusExpandedButtonBackground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonBackground != null))));)
            {
                return GridVisualStyle.PlusMinusExpandedButtonBackground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonBackground;
        }
        
        /// <summary>
        /// Border brush for the expanded plus/minus button. It is resolved on its own, so it may
        /// come from a different source than the background.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusExpandedButtonBorderBrush()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonBorderBrush != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonBorderBrush : GridVisualStyle.PlusMinusExpandedButtonBorderBrush;
        }
        
        /// <summary>
        /// Foreground for the expanded plus/minus button, using the same expander chain and
        /// fallback rule.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusExpandedButtonForeground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonForeground != null))));)
            {
                return GridVisualStyle.PlusMinusExpandedButtonForeground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusExpandedButtonForeground;
        }
        
        /// <summary>
        /// Hover-state background for the plus/minus button; it falls back to GridVisualStyle when
        /// the expander setting is missing.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusHoverButtonBackground()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonBackground != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonBackground : GridVisualStyle.PlusMinusHoverButtonBackground;
        }
        
        /// <summary>
        /// Hover-state border brush, resolved separately from the hover background and foreground.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusHoverButtonBorderBrush()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonBorderBrush != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonBorderBrush : GridVisualStyle.PlusMinusHoverButtonBorderBrush;
        }
        
        /// <summary>
        /// Hover-state foreground; it completes the hover trio, and each member of the trio falls
        /// back on its own.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusHoverButtonForeground()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonForeground != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusHoverButtonForeground : GridVisualStyle.PlusMinusHoverButtonForeground;
        }
        
        /// <summary>
        /// Background for the plus/minus button when its caption is selected; it uses the expander
        /// chain.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusCaptionSelectedButtonBackground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonBackground != null))));)
            {
                return GridVisualStyle.PlusMinusCaptionSelectedButtonBackground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonBackground;
        }
        
        /// <summary>
        /// Border brush for the caption-selected plus/minus button; it follows the same fallback
        /// rule.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusCaptionSelectedButtonBorderBrush()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonBorderBrush != null))));)
            {
                return GridVisualStyle.PlusMinusCaptionSelectedButtonBorderBrush;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonBorderBrush;
        }
        
        /// <summary>
        /// Foreground for the caption-selected plus/minus button. It is the last of the expander
        /// lookups here.
        /// </summary>
        internal System.Windows.Media.Brush ResolvePlusMinusCaptionSelectedButtonForeground()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonForeground != null))));)
            {
                return GridVisualStyle.PlusMinusCaptionSelectedButtonForeground;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ExpanderAppearence.PlusMinusCaptionSelectedButtonForeground;
        }
        
        /// <summary>
        /// Value-cell borders, with the fallback taken from the visualStyle argument rather than
        /// GridVisualStyle, so a caller can supply its own defaults. visualStyle is read only when
        /// the style manager has no ValueCellBorders.
        /// </summary>
        internal Spire.Spreadsheet.Cells.CellBordersInfo ResolveValueCellBorders(ISpreadDataVisualStyle visualStyle)
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueCellBorders != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueCellBorders : visualStyle.ValueCellBorders;
        }
        
        /// <summary>
        /// Same chain as ResolveValueCellBorders but falls back to
        /// GridVisualStyle.ValueCellBorders, so it needs no argument.
        /// </summary>
        internal Spire.Spreadsheet.Cells.CellBordersInfo ResolveValueCellBordersOrDefault()
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueCellBorders != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueCellBorders : GridVisualStyle.ValueCellBorders;
        }
        
        /// <summary>
        /// Value-text margins with GridVisualStyle.ValueTextMargins as the fallback. It returns a
        /// CellMarginsInfo rather than a brush.
        /// </summary>
        internal Spire.Spreadsheet.Cells.CellMarginsInfo ResolveValueTextMargins()
        {
            for (; !((this.Grid as SpreadDataControlBaseImpl) != null) || !((((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueTextMargins != null))));)
            {
                return GridVisualStyle.ValueTextMargins;
            }
            return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueTextMargins;
        }
        
        /// <summary>
        /// Falls back to the visualStyle argument's ValueTextMargins, not GridVisualStyle. That
        /// argument is read only when the style manager leaves ValueTextMargins unset.
        /// </summary>
        internal Spire.Spreadsheet.Cells.CellMarginsInfo ResolveValueTextMarginsOrDefault(ISpreadDataVisualStyle visualStyle)
        {
            return ((this.Grid as SpreadDataControlBaseImpl) != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager != null) && (((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance != null) && ((this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueTextMargins != null))) ? (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueTextMargins : visualStyle.ValueTextMargins;
        }
    }
}
