/*
 * Builds and maintains scatter-line series and shared numeric axes on an attached XamDataChart
 * from a collection of NumericChartSeries descriptions. Setting Source subscribes to the
 * collection's change notifications and rebuilds everything. After that, a single add or remove
 * adds or drops one chart series, while a replace, move or reset triggers a full rebuild. A map
 * from each description to its chart series lets a removal find the right series. The X and Y axes
 * are created by the first Line series after a rebuild, widened by later ones, and discarded on
 * every rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Infragistics.Controls.Charts;


namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Derives from FrameworkElement so that Source can be a bindable dependency property and the
    /// element can carry a DataContext.
    /// </summary>
    internal class NumericChartSeriesInfo : FrameworkElement
    {
        /// <summary>
        /// Chart that receives the generated series and axes. While it is null, collection changes
        /// are ignored and GenerateSeries only clears the map.
        /// </summary>
        Infragistics.Controls.Charts.XamDataChart ownerchart;

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
                                                                    "Source",
                                                                    typeof(System.Collections.IEnumerable),
                                                                    typeof(NumericChartSeriesInfo),
                                                                    new PropertyMetadata(null));

        /// <summary>
        /// Axes shared by all line series. Both stay null until the first Line series is added
        /// after a rebuild.
        /// </summary>
        Infragistics.Controls.Charts.NumericXAxis xaxis;
        Infragistics.Controls.Charts.NumericYAxis yaxis;

        /// <summary>
        /// Detaches any previous owner, then mirrors the chart's DataContext onto this element so
        /// that bindings declared on it resolve against the same data. Series are rebuilt here only
        /// when a previous owner existed; on a first attach they are built by a later Source change
        /// or by a replace, move or reset of the collection.
        /// </summary>
        public void AttachOwner(XamDataChart chart)
        {
            bool hadowner = ownerchart != null;
            if (hadowner)
            {
                DetachOwner(ownerchart);
            }

            ownerchart = chart;

            SetBinding(DataContextProperty, new Binding("DataContext") { Source = ownerchart });
            if (hadowner)
            {
                GenerateSeries();
            }
        }


        /// <summary>
        /// Forgets the series map and the mirrored data context. The chart's own Series and Axes
        /// collections are left as they are.
        /// </summary>
        public void DetachOwner(XamDataChart owner)
        {
            dicSeries.Clear();
            this.ClearValue(DataContextProperty);
            ownerchart = null;
        }

        /// <summary>
        /// Matched against DependencyProperty.Name in OnPropertyChanged and used as the binding
        /// path for each series' ItemsSource, so it must equal the name registered for
        /// SourceProperty.
        /// </summary>
        const string SourcePropertyName = "Source";



        #region Source

        public System.Collections.IEnumerable Source
        {
            get { return (System.Collections.IEnumerable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        #endregion

        #region private members

        void SeriesBinderInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ownerchart == null)
            {
                return;
            }
            // Only the first item of NewItems or OldItems is handled, so a change that carries
            // several items adds or removes only one series.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddSeries((NumericChartSeries)e.NewItems[0]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveSeries((NumericChartSeries)e.OldItems[0]);
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    GenerateSeries();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keyed by the NumericChartSeries instance. The value is null for non-Line types, because
        /// AddSeries records those as well.
        /// </summary>
        Dictionary<object, Series> dicSeries = new Dictionary<object, Series>();

        /// <summary>
        /// The description must already be in the map, otherwise the indexer throws
        /// KeyNotFoundException. Bindings are cleared before the series leaves the chart, and the
        /// shared axes keep their widened ranges.
        /// </summary>
        private void RemoveSeries(NumericChartSeries chartseries)
        {
            Infragistics.Controls.Charts.Series seriestoremove = dicSeries[chartseries];
            var seriestype = chartseries.Type;
            UpdateSeriesProperties(seriestoremove, seriestype, chartseries, true);
            ownerchart.Series.Remove(seriestoremove);
            dicSeries.Remove(chartseries);
        }

        private void AddSeries(NumericChartSeries chartseries)
        {
            // Only Line produces a series; for any other type nothing is added to the chart and
            // a null is recorded in the map.
            var seriestype = (ChartType)chartseries.GetType().GetProperty("Type").GetValue(chartseries, null);
            // Type and SeriesLabel are read through reflection by property name. If either
            // property were absent, GetProperty would return null and GetValue would throw
            // NullReferenceException.
            var serieslabel = (string)chartseries.GetType().GetProperty("SeriesLabel").GetValue(chartseries, null);
            Infragistics.Controls.Charts.Series newseries = null;
            if (seriestype == ChartType.Line)
            {
                // The series fades in over two seconds with a sine ease-out, timed by duration
                // rather than by speed.
                ScatterLineSeries line = new ScatterLineSeries()
                {
                    IsHighlightingEnabled = true,
                    TransitionInDuration = TimeSpan.FromSeconds(2),
                    TransitionInSpeedType = TransitionInSpeedType.TimeBased,
                    TransitionInEasingFunction = new SineEase { EasingMode = EasingMode.EaseOut }
                };
 

                // The tooltip reads "[label] X (Y)", for example "[Price] 3.5 (42.17)". The
                // bracketed label is omitted when SeriesLabel is null or empty.
                StackPanel tooltip = new StackPanel() { Orientation = Orientation.Horizontal };

                if (!String.IsNullOrEmpty(serieslabel)) {
                    tooltip.Children.Add(new TextBlock() { Text = String.Format("[{0}] ", serieslabel) });
                }

                TextBlock xtxt = new TextBlock();
                xtxt.SetBinding(TextBlock.TextProperty, new Binding("Item.X"));
                
                tooltip.Children.Add(xtxt);

                tooltip.Children.Add(new TextBlock() { Text = " (" });

                TextBlock ytxt = new TextBlock();
                // Percentage series format Y through PercentageConverter; other series show two
                // decimals, so a Y of 0.5 is shown as 0.50.
                if (chartseries.PercentageScale)
                {
                    ytxt.SetBinding(TextBlock.TextProperty, new Binding("Item.Y") { Converter = new PercentageConverter() });
                }
                else 
                ytxt.SetBinding(TextBlock.TextProperty, new Binding("Item.Y") { StringFormat = "F2" } );
                tooltip.Children.Add(ytxt);

                tooltip.Children.Add(new TextBlock() { Text = ")" });

                line.ToolTip = tooltip;

                newseries = line;

                // Binds the member paths, ItemsSource and axes before the series joins the chart.
                UpdateSeriesProperties(newseries, seriestype, chartseries, false);
            }

            if (newseries != null)
            {
                ownerchart.Series.Add(newseries);
            }
            // The indexer overwrites any entry already present for the same description instead of
            // throwing.
            dicSeries[chartseries] = newseries;
        }

        /// <summary>
        /// Clears the map first so that it stays consistent even without an owner. It then empties
        /// the chart's series and axes and resets both axis fields, so the first series added
        /// recreates the axes from its own data.
        /// </summary>
        private void GenerateSeries()
        {
            dicSeries.Clear();
            if (ownerchart == null)
            {
                return;
            }
            ownerchart.Series.Clear();
            ownerchart.Axes.Clear();
            xaxis = null;
            yaxis = null;

            if (Source != null)
            {
                // Every item in Source must be a NumericChartSeries, otherwise the cast in the
                // foreach throws.
                foreach (NumericChartSeries series in Source)
                {
                    AddSeries(series);
                }
            }
        }

        /// <summary>
        /// With removingseries true, this only clears the three bindings. Otherwise it rebinds them
        /// to the description and creates or widens the shared axes. The as cast relies on Line
        /// series being ScatterLineSeries, which AddSeries guarantees.
        /// </summary>
        private void UpdateSeriesProperties(Infragistics.Controls.Charts.Series series, ChartType type, NumericChartSeries chartseries, bool removingseries)
        {
            if (series != null && type == ChartType.Line)
            {
                ScatterBase linechart = series as ScatterBase;
                linechart.ClearValue(ScatterBase.XMemberPathProperty);
                linechart.ClearValue(ScatterBase.YMemberPathProperty);
                linechart.ClearValue(Infragistics.Controls.Charts.Series.ItemsSourceProperty);

                if (!removingseries)
                {
                    linechart.SetBinding(ScatterBase.XMemberPathProperty, new Binding("XMemberPath") { Source = chartseries });
                    linechart.SetBinding(ScatterBase.YMemberPathProperty, new Binding("YMemberPath") { Source = chartseries });
                    linechart.SetBinding(Infragistics.Controls.Charts.Series.ItemsSourceProperty, new Binding(SourcePropertyName) { Source = chartseries });

                    if (xaxis == null)
                    {
                        // chartseries.Source must be non-null and non-empty, otherwise Select or
                        // Min throws. The range is padded by one unit on each side: X values 2, 5
                        // and 9 give an axis from 1 to 10.
                        List<double> lstparity = chartseries.Source.Select(s => s.X).OrderBy(x => x).ToList();

                        double minval = lstparity.Min() - 1;
                        double maxval = lstparity.Max() + 1;

                        xaxis = new NumericXAxis()
                        {
                            Label = "{0:F2}",
                            Title = chartseries.XAxisLabel,
                            MinimumValue = minval,
                            MaximumValue = maxval
                        };

                        ownerchart.Axes.Add(xaxis);
                    }
                    else 
                    {
                        List<double> lstparity = chartseries.Source.Select(s => s.X).OrderBy(x => x).ToList();

                        double minval = lstparity.Min() - 1;
                        double maxval = lstparity.Max() + 1;

                        // The existing range is only ever widened. With the axis at 1 to 10 and a
                        // new series whose X spans 0 to 4, the axis becomes -1 to 10.
                        xaxis.MinimumValue = Math.Min(xaxis.MinimumValue, minval);
                        xaxis.MaximumValue = Math.Max(xaxis.MaximumValue, maxval);
                    }


                    if (yaxis == null)
                    {
                        // The title comes from the first series only. The minimum always includes
                        // zero: all-positive Y values start the axis at 0, while a lowest Y of -3
                        // starts it at -3.
                        yaxis = new NumericYAxis()
                        {
                            Title = chartseries.YAxisLabel,
                            MinimumValue = Math.Min(0, chartseries.Source.Min(x => x.Y)),
                        };

                        // The maximum adds 10 percent of headroom above the largest Y and is
                        // capped at 100 for percentages. A largest Y of 95 gives 104.5, cut to
                        // 100, while 40 gives 44.
                        if (chartseries.PercentageScale)
                        {
                            yaxis.MaximumValue = Math.Min(100, chartseries.Source.Max(x => x.Y)*1.1);
                            yaxis.Label = "{} %";
                        }
                        else
                        {
                            yaxis.MaximumValue = chartseries.Source.Max(x => x.Y) * 1.1;
                            yaxis.Label = "{0:F2}";
                        }

                        ownerchart.Axes.Add(yaxis);
                    }
                    else
                    {
                        // Later series only raise the maximum. The minimum set when the axis was
                        // created is kept.
                        if (chartseries.PercentageScale)
                        {
                            yaxis.MaximumValue = Math.Max(yaxis.MaximumValue, Math.Min(100, chartseries.Source.Max(x => x.Y)*1.1));
                        }
                        else 
                            yaxis.MaximumValue = Math.Max (yaxis.MaximumValue, chartseries.Source.Max(x => x.Y)*1.1);
                    }

                    // Every line series shares the same two axis instances.
                    linechart.XAxis = xaxis;
                    linechart.YAxis = yaxis;
                }
            }

        }
        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            var propertyname = e.Property.Name;

            switch (propertyname)
            {
                case SourcePropertyName:
                    // Unhooking the old collection stops a replaced Source from still driving this
                    // element's series.
                    if (e.OldValue != null && e.OldValue is System.Collections.Specialized.INotifyCollectionChanged)
                    {
                        (e.OldValue as INotifyCollectionChanged).CollectionChanged -= SeriesBinderInfo_CollectionChanged;
                    }
                    if (e.NewValue != null && e.NewValue is System.Collections.Specialized.INotifyCollectionChanged)
                    {
                        (e.NewValue as INotifyCollectionChanged).CollectionChanged += SeriesBinderInfo_CollectionChanged;
                    }
                    // Every Source assignment triggers a full rebuild, even when the new value
                    // does not raise change notifications.
                    GenerateSeries();
                    break;
            }

            base.OnPropertyChanged(e);
        }
    }
}
