// Stand-in for the Infragistics WPF charts: the chart, series and axis types 049 builds, as WPF
// controls holding their data and settings. Drawing the chart is the renderer's work and is not
// rebuilt: the chart shows nothing.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Charts")]

namespace Infragistics.Controls.Charts
{
	public enum CategoryTransitionInMode { Auto }
	public enum TransitionInSpeedType { Auto, TimeBased }

	public class XamDataChart : Control
	{
		public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
		public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();
	}

	public class SliceClickEventArgs : EventArgs
	{
		public bool IsExploded { get; set; }
	}

	public class XamPieChart : Control
	{
		public event EventHandler<SliceClickEventArgs> SliceClick;
	}

	public abstract class Axis : Control
	{
		public string Label { get; set; }
		public string Title { get; set; }
	}

	public abstract class CategoryAxisBase : Axis
	{
		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(CategoryAxisBase));
	}

	public class CategoryXAxis : CategoryAxisBase { }
	public class CategoryYAxis : CategoryAxisBase { }

	public abstract class StraightNumericAxisBase : Axis
	{
		public double MinimumValue { get; set; } = double.NaN;
		public double MaximumValue { get; set; } = double.NaN;
	}

	public class NumericXAxis : StraightNumericAxisBase { }
	public class NumericYAxis : StraightNumericAxisBase { }

	public abstract class Series : Control
	{
		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Series));

		public bool IsHighlightingEnabled { get; set; }
		public bool IsTransitionInEnabled { get; set; }
		public TimeSpan TransitionInDuration { get; set; }
		public TransitionInSpeedType TransitionInSpeedType { get; set; }
		public IEasingFunction TransitionInEasingFunction { get; set; }
	}

	public abstract class AnchoredCategorySeries : Series
	{
		public static readonly DependencyProperty ValueMemberPathProperty =
			DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(AnchoredCategorySeries));

		public CategoryTransitionInMode TransitionInMode { get; set; }
	}

	public abstract class HorizontalAnchoredCategorySeries : AnchoredCategorySeries
	{
		public CategoryAxisBase XAxis { get; set; }
		public NumericYAxis YAxis { get; set; }
	}

	public abstract class VerticalAnchoredCategorySeries : AnchoredCategorySeries
	{
		public NumericXAxis XAxis { get; set; }
		public CategoryYAxis YAxis { get; set; }
	}

	public class ColumnSeries : HorizontalAnchoredCategorySeries { }
	public class LineSeries : HorizontalAnchoredCategorySeries { }
	public class BarSeries : VerticalAnchoredCategorySeries { }

	public abstract class ScatterBase : Series
	{
		public static readonly DependencyProperty XMemberPathProperty =
			DependencyProperty.Register("XMemberPath", typeof(string), typeof(ScatterBase));
		public static readonly DependencyProperty YMemberPathProperty =
			DependencyProperty.Register("YMemberPath", typeof(string), typeof(ScatterBase));

		public NumericXAxis XAxis { get; set; }
		public NumericYAxis YAxis { get; set; }
	}

	public class ScatterLineSeries : ScatterBase { }
}
