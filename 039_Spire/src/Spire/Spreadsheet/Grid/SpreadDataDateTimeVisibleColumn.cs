/*
 * Defines a grid column whose cell and header styles are pinned to the date editor cell type. The
 * static constructor registers three dependency properties. The ColumnStyle and HeaderStyle change
 * callbacks rewrite CellTypeEnum on each style object assigned to them. The ElementStyle callback
 * forwards a WPF Style to a private inner control, then hands the current ColumnStyle to that
 * control's ApplyStyle.
 */
namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataDateTimeVisibleColumn : SpreadDataVisibleColumn
    {
        /// <summary>
        /// Inner control that receives ElementStyle; it is created per instance in the constructor,
        /// before any ElementStyle change can reach it.
        /// </summary>
        SpreadDataDateTimeVisibleColumnControl col;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpreadDataDateTimeVisibleColumn()
        {
            // col must exist before any style is applied; the ColumnStyle set below goes through
            // OnColumnStyleChanged, which sets CellTypeEnum again to the same value.
            col = new SpreadDataDateTimeVisibleColumnControl();

            // Set default ColumnStyle
            ColumnStyle = new SpreadDataColumnStyle() { CellTypeEnum = SpreadDataCellType.SprDateEditor };
        }


        private static readonly System.Windows.DependencyProperty ColumnStyleProperty;

        /// <summary>
        /// Gets or sets the column style.
        /// </summary>
        public override SpreadDataColumnStyle ColumnStyle
        {
            get
            {
                return this.GetValue(ColumnStyleProperty) as SpreadDataColumnStyle;
            }


            set
            {
                this.SetValue(ColumnStyleProperty, value);
            }
        }

        private static void OnColumnStyleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The callback changes the assigned object itself, so a style instance shared with
            // another column also becomes a date editor style; a null value is left alone.
            SpreadDataColumnStyle style = e.NewValue as SpreadDataColumnStyle;

            if (style != null)
            {
                style.CellTypeEnum = SpreadDataCellType.SprDateEditor;
            }
        }

        private static readonly System.Windows.DependencyProperty HeaderStyleProperty;
        private static void OnHeaderStyleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            SpreadDataColumnStyle style = e.NewValue as SpreadDataColumnStyle;

            if (style != null)
            {
                style.CellTypeEnum = SpreadDataCellType.SprDateEditor;
            }
        }
        /// <summary>
        /// Gets or sets the header row style.
        /// </summary>
        public override SpreadDataColumnStyle HeaderStyle
        {
            get
            {
                // Unlike ColumnStyle, this is a direct cast; an unset value is null, which the
                // cast passes through.
                return (SpreadDataColumnStyle)this.GetValue(HeaderStyleProperty);
            }

            set
            {
                this.SetValue(HeaderStyleProperty, value);
            }
        }


        /// <summary>
        /// Element style for the column control.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ElementStyleProperty;

        /// <summary>
        /// Gets or sets the element style for the column control.
        /// </summary>
        public System.Windows.Style ElementStyle
        {
            get
            {
                return (System.Windows.Style)GetValue(ElementStyleProperty);
            }
            set
            {
                SetValue(ElementStyleProperty, value);
            }
        }

        private static void OnElementStyleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            SpreadDataDateTimeVisibleColumn newControl = d as SpreadDataDateTimeVisibleColumn;
            // Setting ElementStyle to null does nothing here, so the inner control keeps the last
            // Style it was given.
            if (e.NewValue != null)
            {
                newControl.col.Style = (System.Windows.Style)e.NewValue;
                // ApplyStyle runs against the control as it is after the new Style has been
                // applied.
                newControl.col.ApplyStyle(newControl.ColumnStyle);
            }
        }

        static SpreadDataDateTimeVisibleColumn()
        {
            // Runs before any instance exists, so the static readonly fields are set before the
            // constructor writes ColumnStyle.
            ColumnStyleProperty = System.Windows.DependencyProperty.Register("ColumnStyle", typeof(SpreadDataColumnStyle), typeof(SpreadDataDateTimeVisibleColumn), new System.Windows.PropertyMetadata(OnColumnStyleChanged));
            HeaderStyleProperty = System.Windows.DependencyProperty.Register("HeaderStyle", typeof(SpreadDataColumnStyle), typeof(SpreadDataDateTimeVisibleColumn), new System.Windows.PropertyMetadata(OnHeaderStyleChanged));
            ElementStyleProperty = System.Windows.DependencyProperty.Register("ElementStyle", typeof(System.Windows.Style), typeof(SpreadDataDateTimeVisibleColumn), new System.Windows.PropertyMetadata(null, OnElementStyleChanged));
        }
    }
}
