/*
 * Draws a horizontal box plot for each entry of a data context that is a Dictionary<string,
 * BoxPlotInfo>. When the data context changes, the yaxis grid gets one row and one right-aligned
 * label per key, then Render runs. Render also runs on Loaded and SizeChanged, because every
 * canvas coordinate depends on ActualWidth and ActualHeight. Render finds one shared value range
 * for all entries, picks a tick step from its width and snaps the range to that step with Floor
 * and Ceiling. It then draws ticks on xaxis and one equal-height band per entry on grapharea, in
 * the same dictionary order the labels use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BRASATEC.Windows.Analysis
{
    /// <summary>
    /// Interaction logic for BoxPlotGraph.xaml
    /// </summary>
    public partial class BoxPlotGraph : UserControl
    {
        public static readonly DependencyProperty MainTitleProperty = DependencyProperty.Register(
            nameof(MainTitle), typeof(FrameworkElement), typeof(BoxPlotGraph), new UIPropertyMetadata());

        public static readonly DependencyProperty GraphAreaBackgroundProperty = DependencyProperty.Register(
            nameof(GraphAreaBackground), typeof(Brush), typeof(BoxPlotGraph), new UIPropertyMetadata());

        public static readonly DependencyProperty XAxisTitleProperty = DependencyProperty.Register(
            nameof(XAxisTitle), typeof(string), typeof(BoxPlotGraph), new UIPropertyMetadata());

        /// <summary>
        /// Numeric format string for tick labels and tooltips; the metadata has no change callback,
        /// so a new value shows only at the next Render.
        /// </summary>
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(
            nameof(FormatString), typeof(string), typeof(BoxPlotGraph), new UIPropertyMetadata());

        public BoxPlotGraph()
        {
            InitializeComponent();
            // Default of one decimal place, e.g. 12.345 is shown as "12.3".
            FormatString = "F1";

            // Only a data context change rebuilds the labels, since their rows do not depend on
            // size. A Render run here may happen before layout, when ActualWidth is 0 and every
            // line sits at x = 0; the Loaded and SizeChanged handlers redraw with real sizes.
            this.DataContextChanged += this.BoxPlotGraph_DataContextChanged;
            this.Loaded += (o, e) => this.Render(this.DataContext);
            this.SizeChanged += (o, e) => this.Render(this.DataContext);
        }

        public FrameworkElement MainTitle
        {
            get { return (FrameworkElement)this.GetValue(MainTitleProperty); }
            set { this.SetValue(MainTitleProperty, value); }
        }

        public Brush GraphAreaBackground
        {
            get { return (Brush)this.GetValue(GraphAreaBackgroundProperty); }
            set { this.SetValue(GraphAreaBackgroundProperty, value); }
        }

        public string XAxisTitle
        {
            get { return (string)this.GetValue(XAxisTitleProperty); }
            set { this.SetValue(XAxisTitleProperty, value); }
        }

        public string FormatString
        {
            get { return (string)this.GetValue(FormatStringProperty); }
            set { this.SetValue(FormatStringProperty, value); }
        }

        private void BoxPlotGraph_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other value leaves the existing labels and drawing unchanged. An empty
            // dictionary clears the rows and labels, and Render then clears the canvases.
            if (e.NewValue is Dictionary<string, BRASATEC.Analysis.BoxPlotInfo> dict)
            {
                var columns = dict.Keys.ToArray();

                yaxis.Children.Clear();

                // Each RowDefinition defaults to one star, so rows share the height equally, like
                // the colHeight = ActualHeight / Count bands in Render. Labels line up with bands
                // only when yaxis and grapharea have the same height.
                yaxis.RowDefinitions.Clear();
                foreach (var item in columns)
                {
                    yaxis.RowDefinitions.Add(new RowDefinition());
                }

                for (int i = 0; i < columns.Length; i++)
                {
                    TextBlock text = new TextBlock();
                    text.Text = columns[i];
                    text.VerticalAlignment = VerticalAlignment.Center;
                    text.HorizontalAlignment = HorizontalAlignment.Right;
                    text.TextWrapping = TextWrapping.Wrap;
                    text.TextAlignment = TextAlignment.Right;

                    // Row i matches the i-th band drawn in Render, because both enumerate the same
                    // dictionary in the same order.
                    text.SetValue(Grid.RowProperty, i);
                    text.SetValue(Grid.ColumnProperty, 0);
                    yaxis.Children.Add(text);
                }

                this.Render(dict);
            }
        }

        /// <summary>
        /// Draws the value axis ticks and one horizontal box plot per dictionary entry. Only a
        /// non-empty Dictionary&lt;string, BoxPlotInfo&gt; is drawn; an empty one clears the
        /// canvases, and any other value returns without touching them.
        /// </summary>
        private void Render(object datacontext)
        {
            if (datacontext is Dictionary<string, BRASATEC.Analysis.BoxPlotInfo> dict)
            {
                if (dict.Count > 0)
                {
                    // Sentinel start values are replaced by the first entry's Minimum here and
                    // Maximum below, so all plots share one scale.
                    double min = Int32.MaxValue;
                    foreach (var item in dict)
                    {
                        min = Math.Min(min, item.Value.Minimum);
                    }

                    double max = Int32.MinValue;
                    foreach (var item in dict)
                    {
                        max = Math.Max(max, item.Value.Maximum);
                    }

                    var range = max - min;

                    // Later checks override earlier ones, giving: range < 10 -> 1, < 50 -> 5, up
                    // to 200 -> 10, up to 500 -> 25, up to 1000 -> 50, above -> 100. Example:
                    // range 35.5 gives step 5; range exactly 200 keeps step 10.
                    var scaleStep = 10.0;
                    if (range > 200)
                    {
                        scaleStep = 25;
                    }

                    if (range > 500)
                    {
                        scaleStep = 50;
                    }

                    if (range > 1000)
                    {
                        scaleStep = 100;
                    }

                    if (range < 50)
                    {
                        scaleStep = 5;
                    }

                    if (range < 10)
                    {
                        scaleStep = 1;
                    }

                    // Example: min 3.2, max 38.7, step 5 gives Floor = 0 and Ceiling = 40, so the
                    // ticks run 0, 5, ..., 40. Floor moves a positive exact multiple one step
                    // lower: Floor(20, 1) = 19.
                    min = Floor(min, scaleStep);
                    max = Ceiling(max, scaleStep);
                    // Catches cases such as all values being 0, where Floor and Ceiling both
                    // return 0. Max then becomes 1 with step 1, which keeps the divisor in
                    // ToCanvasCoordinate non-zero.
                    if (max <= min)
                    {
                        max = min + scaleStep;
                    }

                    var scaleOffset = Convert.ToInt32((max - min) / scaleStep);

                    // Render runs many times, so old ticks and labels must go before new ones are
                    // added.
                    xaxis.Children.Clear();

                    // Floor and Ceiling return whole multiples of a whole step, so i adds up
                    // exactly. That lets the i == min test below match the first tick.
                    for (double i = min; i <= max; i += scaleStep)
                    {
                        Line line = new Line();
                        // Each tick is a 3-pixel vertical mark at the value's x position.
                        line.X1 = ToCanvasCoordinate(xaxis, min, max, i);
                        line.X2 = ToCanvasCoordinate(xaxis, min, max, i);
                        line.Y1 = 0;
                        line.Y2 = 3;
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;

                        xaxis.Children.Add(line);

                        var text = new TextBlock();
                        text.Text = i.ToString(this.FormatString);
                        text.FontSize = 10;
                        text.Foreground = Brushes.Black;
                        text.HorizontalAlignment = HorizontalAlignment.Center;
                        // Measure with a finite size fills DesiredSize before layout, which the
                        // offsets below need to place the label.
                        text.Measure(new Size(400, 500));

                        // The first label is shifted left by about 38% of its width rather than
                        // 50%, so less of it hangs past the left edge. Example: width 20 gives x -
                        // 7.5.
                        if (i == min)
                        {
                            text.SetValue(Canvas.LeftProperty, ToCanvasCoordinate(xaxis, min, max, i) - text.DesiredSize.Width / 2.66);
                        }
                        else if (Math.Abs(i - max) < 0.00001)
                        {
                            text.SetValue(Canvas.LeftProperty, ToCanvasCoordinate(xaxis, min, max, i) - (text.DesiredSize.Width / 1.33));
                        }
                        else
                        {
                            text.SetValue(Canvas.LeftProperty, ToCanvasCoordinate(xaxis, min, max, i) - text.DesiredSize.Width / 2.0);
                        }
                        text.SetValue(Canvas.TopProperty, 7.0);

                        xaxis.Children.Add(text);
                    }

                    grapharea.Children.Clear();

                    // Example: ActualHeight 400 and 4 entries give colHeight 100 and boardSpace
                    // 15. The vertical markers then run from band top + 15 to + 85, and the
                    // whiskers sit at + 50.
                    var colHeight = grapharea.ActualHeight / dict.Count;
                    var boardSpace = colHeight * 0.15;
                    var thickness = 3.0;

                    // Thickness is 3 for up to 15 entries, 2 for 16 to 50 and 1 above 50, so thin
                    // bands are not filled by strokes.
                    if (dict.Count > 15)
                    {
                        thickness = 2;
                    }
                    if (dict.Count > 50)
                    {
                        thickness = 1;
                    }

                    double yAxis = 0;

                    foreach (var dp in dict.Values)
                    {
                        // Five vertical markers (minimum, quartiles, median, maximum) span the
                        // band less its margins, and each tooltip shows its value in FormatString.
                        Line minLine = new Line();
                        minLine.X1 = ToCanvasCoordinate(grapharea, min, max, dp.Minimum);
                        minLine.X2 = minLine.X1;
                        minLine.Y1 = yAxis + boardSpace;
                        minLine.Y2 = yAxis + colHeight - boardSpace;
                        minLine.Stroke = Brushes.Black;
                        minLine.StrokeThickness = thickness;
                        minLine.ToolTip = $"Minimum: {dp.Minimum.ToString(this.FormatString)}";


                        grapharea.Children.Add(minLine);

                        Line q1Line = new Line();
                        q1Line.X1 = ToCanvasCoordinate(grapharea, min, max, dp.FirstQuartile);
                        q1Line.X2 = q1Line.X1;
                        q1Line.Y1 = yAxis + boardSpace;
                        q1Line.Y2 = yAxis + colHeight - boardSpace;
                        q1Line.Stroke = Brushes.Black;
                        q1Line.StrokeThickness = thickness;
                        q1Line.ToolTip = $"First Quartile: {dp.FirstQuartile.ToString(this.FormatString)}";


                        grapharea.Children.Add(q1Line);

                        Line medianLine = new Line();
                        medianLine.X1 = ToCanvasCoordinate(grapharea, min, max, dp.Median);
                        medianLine.X2 = medianLine.X1;
                        medianLine.Y1 = yAxis + boardSpace;
                        medianLine.Y2 = yAxis + colHeight - boardSpace;
                        medianLine.Stroke = Brushes.Black;
                        medianLine.StrokeThickness = thickness;
                        medianLine.ToolTip = $"Median: {dp.Median.ToString(this.FormatString)}";


                        grapharea.Children.Add(medianLine);

                        Line q2Line = new Line();
                        q2Line.X1 = ToCanvasCoordinate(grapharea, min, max, dp.ThirdQuartile);
                        q2Line.X2 = q2Line.X1;
                        q2Line.Y1 = yAxis + boardSpace;
                        q2Line.Y2 = yAxis + colHeight - boardSpace;
                        q2Line.Stroke = Brushes.Black;
                        q2Line.StrokeThickness = thickness;
                        q2Line.ToolTip = $"Third Quartile: {dp.ThirdQuartile.ToString(this.FormatString)}";


                        grapharea.Children.Add(q2Line);

                        Line maxLine = new Line();
                        maxLine.X1 = ToCanvasCoordinate(grapharea, min, max, dp.Maximum);
                        maxLine.X2 = maxLine.X1;
                        maxLine.Y1 = yAxis + boardSpace;
                        maxLine.Y2 = yAxis + colHeight - boardSpace;
                        maxLine.Stroke = Brushes.Black;
                        maxLine.StrokeThickness = thickness;
                        maxLine.ToolTip = $"Maximum: {dp.Maximum.ToString(this.FormatString)}";


                        grapharea.Children.Add(maxLine);

                        // The top and bottom edges are inset by half the stroke, because a Line's
                        // stroke is centred on its path. With thickness 3.0 the edge sits 1.5
                        // inside, so it does not poke above the quartile markers; thickness is a
                        // double, so the division is not truncated.
                        Line top = new Line();
                        top.X1 = ToCanvasCoordinate(grapharea, min, max, dp.FirstQuartile);
                        top.X2 = ToCanvasCoordinate(grapharea, min, max, dp.ThirdQuartile);
                        top.Y1 = yAxis + boardSpace + (thickness / 2);
                        top.Y2 = yAxis + boardSpace + (thickness / 2);
                        top.Stroke = Brushes.Black;
                        top.StrokeThickness = thickness;

                        grapharea.Children.Add(top);

                        Line bottom = new Line();
                        bottom.X1 = ToCanvasCoordinate(grapharea, min, max, dp.FirstQuartile);
                        bottom.X2 = ToCanvasCoordinate(grapharea, min, max, dp.ThirdQuartile);
                        bottom.Y1 = yAxis + colHeight - boardSpace - (thickness / 2);
                        bottom.Y2 = yAxis + colHeight - boardSpace - (thickness / 2);
                        bottom.Stroke = Brushes.Black;
                        bottom.StrokeThickness = thickness;

                        grapharea.Children.Add(bottom);

                        // Whiskers run at the band's vertical middle, from Minimum to the first
                        // quartile here and from the third quartile to Maximum below.
                        Line left = new Line();
                        left.X1 = ToCanvasCoordinate(grapharea, min, max, dp.Minimum);
                        left.X2 = ToCanvasCoordinate(grapharea, min, max, dp.FirstQuartile);
                        left.Y1 = yAxis + colHeight / 2;
                        left.Y2 = yAxis + colHeight / 2;
                        left.Stroke = Brushes.Black;
                        left.StrokeThickness = thickness;

                        grapharea.Children.Add(left);

                        Line right = new Line();
                        right.X1 = ToCanvasCoordinate(grapharea, min, max, dp.ThirdQuartile);
                        right.X2 = ToCanvasCoordinate(grapharea, min, max, dp.Maximum);
                        right.Y1 = yAxis + colHeight / 2;
                        right.Y2 = yAxis + colHeight / 2;
                        right.Stroke = Brushes.Black;
                        right.StrokeThickness = thickness;

                        grapharea.Children.Add(right);

                        // Moves to the next band, in the same order as the yaxis rows.
                        yAxis += colHeight;
                    }
                }
                else
                {
                    // An empty dictionary leaves no axis or plots behind from an earlier data
                    // context.
                    xaxis.Children.Clear();
                    grapharea.Children.Clear();
                }
            }
        }

        /// <summary>
        /// Walks from 0 in whole steps, so its cost grows with |value| / step. The first loop moves
        /// down for negative values and the second moves up. Examples: Ceiling(38.7, 5) = 40,
        /// Ceiling(20, 1) = 20, Ceiling(-7, 5) = -5, Ceiling(-10, 1) = -9.
        /// </summary>
        private static double Ceiling(double value, double step = 1)
        {
            double ceiling = 0;

            if (value < 0)
            {
                for (; value < ceiling - step; ceiling -= step)
                {

                }
            }

            for (; value > ceiling; ceiling += step)
            {

            }
            return ceiling;
        }

        /// <summary>
        /// Walks from 0 in whole steps like Ceiling. Examples: Floor(3.2, 5) = 0, Floor(-3.2, 5) =
        /// -5, Floor(-10, 5) = -10. Because the upward loop stops once value is no longer above
        /// floor + step, Floor(5, 5) = 0.
        /// </summary>
        private static double Floor(double value, double step = 1)
        {
            double floor = 0;

            if (value < 0)
            {
                for (; value < floor; floor -= step)
                {

                }
            }

            for (; value > floor + step; floor += step)
            {

            }
            return floor;
        }

        /// <summary>
        /// Linear map from the value range onto the canvas width: xMin goes to 0 and xMax to
        /// ActualWidth. Example: range 0 to 40 on a 400-wide canvas puts 10 at x = 100. The
        /// caller's max &gt; min guard keeps the divisor non-zero.
        /// </summary>
        static double ToCanvasCoordinate(Canvas canvas, double xMin, double xMax, double value)
        {
            return (value - xMin) * canvas.ActualWidth / (xMax - xMin);
        }
    }
}
