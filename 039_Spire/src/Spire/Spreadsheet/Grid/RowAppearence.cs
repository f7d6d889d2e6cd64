/*
 * Declares fourteen dependency properties: twelve brushes and two GridFontInfo fonts for the row
 * areas named in each property, namely highlight selection, summary captions and rows, row
 * headers, group captions and the current cell. Each has a plain CLR wrapper. Every registration
 * passes null metadata, so each value defaults to null and no change callback runs. Unlike
 * ColumnAppearence, nothing is forwarded to StyleManager when one of these changes. Consumers see
 * updates only by binding to or reading the properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Like ColumnAppearence, this relies on Appearence being a DependencyObject for GetValue and
    /// SetValue.
    /// </summary>
    class RowAppearence : Appearence
    {
        /// <summary>
        /// Null as the metadata argument gives default metadata: a null default and no
        /// property-changed callback. Bindings still update through the property system.
        /// </summary>
        public static readonly DependencyProperty HighlightSelectionBackgroundProperty =
            DependencyProperty.Register("HighlightSelectionBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty HighlightSelectionForegroundProperty =
            DependencyProperty.Register("HighlightSelectionForeground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty SummaryCaptionBackgroundProperty =
            DependencyProperty.Register("SummaryCaptionBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty SummaryCaptionForegroundProperty =
            DependencyProperty.Register("SummaryCaptionForeground",
                typeof(Brush), typeof(RowAppearence), null);

        /// <summary>
        /// Typed as GridFontInfo, so SetValue rejects a value of any other type with an
        /// ArgumentException instead of storing it.
        /// </summary>
        public static readonly DependencyProperty SummaryCaptionFontProperty =
            DependencyProperty.Register("SummaryCaptionFont",
                typeof(GridFontInfo), typeof(RowAppearence), null);

        public static readonly DependencyProperty SummaryRowBackgroundProperty =
            DependencyProperty.Register("SummaryRowBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty SummaryRowForegroundProperty =
            DependencyProperty.Register("SummaryRowForeground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty SummaryRowFontProperty =
            DependencyProperty.Register("SummaryRowFont",
                typeof(GridFontInfo), typeof(RowAppearence), null);

        public static readonly DependencyProperty RowHeaderBackgroundProperty =
            DependencyProperty.Register("RowHeaderBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty RowHeaderForegroundProperty =
            DependencyProperty.Register("RowHeaderForeground",
                typeof(Brush), typeof(RowAppearence), null);

        /// <summary>
        /// The group caption and current cell registrations interleave backgrounds and foregrounds.
        /// Field order affects only static initialization, not behavior.
        /// </summary>
        public static readonly DependencyProperty GroupCaptionSelectionBackgroundProperty =
            DependencyProperty.Register("GroupCaptionSelectionBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty CurrentCellSelectionBackgroundProperty =
            DependencyProperty.Register("CurrentCellSelectionBackground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty GroupCaptionSelectionForegroundProperty =
            DependencyProperty.Register("GroupCaptionSelectionForeground",
                typeof(Brush), typeof(RowAppearence), null);

        public static readonly DependencyProperty CurrentCellSelectionForegroundProperty =
            DependencyProperty.Register("CurrentCellSelectionForeground",
                typeof(Brush), typeof(RowAppearence), null);

        /// <summary>
        /// XAML and bindings call SetValue directly, bypassing this wrapper, so any validation or
        /// side effect added to this setter would not run for them.
        /// </summary>
        public Brush HighlightSelectionBackground
        {
            // Yields null until a brush is assigned, since no default is registered.
            get { return (Brush)GetValue(HighlightSelectionBackgroundProperty); }
            set { SetValue(HighlightSelectionBackgroundProperty, value); }
        }

        public Brush HighlightSelectionForeground
        {
            get { return (Brush)GetValue(HighlightSelectionForegroundProperty); }
            set { SetValue(HighlightSelectionForegroundProperty, value); }
        }

        public Brush SummaryCaptionBackground
        {
            get { return (Brush)GetValue(SummaryCaptionBackgroundProperty); }
            set { SetValue(SummaryCaptionBackgroundProperty, value); }
        }

        public Brush SummaryCaptionForeground
        {
            get { return (Brush)GetValue(SummaryCaptionForegroundProperty); }
            set { SetValue(SummaryCaptionForegroundProperty, value); }
        }

        /// <summary>
        /// The cast cannot fail for a non-null value, because SetValue only accepts GridFontInfo
        /// for this property.
        /// </summary>
        public GridFontInfo SummaryCaptionFont
        {
            get { return (GridFontInfo)GetValue(SummaryCaptionFontProperty); }
            set { SetValue(SummaryCaptionFontProperty, value); }
        }

        public Brush SummaryRowBackground
        {
            get { return (Brush)GetValue(SummaryRowBackgroundProperty); }
            set { SetValue(SummaryRowBackgroundProperty, value); }
        }

        public Brush SummaryRowForeground
        {
            get { return (Brush)GetValue(SummaryRowForegroundProperty); }
            set { SetValue(SummaryRowForegroundProperty, value); }
        }

        public GridFontInfo SummaryRowFont
        {
            get { return (GridFontInfo)GetValue(SummaryRowFontProperty); }
            set { SetValue(SummaryRowFontProperty, value); }
        }

        public Brush RowHeaderBackground
        {
            get { return (Brush)GetValue(RowHeaderBackgroundProperty); }
            set { SetValue(RowHeaderBackgroundProperty, value); }
        }

        public Brush RowHeaderForeground
        {
            get { return (Brush)GetValue(RowHeaderForegroundProperty); }
            set { SetValue(RowHeaderForegroundProperty, value); }
        }

        public Brush GroupCaptionSelectionBackground
        {
            get { return (Brush)GetValue(GroupCaptionSelectionBackgroundProperty); }
            set { SetValue(GroupCaptionSelectionBackgroundProperty, value); }
        }

        /// <summary>
        /// Paired with CurrentCellSelectionForeground. Assigning only one leaves the other null,
        /// and nothing here supplies a fallback.
        /// </summary>
        public Brush CurrentCellSelectionBackground
        {
            get { return (Brush)GetValue(CurrentCellSelectionBackgroundProperty); }
            set { SetValue(CurrentCellSelectionBackgroundProperty, value); }
        }

        public Brush GroupCaptionSelectionForeground
        {
            get { return (Brush)GetValue(GroupCaptionSelectionForegroundProperty); }
            set { SetValue(GroupCaptionSelectionForegroundProperty, value); }
        }

        public Brush CurrentCellSelectionForeground
        {
            get { return (Brush)GetValue(CurrentCellSelectionForegroundProperty); }
            set { SetValue(CurrentCellSelectionForegroundProperty, value); }
        }
    }
}
