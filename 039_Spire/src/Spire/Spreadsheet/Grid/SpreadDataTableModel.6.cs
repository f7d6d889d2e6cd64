using System.ComponentModel;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        #region Style Resolution

        /// <summary>
        /// Gets the row header foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowHeaderForeground()
        {
            // The override applies only when Grid is a SpreadDataControlBaseImpl, and only when
            // StyleManager, RowAppearence and the brush itself are all non-null; any null link in
            // that chain, or another grid type, falls through to the built-in default look.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.RowHeaderForeground != null)
                return control.StyleManager.RowAppearence.RowHeaderForeground;
            // Reached whenever the control sets no row header foreground, so the result is never
            // taken from a partial style manager; a non-null style manager with a null brush still
            // yields the default.
            return GridVisualStyle.RowHeaderForeground;
        }

        /// <summary>
        /// Gets the group area background from the style manager, or the default one.
        /// </summary>
        internal Brush GetGroupAreaBackground()
        {
            // The group area brushes, font and borders below all read GroupAreaAppearence, so
            // clearing that one object sends every group area value back to the defaults at once.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.GroupAreaAppearence != null && control.StyleManager.GroupAreaAppearence.GroupAreaBackgroundBrush != null)
                return control.StyleManager.GroupAreaAppearence.GroupAreaBackgroundBrush;
            return GridVisualStyle.GroupAreaBackgroundBrush;
        }

        /// <summary>
        /// Gets the group area foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetGroupAreaForeground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.GroupAreaAppearence != null && control.StyleManager.GroupAreaAppearence.GroupAreaForegroundBrush != null)
                return control.StyleManager.GroupAreaAppearence.GroupAreaForegroundBrush;
            return GridVisualStyle.GroupAreaForegroundBrush;
        }

        /// <summary>
        /// Gets the group header font from the style manager, or the default one.
        /// </summary>
        internal GridFontInfo GetGroupHeaderFont()
        {
            // Returns a GridFontInfo rather than a brush, but follows the same rule: a null
            // GroupHeaderFont means the default font, never a partly merged one.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.GroupAreaAppearence != null && control.StyleManager.GroupAreaAppearence.GroupHeaderFont != null)
                return control.StyleManager.GroupAreaAppearence.GroupHeaderFont;
            return GridVisualStyle.GroupHeaderFont;
        }

        /// <summary>
        /// Gets the group cell borders from the style manager, or the default ones.
        /// </summary>
        internal CellBordersInfo GetGroupCellBorders()
        {
            // Borders are taken whole: a non-null GroupCellBorders from the style manager replaces
            // the default borders completely instead of being combined side by side with them.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.GroupAreaAppearence != null && control.StyleManager.GroupAreaAppearence.GroupCellBorders != null)
                return control.StyleManager.GroupAreaAppearence.GroupCellBorders;
            return GridVisualStyle.GroupCellBorders;
        }

        /// <summary>
        /// Gets the highlighted selection background from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowHighlightSelectionBackground()
        {
            // Reads the same RowAppearence setting as GetRowHighlightSelectionBackgroundOrDefault,
            // so both methods agree whenever the style manager defines the brush.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.HighlightSelectionBackground != null)
                return control.StyleManager.RowAppearence.HighlightSelectionBackground;
            return GridVisualStyle.HighlightSelectionBackground;
        }

        /// <summary>
        /// Gets the highlighted selection foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowHighlightSelectionForeground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.HighlightSelectionForeground != null)
                return control.StyleManager.RowAppearence.HighlightSelectionForeground;
            return GridVisualStyle.HighlightSelectionForeground;
        }

        /// <summary>
        /// Gets the highlighted selection background from the style manager, or the one of the given style.
        /// </summary>
        internal Brush GetRowHighlightSelectionBackgroundOrDefault(ISpreadDataVisualStyle style)
        {
            // Unlike GetRowHighlightSelectionBackground, the fallback here comes from the caller's
            // style rather than GridVisualStyle, so a style manager value still wins over the
            // supplied style.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.HighlightSelectionBackground != null)
                return control.StyleManager.RowAppearence.HighlightSelectionBackground;
            // The style argument is dereferenced only on the fallback path, so a null style goes
            // unnoticed while the style manager defines the brush and throws as soon as it does
            // not.
            return style.HighlightSelectionBackground;
        }

        /// <summary>
        /// Gets the highlighted selection foreground from the style manager, or the one of the given style.
        /// </summary>
        internal Brush GetRowHighlightSelectionForegroundOrDefault(ISpreadDataVisualStyle style)
        {
            // Same precedence as the background variant: the style manager's highlight foreground
            // first, the supplied style only when that is missing.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.HighlightSelectionForeground != null)
                return control.StyleManager.RowAppearence.HighlightSelectionForeground;
            // As with the background variant, a null style throws here only when the style manager
            // supplies no foreground.
            return style.HighlightSelectionForeground;
        }

        /// <summary>
        /// Gets the summary caption font from the style manager, or the default one.
        /// </summary>
        internal GridFontInfo GetRowSummaryCaptionFont()
        {
            // Summary caption and summary row values are resolved separately, so setting only
            // SummaryRowFont leaves the caption on its default font.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryCaptionFont != null)
                return control.StyleManager.RowAppearence.SummaryCaptionFont;
            return GridVisualStyle.SummaryCaptionFont;
        }

        /// <summary>
        /// Gets the summary row font from the style manager, or the default one.
        /// </summary>
        internal GridFontInfo GetRowSummaryFont()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryRowFont != null)
                return control.StyleManager.RowAppearence.SummaryRowFont;
            return GridVisualStyle.SummaryRowFont;
        }

        /// <summary>
        /// Gets the summary row background from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowSummaryBackground()
        {
            // Each summary brush is checked on its own, so background and foreground may come from
            // different sources.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryRowBackground != null)
                return control.StyleManager.RowAppearence.SummaryRowBackground;
            return GridVisualStyle.SummaryRowBackground;
        }

        /// <summary>
        /// Gets the summary row foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowSummaryForeground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryRowForeground != null)
                return control.StyleManager.RowAppearence.SummaryRowForeground;
            return GridVisualStyle.SummaryRowForeground;
        }

        /// <summary>
        /// Gets the summary caption foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowSummaryCaptionForeground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryCaptionForeground != null)
                return control.StyleManager.RowAppearence.SummaryCaptionForeground;
            return GridVisualStyle.SummaryCaptionForeground;
        }

        /// <summary>
        /// Gets the summary caption background from the style manager, or the default one.
        /// </summary>
        internal Brush GetRowSummaryCaptionBackground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.RowAppearence != null && control.StyleManager.RowAppearence.SummaryCaptionBackground != null)
                return control.StyleManager.RowAppearence.SummaryCaptionBackground;
            return GridVisualStyle.SummaryCaptionBackground;
        }

        /// <summary>
        /// Gets the header background from the style manager, or the default one.
        /// </summary>
        internal Brush GetHeaderBackground()
        {
            // All header values read HeaderAppearence, so clearing it restores every header
            // default together.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.HeaderAppearence != null && control.StyleManager.HeaderAppearence.HeaderBackgroundBrush != null)
                return control.StyleManager.HeaderAppearence.HeaderBackgroundBrush;
            return GridVisualStyle.HeaderBackgroundBrush;
        }

        /// <summary>
        /// Gets the header foreground from the style manager, or the default one.
        /// </summary>
        internal Brush GetHeaderForeground()
        {
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.HeaderAppearence != null && control.StyleManager.HeaderAppearence.HeaderForegroundBrush != null)
                return control.StyleManager.HeaderAppearence.HeaderForegroundBrush;
            return GridVisualStyle.HeaderForegroundBrush;
        }

        /// <summary>
        /// Gets the header background from the style manager, or the one of the given style.
        /// </summary>
        internal Brush GetHeaderBackgroundOrDefault(ISpreadDataVisualStyle style)
        {
            // Header counterpart of the OrDefault pattern: the style manager wins, and the
            // supplied style replaces GridVisualStyle as the fallback.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.HeaderAppearence != null && control.StyleManager.HeaderAppearence.HeaderBackgroundBrush != null)
                return control.StyleManager.HeaderAppearence.HeaderBackgroundBrush;
            // A null style is tolerated only while the style manager defines
            // HeaderBackgroundBrush.
            return style.HeaderBackgroundBrush;
        }

        /// <summary>
        /// Gets the header foreground from the style manager, or the one of the given style.
        /// </summary>
        internal Brush GetHeaderForegroundOrDefault(ISpreadDataVisualStyle style)
        {
            // Resolves the header foreground independently of the background, so one can come from
            // the style manager and the other from the supplied style.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.HeaderAppearence != null && control.StyleManager.HeaderAppearence.HeaderForegroundBrush != null)
                return control.StyleManager.HeaderAppearence.HeaderForegroundBrush;
            // A null style is tolerated only while the style manager defines
            // HeaderForegroundBrush.
            return style.HeaderForegroundBrush;
        }

        /// <summary>
        /// Gets the header hover background from the style manager, or the default one.
        /// </summary>
        internal Brush GetHeaderHoverBackground()
        {
            // The hover brush is resolved apart from the normal header background, so overriding
            // the background alone keeps the default hover brush.
            SpreadDataControlBaseImpl control = Grid as SpreadDataControlBaseImpl;
            if (control != null && control.StyleManager != null && control.StyleManager.HeaderAppearence != null && control.StyleManager.HeaderAppearence.HeaderHoverBackgroundBrush != null)
                return control.StyleManager.HeaderAppearence.HeaderHoverBackgroundBrush;
            return GridVisualStyle.HeaderHoverBackgroundBrush;
        }

        #endregion
    }
}
