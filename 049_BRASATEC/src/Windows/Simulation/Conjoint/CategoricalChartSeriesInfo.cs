/*
 * Builds and keeps up to date the series and axes of a XamDataChart from a Source collection of
 * CategoricalChartSeries descriptions. Once a chart is attached, each new Source value gets a
 * change subscription and a full rebuild. Later adds and removes touch a single series, and any
 * other collection change rebuilds again. Each description becomes a BarSeries, ColumnSeries or
 * LineSeries with a hover tooltip, and UpdateSeriesProperties binds it to that description's data.
 * All series share one category axis and one numeric axis, created by the first series set up
 * after a rebuild, while dicSeries maps each description to its chart series so it can be removed
 * later.
 */
using Infragistics.Controls.Charts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Derives from FrameworkElement so that Source can be a bindable dependency property and its
    /// DataContext can follow the chart's.
    /// </summary>
    class CategoricalChartSeriesInfo : FrameworkElement
    {
        #region Fields

        /// <summary>
        /// Chart whose Series and Axes collections this instance rewrites. It is null while
        /// detached, and then the collection handler and GenerateSeries return without touching
        /// anything.
        /// </summary>
        XamDataChart ownerchart;
        /// <summary>
        /// Keyed by the description item itself. Adding the same item twice overwrites its entry,
        /// and the first chart series built for it is no longer tracked.
        /// </summary>
        Dictionary<Object, Series> dicSeries = new Dictionary<Object, Series>();
        /// <summary>
        /// The two axes shared by every series, cast to the orientation each chart type needs. They
        /// are set to null on rebuild and detach so that the next series set up creates fresh ones.
        /// </summary>
        CategoryAxisBase categoryaxis;
        StraightNumericAxisBase valueaxis;
        #endregion // Fields

        #region Methods

        /// <summary>
        /// Replaces any current owner with chart and makes this element's DataContext follow the
        /// chart's DataContext.
        /// </summary>
        public void AttachOwner(XamDataChart chart)
        {
            // Captured before DetachOwner runs, because DetachOwner sets the owner field to null.
            bool hadOwner = this.ownerchart != null;
            if (hadOwner)
            {
                this.DetachOwner(this.ownerchart);
            }
            // Assigned before the DataContext binding, so that a Source change caused by the new
            // DataContext already finds an owner when OnPropertyChanged calls GenerateSeries.
            this.ownerchart = chart;

            var dataBinding = new Binding(FrameworkElement.DataContextProperty.Name);
            dataBinding.Source = this.ownerchart;

            this.SetBinding(DataContextProperty, dataBinding);
            // Series are rebuilt here only when a previous owner was replaced. On a first attach
            // they are built when Source is next set or changed.
            if (hadOwner)
            {
                this.GenerateSeries();
            }
        }

        /// <summary>
        /// Clears the owner field, the series map, the shared axis fields and the DataContext
        /// binding; the chart's own Series and Axes are left as they are.
        /// </summary>
        public void DetachOwner(XamDataChart owner)
        {
            this.ownerchart = null;
            this.dicSeries.Clear();
            this.categoryaxis = null;
            this.valueaxis = null;
            this.ClearValue(FrameworkElement.DataContextProperty);
        }

        #endregion // Methods

        #region DependencyProperties

        /// <summary>
        /// Registered without a change callback. Changes are handled in the OnPropertyChanged
        /// override, which matches on SourcePropertyName.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(SourcePropertyName, typeof(System.Collections.IEnumerable), typeof(CategoricalChartSeriesInfo),
            new PropertyMetadata((PropertyChangedCallback)null));

        #endregion // DependencyProperties

        #region Properties

        /// <summary>
        /// The same constant feeds the registration and the case label in OnPropertyChanged, so the
        /// two always agree.
        /// </summary>
        private const string SourcePropertyName = "Source";

        public System.Collections.IEnumerable Source
        {
            get
            {
                return (System.Collections.IEnumerable)GetValue(CategoricalChartSeriesInfo.SourceProperty);
            }
            set
            {
                SetValue(CategoricalChartSeriesInfo.SourceProperty, value);
            }
        }
        #endregion // Properties
        #region Event Handler

        /// <summary>
        /// Runs for changes in the current Source collection while it implements
        /// INotifyCollectionChanged.
        /// </summary>
        void SeriesBinderInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.ownerchart == null)
            {
                return;
            }
            switch (e.Action)
            {
                // Only the first new item of the event is turned into a series, so an event that
                // adds several items at once builds just one of them.
                case NotifyCollectionChangedAction.Add:
                    AddSeries((CategoricalChartSeries)e.NewItems[0]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveSeries((CategoricalChartSeries)e.OldItems[0]);
                    break;
                // These actions can change order or swap items, so the whole chart is rebuilt from
                // Source rather than patched.
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    this.GenerateSeries();
                    break;
            }
        }
        #endregion
        #region Member Functions
        /// <summary>
        /// Throws KeyNotFoundException when the description was never mapped. The shared axes stay
        /// on the chart even after the last series is removed.
        /// </summary>
        void RemoveSeries(CategoricalChartSeries chartseries)
        {
            Series series = dicSeries[chartseries];
            var type = chartseries.Type;
            // Called with removingseries set to true, it only clears the series' ItemsSource and
            // ValueMemberPath, so the series stops reading the description's data before it leaves
            // the chart.
            UpdateSeriesProperties(series, type, chartseries, true);
            ownerchart.Series.Remove(series);
            dicSeries.Remove(chartseries);
        }
        /// <summary>
        /// Creates the chart series for one description, configures it, adds it to the owner chart
        /// and records it in dicSeries.
        /// </summary>
        void AddSeries(CategoricalChartSeries chartseries)
        {
            // Type and SeriesLabel are read by reflection, so they are looked up by name at run
            // time. A description without such a property makes GetProperty return null, and the
            // GetValue call then throws.
            ChartType type = (ChartType)(chartseries.GetType().GetProperty("Type").GetValue(chartseries, null));
            String seriesLabel = (String)(chartseries.GetType().GetProperty("SeriesLabel").GetValue(chartseries, null));
            Series series = null;
            switch (type)
            {
                case ChartType.Bar:
                    BarSeries chartBarSeries = new BarSeries();
                    chartBarSeries.IsHighlightingEnabled = true;
                    chartBarSeries.IsTransitionInEnabled = true;
                    chartBarSeries.TransitionInDuration = TimeSpan.FromSeconds(2);
                    chartBarSeries.TransitionInMode = CategoryTransitionInMode.Auto;
                    chartBarSeries.TransitionInSpeedType = TransitionInSpeedType.Auto;
                    chartBarSeries.TransitionInEasingFunction = new SineEase { EasingMode = EasingMode.EaseOut };

                    // The tooltip reads "[series label] item label (value)". For example, with
                    // series label "A", item label "Size" and value 1.5 without percentage scale,
                    // it shows "[A] Size (1.50)"; with an empty series label the bracketed prefix
                    // is left out.
                    StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
                    if (!string.IsNullOrEmpty(seriesLabel))
                    {
                        sp.Children.Add(new TextBlock { Text = string.Format("[{0}] ", seriesLabel) });
                    }
                    TextBlock tb = new TextBlock();
                    tb.SetBinding(TextBlock.TextProperty, new Binding("Item.Label"));
                    sp.Children.Add(tb);
                    sp.Children.Add(new TextBlock { Text = " (" });
                    tb = new TextBlock();
                    // Percentage scale formats the value through PercentageConverter, while any
                    // other scale uses two fixed decimals through F2.
                    if (chartseries.PercentageScale)
                    {
                        tb.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { Converter = new PercentageConverter() });
                    }
                    else
                    {
                        tb.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { StringFormat = "F2" });
                    }
                    sp.Children.Add(tb);
                    sp.Children.Add(new TextBlock { Text = ")" });
                    chartBarSeries.ToolTip = sp;
                    series = chartBarSeries;
                    // Binding and axis setup run before the series is added to the chart, so any
                    // new axes are already in the chart's Axes collection at that point.
                    UpdateSeriesProperties(series, type, chartseries, false);
                    break;
                case ChartType.Column:
                    // Built the same way as the bar series. The axis orientation for columns is
                    // chosen later, in UpdateSeriesProperties.
                    ColumnSeries chartColumnSeries = new ColumnSeries() { };
                    chartColumnSeries.IsHighlightingEnabled = true;
                    chartColumnSeries.IsTransitionInEnabled = true;
                    chartColumnSeries.TransitionInDuration = TimeSpan.FromSeconds(2);
                    chartColumnSeries.TransitionInMode = CategoryTransitionInMode.Auto;
                    chartColumnSeries.TransitionInSpeedType = TransitionInSpeedType.Auto;
                    chartColumnSeries.TransitionInEasingFunction = new SineEase { EasingMode = EasingMode.EaseOut };

                    StackPanel spc = new StackPanel() { Orientation = Orientation.Horizontal };
                    if (!string.IsNullOrEmpty(seriesLabel))
                    {
                        spc.Children.Add(new TextBlock { Text = string.Format("[{0}] ", seriesLabel) });
                    }
                    TextBlock tbc = new TextBlock();
                    tbc.SetBinding(TextBlock.TextProperty, new Binding("Item.Label"));
                    spc.Children.Add(tbc);
                    spc.Children.Add(new TextBlock { Text = " (" });
                    tbc = new TextBlock();
                    if (chartseries.PercentageScale)
                    {
                        tbc.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { Converter = new PercentageConverter() });
                    }
                    else
                    {
                        tbc.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { StringFormat = "F2" });
                    }
                    spc.Children.Add(tbc);
                    spc.Children.Add(new TextBlock { Text = ")" });
                    chartColumnSeries.ToolTip = spc;
                    series = chartColumnSeries;
                    UpdateSeriesProperties(series, type, chartseries, false);
                    break;
                case ChartType.Line:
                    // Built the same way as the bar and column series, with the same tooltip
                    // layout.
                    LineSeries chartLineSeries = new LineSeries() { };
                    chartLineSeries.IsHighlightingEnabled = true;
                    chartLineSeries.IsTransitionInEnabled = true;
                    chartLineSeries.TransitionInDuration = TimeSpan.FromSeconds(2);
                    chartLineSeries.TransitionInMode = CategoryTransitionInMode.Auto;
                    chartLineSeries.TransitionInSpeedType = TransitionInSpeedType.Auto;
                    chartLineSeries.TransitionInEasingFunction = new SineEase { EasingMode = EasingMode.EaseOut };
                    StackPanel splc = new StackPanel() { Orientation = Orientation.Horizontal };
                    if (!string.IsNullOrEmpty(seriesLabel))
                    {
                        splc.Children.Add(new TextBlock { Text = string.Format("[{0}] ", seriesLabel) });
                    }
                    TextBlock tblc = new TextBlock();
                    tblc.SetBinding(TextBlock.TextProperty, new Binding("Item.Label"));
                    splc.Children.Add(tblc);
                    splc.Children.Add(new TextBlock { Text = " (" });
                    tblc = new TextBlock();
                    if (chartseries.PercentageScale)
                    {
                        tblc.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { Converter = new PercentageConverter() });
                    }
                    else
                    {
                        tblc.SetBinding(TextBlock.TextProperty, new Binding("Item.Value") { StringFormat = "F2" });
                    }
                    splc.Children.Add(tblc);
                    splc.Children.Add(new TextBlock { Text = ")" });
                    chartLineSeries.ToolTip = splc;
                    series = chartLineSeries;
                    UpdateSeriesProperties(series, type, chartseries, false);
                    break;
            }
            ownerchart.Series.Add(series);
            // The mapping lets RemoveSeries find this chart series again when the description
            // leaves Source.
            dicSeries[chartseries] = series;
        }
        /// <summary>
        /// Rebuilds the whole chart from Source. It is called when Source changes, on
        /// non-add/remove collection changes, and on owner replacement.
        /// </summary>
        void GenerateSeries()
        {
            // The map is cleared even when no chart is attached.
            this.dicSeries.Clear();
            if (this.ownerchart == null)
            {
                return;
            }
            // Removes every series and axis on the chart, including any that this class did not
            // create.
            ownerchart.Series.Clear();
            ownerchart.Axes.Clear();
            // Clearing the shared axes lets the first item in Source create new ones that match
            // its type and data.
            this.categoryaxis = null;
            this.valueaxis = null;
            if (this.Source != null)
            {
                foreach (Object item in this.Source)
                {
                    // Every item must be a CategoricalChartSeries; any other item makes the cast
                    // throw InvalidCastException.
                    AddSeries((CategoricalChartSeries)item);
                }
            }
        }
        /// <summary>
        /// With removingseries true it only clears the data bindings. Otherwise it rebinds the
        /// series to chartseries and creates or reuses the shared axes. It does nothing for a null
        /// series or a type outside the three cases.
        /// </summary>
        void UpdateSeriesProperties(Series series, ChartType type, CategoricalChartSeries chartseries, Boolean removingseries)
        {
            if (series != null)
            {
                switch (type)
                {
                    case ChartType.Column:
                        // Columns use a horizontal CategoryXAxis with a vertical NumericYAxis.
                        var barSeries = series as HorizontalAnchoredCategorySeries;
                        // Old bindings are cleared first, so both a removal and a rebinding start
                        // from a series with no data attached.
                        barSeries.ClearValue(AnchoredCategorySeries.ValueMemberPathProperty);
                        barSeries.ClearValue(Series.ItemsSourceProperty);
                        if (!removingseries)
                        {
                            // The series binds to the description's properties rather than copying
                            // them, so it reads whatever they hold whenever the binding updates.
                            barSeries.SetBinding(AnchoredCategorySeries.ValueMemberPathProperty, new Binding("ValueMemberPath") { Source = chartseries });
                            barSeries.SetBinding(Series.ItemsSourceProperty, new Binding("Source") { Source = chartseries });
                            // Only the first series set up creates the category axis, so the
                            // categories and the axis title come from that first description's
                            // data.
                            if (this.categoryaxis == null)
                            {
                                var catAxis = new CategoryXAxis();
                                catAxis.SetBinding(CategoryAxisBase.ItemsSourceProperty, new Binding("Source") { Source = chartseries });
                                // Each category label shows the Label property of the axis item.
                                catAxis.Label = "{Label}";
                                if (!String.IsNullOrEmpty(chartseries.CategoryAxisLabel))
                                {
                                    catAxis.Title = chartseries.CategoryAxisLabel;
                                }
                                this.categoryaxis = catAxis;
                                this.ownerchart.Axes.Add(this.categoryaxis);
                            }
                            if (this.valueaxis == null)
                            {
                                var numAxis = new NumericYAxis();
                                // The axis starts at zero unless some value is negative. For
                                // values {3, -1.5, 7} the minimum is -1.5; for {2, 5} it is 0. Min
                                // and Max need a non-empty Source, since LINQ throws on an empty
                                // sequence.
                                numAxis.MinimumValue = Math.Min(0.0, chartseries.Source.Min(x => x.Value));
                                // Takes the largest GetPrecision result over all values, capped at
                                // 2. If that largest result is 1, the label format becomes
                                // "{0:F1}"; if it is 4, the format becomes "{0:F2}".
                                var max_dec = Math.Min(chartseries.Source.Max(x => x.Value.GetPrecision()), 2);
                                if (chartseries.PercentageScale)
                                {
                                    // Percentage scale uses this fixed label format, and max_dec
                                    // goes unused in that case.
                                    numAxis.Label = "{} %";
                                }
                                else
                                {
                                    numAxis.Label = "{0:F" + max_dec + "}";
                                }
                                if (!String.IsNullOrEmpty(chartseries.ValueAxisLabel))
                                {
                                    numAxis.Title = chartseries.ValueAxisLabel;
                                }
                                this.valueaxis = numAxis;
                                this.ownerchart.Axes.Add(numAxis);
                            }
                            // Both casts rely on the shared axes having been created with this
                            // orientation, by a Column or Line series.
                            barSeries.XAxis = (CategoryXAxis)this.categoryaxis;
                            barSeries.YAxis = (NumericYAxis)this.valueaxis;
                        }
                        break;
                    case ChartType.Bar:
                        // Bars swap the axes: a vertical CategoryYAxis and a horizontal
                        // NumericXAxis.
                        var colSeries = series as VerticalAnchoredCategorySeries;
                        colSeries.ClearValue(AnchoredCategorySeries.ValueMemberPathProperty);
                        colSeries.ClearValue(Series.ItemsSourceProperty);
                        if (!removingseries)
                        {
                            colSeries.SetBinding(AnchoredCategorySeries.ValueMemberPathProperty, new Binding("ValueMemberPath") { Source = chartseries });
                            // The series' items pass through ReverseOrderConverter, just as the
                            // category axis items do below, so that points and categories line up
                            // in the same order.
                            colSeries.SetBinding(Series.ItemsSourceProperty, new Binding("Source") { Source = chartseries, Converter = new ReverseOrderConverter() });
                            if (this.categoryaxis == null)
                            {
                                var catAxis = new CategoryYAxis();
                                catAxis.SetBinding(CategoryAxisBase.ItemsSourceProperty, new Binding("Source") { Source = chartseries, Converter = new ReverseOrderConverter() });
                                catAxis.Label = "{Label}";
                                if (!String.IsNullOrEmpty(chartseries.CategoryAxisLabel))
                                {
                                    catAxis.Title = chartseries.CategoryAxisLabel;
                                }
                                this.categoryaxis = catAxis;
                                this.ownerchart.Axes.Add(this.categoryaxis);
                            }
                            if (this.valueaxis == null)
                            {
                                var numAxis = new NumericXAxis();
                                // The same minimum and decimal rules as the column axis apply,
                                // here on the horizontal value axis.
                                numAxis.MinimumValue = Math.Min(0.0, chartseries.Source.Min(x => x.Value));
                                var max_dec = Math.Min(chartseries.Source.Max(x => x.Value.GetPrecision()), 2);
                                if (chartseries.PercentageScale)
                                {
                                    numAxis.Label = "{} %";
                                }
                                else
                                {
                                    numAxis.Label = "{0:F" + max_dec + "}";
                                }
                                if (!String.IsNullOrEmpty(chartseries.ValueAxisLabel))
                                {
                                    numAxis.Title = chartseries.ValueAxisLabel;
                                }
                                this.valueaxis = numAxis;
                                this.ownerchart.Axes.Add(numAxis);
                            }
                            // The bar series expects the numeric axis as XAxis and the category
                            // axis as YAxis, the reverse of columns and lines.
                            colSeries.XAxis = (NumericXAxis)this.valueaxis;
                            colSeries.YAxis = (CategoryYAxis)this.categoryaxis;
                        }
                        break;
                    case ChartType.Line:
                        // Lines use the same horizontal category axis and vertical numeric axis as
                        // columns, so mixed Column and Line series can share them.
                        var lineSeries = series as HorizontalAnchoredCategorySeries;
                        lineSeries.ClearValue(AnchoredCategorySeries.ValueMemberPathProperty);
                        lineSeries.ClearValue(Series.ItemsSourceProperty);
                        if (!removingseries)
                        {
                            lineSeries.SetBinding(AnchoredCategorySeries.ValueMemberPathProperty, new Binding("ValueMemberPath") { Source = chartseries });
                            lineSeries.SetBinding(Series.ItemsSourceProperty, new Binding("Source") { Source = chartseries });
                            if (this.categoryaxis == null)
                            {
                                var catAxis = new CategoryXAxis();
                                catAxis.SetBinding(CategoryAxisBase.ItemsSourceProperty, new Binding("Source") { Source = chartseries });
                                catAxis.Label = "{Label}";
                                if (!String.IsNullOrEmpty(chartseries.CategoryAxisLabel))
                                {
                                    catAxis.Title = chartseries.CategoryAxisLabel;
                                }
                                this.categoryaxis = catAxis;
                                this.ownerchart.Axes.Add(this.categoryaxis);
                            }
                            if (this.valueaxis == null)
                            {
                                var numAxis = new NumericYAxis();
                                numAxis.MinimumValue = Math.Min(0.0, chartseries.Source.Min(x => x.Value));
                                var max_dec = Math.Min(chartseries.Source.Max(x => x.Value.GetPrecision()), 2);
                                if (chartseries.PercentageScale)
                                {
                                    numAxis.Label = "{} %";
                                }
                                else
                                {
                                    numAxis.Label = "{0:F" + max_dec + "}";
                                }
                                if (!String.IsNullOrEmpty(chartseries.ValueAxisLabel))
                                {
                                    numAxis.Title = chartseries.ValueAxisLabel;
                                }
                                this.valueaxis = numAxis;
                                this.ownerchart.Axes.Add(numAxis);
                            }
                            // The category axis is cast first to CategoryXAxis, so a shared axis
                            // made by a Bar series would fail here.
                            lineSeries.XAxis = (CategoryAxisBase)(CategoryXAxis)this.categoryaxis;
                            lineSeries.YAxis = (NumericYAxis)this.valueaxis;
                        }
                        break;
                }
            }
        }
        #endregion // Member Functions
        #region Overrides

        /// <summary>
        /// Reacts to Source changes by moving the collection subscription and rebuilding the chart.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            String propertyName = e.Property.Name;

            switch (propertyName)
            {
                case SourcePropertyName:
                    {
                        // Unsubscribing first means changes to an old collection no longer reach
                        // this instance after Source is replaced.
                        if (e.OldValue != null && e.OldValue is INotifyCollectionChanged)
                            (e.OldValue as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(SeriesBinderInfo_CollectionChanged);
                                                
                        if (e.NewValue != null && e.NewValue is INotifyCollectionChanged)
                            (e.NewValue as INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(SeriesBinderInfo_CollectionChanged);

                        // Runs for every new Source value, including null: with an owner attached,
                        // a null Source leaves the chart with no series and no axes.
                        this.GenerateSeries();
                        break;
                    }
            }

            // The base handler still runs for every property, Source included.
            base.OnPropertyChanged(e);
        }
        #endregion // Overrides
    }
}
