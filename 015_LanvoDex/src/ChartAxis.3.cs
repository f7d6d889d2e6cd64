using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represent an axis in a chart.
/// </summary>
internal class ChartAxis : ElementSource
{
	#region Fields

	/// <summary>
	/// The small distance (in EMUs) added to the measured label size.
	/// </summary>
	private const Single AxisPadding = 153000.0f;

	/// <summary>
	/// The axis type.
	/// </summary>
	private readonly DmlChartAxisType axisType;

	/// <summary>
	/// The attribute store.
	/// </summary>
	private readonly AxisAttributeStore attributes;

	/// <summary>
	/// The points of the axis.
	/// </summary>
	private DataValue[] axisPoints;

	/// <summary>
	/// The sorted categories augmented with additional categories.
	/// </summary>
	private DataValue[] seriesPoints;
	
	/// <summary>
	/// The categories map.
	/// </summary>
	private readonly Hashtable categoryMap;

	/// <summary>
	/// The chart context.
	/// </summary>
	private ChartContext chartContext;

	/// <summary>
	/// The lookup table of the axes.
	/// </summary>
	private AxisLookupTable axisLookup;

	/// <summary>
	/// The axis display rectangle.
	/// </summary>
	private RectangleF plotBounds;
	
	/// <summary>
	/// Indicates whether an update of the axis is pending.
	/// </summary>
	private Boolean hasPendingUpdate;
	#endregion

	#region Constructors

	/// <summary>
	/// Creates a new instance of the <see cref="ChartAxis" /> class.
	/// </summary>
	/// <param name="axisType">
	/// A <see cref="DmlChartAxisType" />.
	/// Specifies the axis type.
	/// </param>
	public ChartAxis (DmlChartAxisType axisType)
	{
		this.axisType = axisType;
		attributes = new AxisAttributeStore ();
		categoryMap = new Hashtable ();
	}

	#endregion

	#region Properties

	#region Attributes

	/// <summary>
	/// Gets or sets a flag indicating whether the axis shall determine the text 
	/// string value to display based on its underlying data type.
	/// </summary>
	internal Boolean IsAuto
	{
		get { return ((Boolean)attributes.GetAttribute (DmlChartAxisAttr.Auto)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.Auto, value); }
	}

	/// <summary>
	/// Gets or sets the unique id that identifies a particular axis.
	/// </summary>
	internal Int32 AxisId
	{
		get { return ((Int32)attributes.GetAttribute (DmlChartAxisAttr.AxId)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.AxId, value); }
	}

	/// <summary>
	/// Gets or sets the position of the axis.
	/// </summary>
	internal AxisPosition Position
	{
		get { return ((AxisPosition)attributes.GetAttribute (DmlChartAxisAttr.AxPos)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.AxPos, value); }
	}

	/// <summary>
	/// Gets or sets the base time unit of a date axis.
	/// </summary>
	internal TimeUnit BaseTimeUnit
	{
		get { return ((TimeUnit)attributes.GetAttribute (DmlChartAxisAttr.BaseTimeUnit)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.BaseTimeUnit, value); }
	}

	/// <summary>
	/// Gets or sets the id of the axis which this axis crosses with.
	/// </summary>
	internal Int32 CrossAxisId
	{
		get { return ((Int32)attributes.GetAttribute (DmlChartAxisAttr.CrossAx)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.CrossAx, value); }
	}

	/// <summary>
	/// Gets or sets whether the other axis crosses between categories or at them.
	/// </summary>
	internal CrossBetween CrossBetween
	{
		get { return ((CrossBetween)attributes.GetAttribute (DmlChartAxisAttr.CrossBetween)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.CrossBetween, value); }
	}

	/// <summary>
	/// Gets or sets preferred orientation in which the other axis crosses this one.
	/// </summary>
	internal Crosses Crosses
	{
		get { return ((Crosses)attributes.GetAttribute (DmlChartAxisAttr.Crosses)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.Crosses, value); }
	}

	/// <summary>
	/// Gets or sets the value where the other axis crosses this one.
	/// </summary>
	internal Double CrossesAt
	{
		get { return ((Double)attributes.GetAttribute (DmlChartAxisAttr.CrossesAt)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.CrossesAt, value); }
	}

	/// <summary>
	/// Gets or sets a flag indicating whether the entire axis shall be hidden.
	/// </summary>
	internal Boolean Delete
	{
		get { return ((Boolean)attributes.GetAttribute (DmlChartAxisAttr.Delete)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.Delete, value); }
	}

	/// <summary>
	/// Gets or sets a scale units setting for the axis.
	/// </summary>
	internal sprὒ DisplayUnits
	{
		get { return ((sprὒ)attributes.GetAttribute (DmlChartAxisAttr.DispUnits)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.DispUnits, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating how the text shall be aligned on a category axis.
	/// </summary>
	internal LabelAlignment LabelAlignment
	{
		get { return ((LabelAlignment)attributes.GetAttribute (DmlChartAxisAttr.LblAlgn)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.LblAlgn, value); }
	}

	/// <summary>
	/// Gets or sets the text label offset from the axis as a percentage value.
	/// </summary>
	internal Int32 LabelOffset
	{
		get { return ((Int32)attributes.GetAttribute (DmlChartAxisAttr.LblOffset)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.LblOffset, value); }
	}

	/// <summary>
	/// Gets or sets the shape properties of the major gridlines.
	/// </summary>
	internal ChartLines MajorGridlines
	{
		get { return ((ChartLines)attributes.GetAttribute (DmlChartAxisAttr.MajorGridlines)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MajorGridlines, value); }
	}

	/// <summary>
	/// Gets or sets how the major axis ticks shall be rendered.
	/// </summary>
	internal TickMark MajorTickMark
	{
		get { return ((TickMark)attributes.GetAttribute (DmlChartAxisAttr.MajorTickMark)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MajorTickMark, value); }
	}

	/// <summary>
	/// Gets or sets the shape properties of the minor gridlines.
	/// </summary>
	internal ChartLines MinorGridlines
	{
		get { return ((ChartLines)attributes.GetAttribute (DmlChartAxisAttr.MinorGridlines)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MinorGridlines, value); }
	}

	/// <summary>
	/// Gets or sets how the minor axis ticks shall be rendered.
	/// </summary>
	internal TickMark MinorTickMark
	{
		get { return ((TickMark)attributes.GetAttribute (DmlChartAxisAttr.MinorTickMark)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MinorTickMark, value); }
	}

	/// <summary>
	/// Gets or sets the time unit used for the major tick marks.
	/// </summary>
	internal TimeUnit MajorTimeUnit
	{
		get { return ((TimeUnit)attributes.GetAttribute (DmlChartAxisAttr.MajorTimeUnit)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MajorTimeUnit, value); }
	}

	/// <summary>
	/// Gets or sets the interval between major tick marks.
	/// </summary>
	internal Double MajorUnit
	{
		get { return ((Double)attributes.GetAttribute (DmlChartAxisAttr.MajorUnit)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MajorUnit, value); }
	}

	/// <summary>
	/// Gets or sets the time unit used for the minor tick marks.
	/// </summary>
	internal TimeUnit MinorTimeUnit
	{
		get { return ((TimeUnit)attributes.GetAttribute (DmlChartAxisAttr.MinorTimeUnit)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MinorTimeUnit, value); }
	}

	/// <summary>
	/// Gets or sets the interval between minor tick marks.
	/// </summary>
	internal Double MinorUnit
	{
		get { return ((Double)attributes.GetAttribute (DmlChartAxisAttr.MinorUnit)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.MinorUnit, value); }
	}

	/// <summary>
	/// Gets or sets a flag indicating whether multi-level labels are turned off.
	/// </summary>
	internal Boolean NoMultiLevelLabels
	{
		get { return ((Boolean)attributes.GetAttribute (DmlChartAxisAttr.NoMultiLvlLbl)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.NoMultiLvlLbl, value); }
	}

	/// <summary>
	/// Gets or sets the display format for the tick mark labels.
	/// </summary>
	internal NumberFormatInfo2 NumberFormat
	{
		get { return ((NumberFormatInfo2)attributes.GetAttribute (DmlChartAxisAttr.NumFmt)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.NumFmt, value); }
	}

	/// <summary>
	/// Gets the scaling of the axis.
	/// </summary>
	internal AxisScaling Scaling
	{
		get
		{
			if (attributes.GetAttribute (DmlChartAxisAttr.Scaling) == null)
			{
				attributes.SetAttribute (DmlChartAxisAttr.Scaling, new AxisScaling ());
			}
			return ((AxisScaling)attributes.GetAttribute (DmlChartAxisAttr.Scaling));
		}
	}

	/// <summary>
	/// Gets the shape properties of the axis.
	/// </summary>
	internal ChartLines ShapeProperties
	{
		get
		{
			if (attributes.GetAttribute (DmlChartAxisAttr.SpPr) == null)
			{
				attributes.SetAttribute (DmlChartAxisAttr.SpPr, new ChartLines ());
			}
			return ((ChartLines)attributes.GetAttribute (DmlChartAxisAttr.SpPr));
		}
	}

	/// <summary>
	/// Gets or sets the position of the tick mark labels with respect 
	/// to the axis.
	/// </summary>
	internal TickLabelPosition TickLabelPosition
	{
		get { return ((TickLabelPosition)attributes.GetAttribute (DmlChartAxisAttr.TickLblPos)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.TickLblPos, value); }
	}

	/// <summary>
	/// Gets or sets the tick mark label skip rate.
	/// </summary>
	internal Int32 TickLabelSkip
	{
		get { return ((Int32)attributes.GetAttribute (DmlChartAxisAttr.TickLblSkip)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.TickLblSkip, value); }
	}

	/// <summary>
	/// Gets or sets the tick mark skip rate.
	/// </summary>
	internal Int32 TickMarkSkip
	{
		get { return ((Int32)attributes.GetAttribute (DmlChartAxisAttr.TickMarkSkip)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.TickMarkSkip, value); }
	}

	/// <summary>
	/// Gets the text properties of the labels.
	/// </summary>
	internal SeriesContainer TextProperties
	{
		get
		{
			if (attributes.GetAttribute (DmlChartAxisAttr.TxPr) == null)
			{
				attributes.SetAttribute (DmlChartAxisAttr.TxPr, new SeriesContainer ());
			}
			return ((SeriesContainer)attributes.GetAttribute (DmlChartAxisAttr.TxPr));
		}
	}

	#endregion

	#region ElementSource Members

	/// <summary>
	/// Gives the title its default text when it has a title but no text.
	/// </summary>
	public void ApplyTitleText ()
	{
		if (this.Title != null && this.Title.ᜂ () == null)
		{
			this.Title.Legend = ShapeStyler.ᜀ (LanvoDex.Actions.PdfNamedAction.b ("", 15));
		}
	}
	void ElementSource.ᜄ ()
	{
		this.ApplyTitleText ();
	}

	/// <summary>
	/// Gets or sets the axis title.
	/// </summary>
	public ChartLayoutState Title
	{
		get { return ((ChartLayoutState)attributes.GetAttribute (DmlChartAxisAttr.Title)); }
		set { attributes.SetAttribute (DmlChartAxisAttr.Title, value); }
	}
	ChartLayoutState ElementSource.ᜀ ()
	{
		return (this.Title);
	}

	/// <summary>
	/// Gets the title position.
	/// </summary>
	public TitlePosition TitlePlacement
	{
		get
		{
			switch (Position)
			{
				case AxisPosition.Bottom: return (TitlePosition.Bottom);
				case AxisPosition.Left:   return (TitlePosition.Left);
				case AxisPosition.Right:  return (TitlePosition.Right);
				case AxisPosition.Top:    return (TitlePosition.Top);
				default:                  return (TitlePosition.Top);
			}
		}
	}
	TitlePosition ElementSource.ᜁ ()
	{
		return (this.TitlePlacement);
	}

	/// <summary>
	/// Gets a flag indicating whether the title uses a custom layout.
	/// </summary>
	public Boolean IsCustomLayout
	{
		get
		{
			// Default value
			return (false);
		}
	}
	Boolean ElementSource.ᜂ ()
	{
		return (this.IsCustomLayout);
	}

	/// <summary>
	/// Gets a flag indicating whether the automatic title is deleted.
	/// </summary>
	public Boolean IsAutoTitleDeleted
	{
		get
		{
			// Default value
			return (false);
		}
	}
	Boolean ElementSource.ᜃ ()
	{
		return (this.IsAutoTitleDeleted);
	}

	#endregion

	#region Non-public properties

	/// <summary>
	/// Gets this instance's axis type.
	/// </summary>
	internal DmlChartAxisType AxisType
	{
		get { return axisType; }
	}

	/// <summary>
	/// Gets a flag indicating whether this axis is vertical.
	/// </summary>
	internal Boolean IsVertical
	{
		get
		{
			return (this.Position == AxisPosition.Left || this.Position == AxisPosition.Right);
		}
	}

	/// <summary>
	/// Gets the cross axis.
	/// </summary>
	internal ChartAxis CrossingAxis
	{
		get { return (axisLookup.ᜀ (CrossAxisId)); }
	}

	/// <summary>
	/// Gets a flag indicating whether an additional boundary category is needed.
	/// </summary>
	internal Boolean HasDateAxis
	{
		get
		{
			if (this.CrossingAxis.CrossBetween != CrossBetween.Between)
			{
				return (false);
			}

			return (axisType == DmlChartAxisType.Category || axisType == DmlChartAxisType.Date);
		}
	}

	/// <summary>
	/// Gets the sorted categories used.
	/// </summary>
	internal DataValue[] SeriesPoints
	{
		get
		{
			if (seriesPoints == null)
			{
				seriesPoints = this.CreateSortedCategories ();
			}

			return (seriesPoints);
		}
	}

	/// <summary>
	/// Gets the points of the axis.
	/// </summary>
	internal DataValue[] AxisPoints
	{
		get
		{
			if (axisPoints == null)
			{
				axisPoints = this.CreateAxisPoints ();
			}

			return (axisPoints);
		}
	}

	/// <summary>
	/// Gets the axis length.
	/// </summary>
	internal Single ValueExtent
	{
		get { return (Math.Abs (this.MaxValue - this.MinValue)); }
	}

	/// <summary>
	/// Gets the maximum value.
	/// </summary>
	internal Single MaxValue
	{
		get { return (this.SeriesPoints [this.SeriesPoints.Length - 1].ᜀ ()); }
	}

	/// <summary>
	/// Gets the minimum value.
	/// </summary>
	internal Single MinValue
	{
		get { return (this.SeriesPoints [0].ᜀ ()); }
	}

	/// <summary>
	/// Gets the position where the cross axis crosses this axis.
	/// </summary>
	internal Single CrossingPosition
	{
		get
		{
			if (MathHelper.IsZero (this.CrossingAxis.CrossesAt))
			{
				switch (this.CrossingAxis.Crosses)
				{
					case Crosses.Max:
					{
						return (this.MaxValue);
					}
					case Crosses.Min:
					{
						return (this.MinValue);
					}
					default:
					{
						return (this.GetAutoZeroPosition ());
					}
				}
			}

			switch (this.AxisType)
			{
				case DmlChartAxisType.Category:
				case DmlChartAxisType.Series:
				{
					return ((Single)this.CrossingAxis.CrossesAt + this.MinValue - 1f);
				}
				default:
				{
					return ((Single)this.CrossingAxis.CrossesAt);
				}
			}
		}
	}

	/// <summary>
	/// Gets the position for the tick labels.
	/// </summary>
	internal Single LabelPosition
	{
		get
		{
			switch (this.CrossingAxis.TickLabelPosition)
			{
				case TickLabelPosition.High:
				{
					return (this.MaxValue);
				}
				case TickLabelPosition.Low:
				{
					return (this.MinValue);
				}
				default:
				{
					return (this.CrossingPosition);
				}
			}
		}
	}

	/// <summary>
	/// Gets a flag indicating whether the tick labels are hidden.
	/// </summary>
	internal Boolean HasNoLabels
	{
		get { return (this.TickLabelPosition == TickLabelPosition.None); }
	}

	/// <summary>
	/// Gets a flag indicating whether the labels shall be offset from the axis.
	/// </summary>
	internal Boolean ShouldOffsetLabels
	{
		get
		{
			Boolean isLeadingSide;
			Boolean isAtHigh, isAtLow;

			isLeadingSide = this.Position == AxisPosition.Left || this.Position == AxisPosition.Bottom;

			if (this.IsReversed)
			{
				isAtHigh = this.TickLabelPosition == TickLabelPosition.Low;
				isAtLow = this.TickLabelPosition == TickLabelPosition.High;
			}
			else
			{
				isAtHigh = this.TickLabelPosition == TickLabelPosition.High;
				isAtLow = this.TickLabelPosition == TickLabelPosition.Low;
			}

			if (isLeadingSide && !isAtHigh)
			{
				return (true);
			}

			return (isAtLow);
		}
	}

	/// <summary>
	/// Gets a flag indicating whether the labels are next to the axis.
	/// </summary>
	internal Boolean IsLabelNextToAxis
	{
		get { return (this.TickLabelPosition == TickLabelPosition.NextTo); }
	}

	/// <summary>
	/// Gets a flag indicating whether the display sequence of the axis is reversed.
	/// </summary>
	internal Boolean IsReversed
	{
		get { return (this.Scaling.ᜁ () == Orientation.MaxMin); }
	}

	/// <summary>
	/// Gets or sets a flag indicating whether an update of the axis is pending.
	/// </summary>
	internal Boolean HasPendingUpdate
	{
		get { return (this.hasPendingUpdate); }
		set { this.hasPendingUpdate = value; }
	}

	/// <summary>
	/// Gets the format code of the labels.
	/// </summary>
	private String FormatCode
	{
		get { if (this.NumberFormat != null) return (this.NumberFormat.ᜁ ()); else return (""); }
	}
	#endregion

	#endregion

	#region Methods

	internal void AxisLookup (AxisLookupTable instance)
	{
		this.axisLookup = instance;
	}

	internal void PlotBounds (RectangleF rectangle)
	{
		this.plotBounds = rectangle;
	}

	internal void ChartContext (ChartContext instance)
	{
		this.chartContext = instance;
	}

	/// <summary>
	/// Adds the category locations.
	/// </summary>
	internal void RenderItem (DataSet categories, Axis conversionInfo, Int32 arrayCount)
	{
		// First, always add "all categories" locations
		this.AddCategories (categories, arrayCount);

		if (conversionInfo != null)
		{
			if (conversionInfo.ᜏ ())
			{
				this.AddCategories (conversionInfo.ᜂ (), arrayCount);
			}

			if (conversionInfo.ᜉ ())
			{
				this.AddCategories (conversionInfo.ᜍ (), arrayCount);
			}
		}
	}

	/// <summary>
	/// Add categories to the map.
	/// </summary>
	private void AddCategories (DataSet categories, Int32 arrayCount)
	{
		Int32 childIndex;

		childIndex = 0;

		while (childIndex < arrayCount)
		{
			this.AddCategory (categories.ᜀ (childIndex));
			childIndex++;
		}
	}

	/// <summary>
	/// Add a category to the map.
	/// </summary>
	private void AddCategory (DataValue category)
	{
		if (category == null)
		{
			return;
		}

		switch (this.axisType)
		{
			case DmlChartAxisType.Value:
			{
				if (this.categoryMap [(Int32)0] == null)
				{
					this.categoryMap [(Int32)0] = category;
				}
				else if (category.ᜀ () < ((DataValue)this.categoryMap [(Int32)0]).ᜀ ())
				{
					this.categoryMap [(Int32)0] = category;
				}

				if (this.categoryMap [(Int32)1] == null)
				{
					this.categoryMap [(Int32)1] = category;
				}
				else if (category.ᜀ () > ((DataValue)this.categoryMap [(Int32)1]).ᜀ ())
				{
					this.categoryMap [(Int32)1] = category;
				}

				break;
			}
			case DmlChartAxisType.Series:
			case DmlChartAxisType.Date:
			case DmlChartAxisType.Category:
			{
				this.categoryMap [category.ᜉ ()] = category;
				break;
			}
		}
	}

	/// <summary>
	/// Gets a sorted array with all the categories.
	/// </summary>
	private DataValue[] CreateSortedCategories ()
	{
		DataValue[] categories;

		// Copy assigned categories as an array,
		// then sort it
		categories = new DataValue[this.categoryMap.Count];
		this.categoryMap.Values.CopyTo (categories, 0);
		Array.Sort<DataValue> (categories);

		switch (this.axisType)
		{
			case DmlChartAxisType.Value:
			{
				categories = this.CreateValueCategories (categories);
				break;
			}
			case DmlChartAxisType.Date:
			{
				categories = this.CreateDateCategories (categories);
				break;
			}
			default:
			{
				categories = this.AugmentCategories (categories);
				break;
			}
		}

		return (categories);
	}

	/// <summary>
	/// Creates an array with the categories plus an additional category
	/// to avoid plotting points over the axes.
	/// </summary>
	private DataValue[] AugmentCategories (DataValue[] coreCategories)
	{
		DataValue[] categories;
		Int32 catIndex;

		categories = coreCategories;

		if (this.HasDateAxis)
		{
			categories = new DataValue[coreCategories.Length + 1];

			coreCategories.CopyTo (categories, this.IsReversed ? 1 : 0);

			if (this.IsReversed)
			{
				// Add first
				catIndex = 0;
			}
			else
			{
				// Add last
				catIndex = categories.Length - 1;
			}

			categories[catIndex] = new TickPoint (catIndex, this.GetBoundaryValue (coreCategories));
		}

		return (categories);
	}

	/// <summary>
	/// Gets the value of the additional category next to the outermost one.
	/// </summary>
	private Single GetBoundaryValue (DataValue[] categories)
	{
		DataValue edge;
		Single step;
		DateTime next;

		if (this.IsReversed)
		{
			edge = categories[0];
		}
		else
		{
			edge = categories[categories.Length - 1];
		}

		if (!IsValidUnit (this.MajorUnit))
		{
			step = 1f;
		}
		else
		{
			step = (Single)this.MajorUnit;
		}

		if (this.IsReversed)
		{
			step = -step;
		}

		if (this.axisType == DmlChartAxisType.Date ||
			(this.axisType == DmlChartAxisType.Category && edge.ᜂ ()))
		{
			next = this.ApplyDateZoom (DateTime.FromOADate ((Double)edge.ᜀ ()), (Double)step);
			return ((Single)next.ToOADate ());
		}

		return (edge.ᜀ () + step);
	}

	/// <summary>
	/// Gets an array with the categories of a date axis.
	/// </summary>
	private DataValue[] CreateDateCategories (DataValue[] categories)
	{
		String formatCode;
		DateTime first, last, current, next;
		Double step;
		ArrayList list;
		DataValue[] array;
		Int32 catIndex;

		formatCode = this.NumberFormat.ᜁ ();

		if (Double.IsNaN (this.Scaling.ᜂ ()))
		{
			first = DateTime.FromOADate (categories[0].ᜀ ());
		}
		else
		{
			first = DateTime.FromOADate (this.Scaling.ᜂ ());
		}

		if (Double.IsNaN (this.Scaling.ᜀ ()))
		{
			last = DateTime.FromOADate (categories[categories.Length - 1].ᜀ ());
		}
		else
		{
			last = DateTime.FromOADate (this.Scaling.ᜀ ());
		}

		if (!IsValidUnit (this.MajorUnit))
		{
			step = 1d;
		}
		else
		{
			step = (Single)this.MajorUnit;
		}

		// Create a list of dates
		list = new ArrayList ();
		for (current = first; current < last; current = next)
		{
			list.Add (current);
			next = this.ApplyDateZoom (current, step);

			if (next <= current)
			{
				next = last;
			}
		}
		list.Add (current);

		array = new DataValue[list.Count];
		catIndex = 0;
		while (catIndex < array.Length)
		{
			array[catIndex] = new LabelTick (catIndex, ((DateTime)list[catIndex]).ToOADate (), formatCode);
			catIndex++;
		}

		return (this.AugmentCategories (array));
	}

	/// <summary>
	/// Adds the given amount of major time units to a date.
	/// </summary>
	private DateTime ApplyDateZoom (DateTime value, Double zoom)
	{
		DateTime increment;

		switch (this.MajorTimeUnit)
		{
			case TimeUnit.Days:
			{
				increment = value.AddDays (zoom);
				break;
			}
			case TimeUnit.Years:
			{
				increment = value.AddYears ((Int32)zoom);
				break;
			}
			default:
			{
				increment = value.AddMonths ((Int32)zoom);
				break;
			}
		}

		return (increment);
	}

	/// <summary>
	/// Gets an array with the categories of a value axis, using an interval
	/// whose labels fit the available size.
	/// </summary>
	private DataValue[] CreateValueCategories (DataValue[] categories)
	{
		Boolean hasMin, hasMax, hasMajorUnit;
		Boolean isFirst;
		Double start, end, interval;
		Double availableSize;
		DataValue[] identifiers;
		Int32 attempt;
		Int32 identifierCount, identifierIndex;

		hasMin = !Double.IsNaN (this.Scaling.ᜂ ()) && !Double.IsInfinity (this.Scaling.ᜂ ());
		hasMax = !Double.IsNaN (this.Scaling.ᜀ ()) && !Double.IsInfinity (this.Scaling.ᜀ ());
		hasMajorUnit = IsValidUnit (this.MajorUnit);

		// Get axis limits
		if (hasMin)
		{
			start = this.Scaling.ᜂ ();
		}
		else if (categories[0].ᜀ () > 0f)
		{
			start = 0f;
		}
		else
		{
			start = categories[0].ᜀ ();
		}

		if (hasMax)
		{
			end = this.Scaling.ᜀ ();
		}
		else
		{
			end = categories[categories.Length - 1].ᜀ ();
		}

		if (this.HasPendingUpdate && end == 1d)
		{
			hasMax = true;
		}

		if (hasMajorUnit)
		{
			interval = (Single)this.MajorUnit;
		}
		else
		{
			interval = CalculateInterval (start, end, hasMax);
		}

		if (this.IsVertical)
		{
			availableSize = this.plotBounds.Height;
		}
		else
		{
			availableSize = this.plotBounds.Width;
		}

		identifiers = null;

		// Increase the interval while the labels do not fit
		for (attempt = 0; attempt < 4; attempt++)
		{
			isFirst = attempt == 0;

			if (!hasMin)
			{
				start = AlignMinimum (start, interval, isFirst);
			}

			if (!hasMax)
			{
				end = AlignMaximum (start, end, interval, isFirst);
			}

			identifierCount = (Int32)Math.Round ((end - start) / interval) + 1;
			identifiers = new DataValue[identifierCount];

			for (identifierIndex = 0; identifierIndex < identifierCount; identifierIndex++)
			{
				identifiers [identifierIndex] = new LabelTick (identifierIndex,
					start + interval * identifierIndex, this.FormatCode);
			}

			if (hasMajorUnit || availableSize >= this.MeasureLabels (identifiers))
			{
				break;
			}

			interval = NextInterval (interval);
		}

		return (identifiers);
	}

	/// <summary>
	/// Gets the size required by the labels of the given categories.
	/// </summary>
	private Double MeasureLabels (DataValue[] categories)
	{
		Single maxHeight, maxWidth;
		RunProperties runProperties;
		Single availableWidth;
		ChartStyle chartStyle;
		ElementStyle2 labelStyle;
		ChartLabel label;
		Int32 catIndex;
		Single padding;

		maxHeight = ShapeStyler.ᜀ (this.TextProperties, this.chartContext, false);
		maxWidth = maxHeight;
		runProperties = this.chartContext.ᜃ ().ᜑ ().ᜀ ();
		availableWidth = this.plotBounds.Width;
		chartStyle = this.chartContext.ᜃ ().ᜁ ();

		for (catIndex = 0; catIndex < categories.Length; catIndex++)
		{
			labelStyle = ShapeStyler.ᜀ (categories[catIndex].ᜁ ());
			label = ChartLabel.ᜀ (labelStyle, this.TextProperties, this.ShapeProperties,
				runProperties, availableWidth, this.chartContext, chartStyle, true);
			maxWidth = Math.Max (label.ᜁ ().Width, maxWidth);
			maxHeight = Math.Max (label.ᜁ ().Height, maxHeight);
		}

		padding = ShapeStyler.ᜀ (new SeriesContainer (), this.chartContext, false) + AxisPadding;

		if (this.IsVertical)
		{
			return (maxHeight * categories.Length + padding);
		}

		return (maxWidth * categories.Length + padding);
	}

	/// <summary>
	/// Gets the crossing position for automatic zero crossing.
	/// </summary>
	private Single GetAutoZeroPosition ()
	{
		if (this.AxisType == DmlChartAxisType.Category || this.AxisType == DmlChartAxisType.Date)
		{
			return (this.MinValue);
		}

		if (this.MinValue <= 0f && this.MaxValue >= 0f)
		{
			return (0f);
		}

		return (this.MinValue);
	}

	/// <summary>
	/// Gets the first multiple of the interval (counted from the minimum)
	/// that reaches the maximum.
	/// </summary>
	private static Double AlignMaximum (Double minimum, Double maximum, Double interval, Boolean isFirst)
	{
		Double currentDist;
		Double margin;
		Int32 i;

		currentDist = 0d;
		i = 0;
		margin = isFirst ? interval * 0.25 : 0d;

		while (currentDist < maximum + margin)
		{
			currentDist = minimum + interval * i;
			i++;
		}

		return (currentDist);
	}

	/// <summary>
	/// Gets the first multiple of the interval below zero that reaches the minimum.
	/// </summary>
	private static Double AlignMinimum (Double minimum, Double interval, Boolean isFirst)
	{
		Double currentDist;
		Double margin;
		Int32 i;

		currentDist = 0d;
		i = 0;
		margin = isFirst ? interval * 0.25 : 0d;

		while (currentDist > minimum - margin)
		{
			currentDist = -interval * i;
			i++;
		}

		if (MathHelper.IsZero (minimum))
		{
			return (minimum);
		}

		return (currentDist);
	}

	/// <summary>
	/// Gets a flag indicating whether the given unit is a usable interval.
	/// </summary>
	private static Boolean IsValidUnit (Double unit)
	{
		return (unit > 0d && !Double.IsInfinity (unit));
	}

	/// <summary>
	/// Gets the next larger interval in the 1-2-5 sequence.
	/// </summary>
	private static Double NextInterval (Double interval)
	{
		Int32 exponent;
		Double magnitude;
		Double mantissa;

		exponent = (Int32)Math.Floor (Math.Log10 (interval));
		magnitude = Math.Pow (10d, exponent);
		mantissa = interval / magnitude;

		if (mantissa == 1d)
		{
			return (2d * magnitude);
		}

		if (mantissa == 2d)
		{
			return (5d * magnitude);
		}

		return (10d * magnitude);
	}

	/// <summary>
	/// Gets the interval to be used between axis categories.
	/// </summary>
	private static Double CalculateInterval (Double firstValue, Double lastValue, Boolean hasFixedMaximum)
	{
		Double range;
		Int32 sectionIndex;
		Double multiple;
		Double secondValue;

		// Calculate scale
		range = Math.Abs (lastValue - firstValue);

		sectionIndex = (Int32)Math.Log10 (range);

		if (range * Math.Pow (10d, sectionIndex) < 1d)
		{
			sectionIndex--;
		}

		multiple = Math.Pow (10d, sectionIndex);
		secondValue = range / multiple;

		if (hasFixedMaximum && (secondValue == 1d || secondValue == 2d || secondValue == 5d))
		{
			return (range / 10d);
		}

		// 1-1.99: interval is 0.2
		if (secondValue >= 1d && secondValue < 2d)
		{
			return (2d * (multiple / 10d));
		}

		// 2-4.99: interval is 0.5
		if (secondValue >= 2d && secondValue < 5d)
		{
			return (5d * (multiple / 10d));
		}

		// 5-9.99: interval is 1
		if (secondValue >= 5d && secondValue < 10d)
		{
			return (10d * (multiple / 10d));
		}

		return (range / 10d);
	}

	/// <summary>
	/// Gets an array with the points of the axis.
	/// </summary>
	private DataValue[] CreateAxisPoints ()
	{
		DataValue first;
		Double interval;
		Double distance;
		Int32 arrayCount;
		DataValue[] categories;
		Int32 categoryIndex;

		first = this.SeriesPoints[0];

		if (this.axisType == DmlChartAxisType.Date ||
			(this.axisType == DmlChartAxisType.Category && first.ᜂ ()))
		{
			return (this.SeriesPoints);
		}

		// Get separation between points
		interval = this.MinorUnit;

		if (!IsValidUnit (interval))
		{
			distance = Math.Abs (this.SeriesPoints[1].ᜀ () - this.SeriesPoints[0].ᜀ ());

			if (this.axisType == DmlChartAxisType.Category)
			{
				interval = distance / 2d;
			}
			else
			{
				interval = distance / 5d;
			}
		}

		arrayCount = (Int32)Math.Round (this.ValueExtent / interval);
		categories = new DataValue[arrayCount + 1];

		for (categoryIndex = 0; categoryIndex <= arrayCount; categoryIndex++)
		{
			categories[categoryIndex] = new LabelTick (categoryIndex,
				this.MinValue + interval * categoryIndex, this.FormatCode);
		}

		return (categories);
	}

	#endregion
}
