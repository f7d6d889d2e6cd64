/*
 * Holds the settings of one chart axis, such as position, crossing, tick marks, gridlines, units,
 * label placement and title, as paired get/set methods, and derives layout answers from them.
 * Three collaborators are injected through setters: the AxisCollection container, a bounds
 * rectangle and a ChartRenderContext. GetCrossAxis looks up the partner axis in the container by
 * CrossAxisId, and ResolvePosition, IsDateAxis and IsTickLabelOutside read that partner's
 * settings. FitsInLayout measures every data point's label through the context and compares the
 * total with the bounds. So Container must be set before any cross-axis query, and Context and
 * Bounds before any measuring call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

internal class ChartAxis2 : ChartElement
{
	/// <summary>
	/// Fixed amount added to the required length in MeasureRequiredLength, on top of the measured
	/// length of an empty MeasureBox.
	/// </summary>
	private const float LengthPadding = 153000f;

	private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType axisKind;

	/// <summary>
	/// Created lazily by ShapeProperties(); Copy nulls it in the clone so the clone gets its own
	/// instance.
	/// </summary>
	private ChartAxis shapeProperties;

	/// <summary>
	/// Set through Container(A_0); GetCrossAxis reads it, so it must be set before any cross-axis
	/// query.
	/// </summary>
	private AxisCollection container;

	/// <summary>
	/// Set through Bounds(A_0); FitsInLayout takes its height or width as the available length, and
	/// MeasureRequiredLength passes its width to RenderResult.Create.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Set through Context(A_0) and required by every measuring method here, including AxisLength
	/// and MeasureRequiredLength.
	/// </summary>
	private ChartRenderContext context;

	private bool isCrossed = false;

	private bool hasNoFill;

	private bool isSuppressed;

	/// <summary>
	/// NaN marks the length as not yet measured; AxisLength fills it on first use and then keeps
	/// returning the stored value.
	/// </summary>
	private float axisLength = float.NaN;

	private bool isDeleted;

	private int index;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition position;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit baseTimeUnit;

	private int crossAxisId;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween crossBetween;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses crosses;

	private double crossesAt;

	private bool isReversed;

	private CrossingAxisLink crossingAxis;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment labelAlignment = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Left;

	/// <summary>
	/// Default 100; OffsetLength divides it by 200, so the default adds half the axis length.
	/// </summary>
	private int labelOffset = 100;

	private AxisLine majorGridlines;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark majorTickMark = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside;

	private AxisLine minorGridlines;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark minorTickMark = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit majorTimeUnit;

	/// <summary>
	/// NaN until a unit is set.
	/// </summary>
	private double majorUnit = double.NaN;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit minorTimeUnit;

	private double minorUnit = double.NaN;

	private bool isTitleHidden;

	private AxisTitle title;

	private readonly PageSetup scaling = new PageSetup();

	private readonly AxisLine axisLine = new AxisLine();

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition tickLabelPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo;

	private int tickLabelSkip;

	private int tickMarkSkip;

	private AxisAction namedAction;

	private readonly MeasureBox measure = new MeasureBox();

	public ChartAxis2(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType A_0)
	{
		axisKind = A_0;
	}

	internal bool IsDeleted()
	{
		return isDeleted;
	}

	internal void IsDeleted(bool A_0)
	{
		isDeleted = A_0;
	}

	internal int Index()
	{
		return index;
	}

	internal void Index(int A_0)
	{
		index = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition Position()
	{
		return position;
	}

	internal void Position(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition A_0)
	{
		position = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit BaseTimeUnit()
	{
		return baseTimeUnit;
	}

	internal void BaseTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit A_0)
	{
		baseTimeUnit = A_0;
	}

	internal int CrossAxisId()
	{
		return crossAxisId;
	}

	internal void CrossAxisId(int A_0)
	{
		crossAxisId = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween CrossBetween()
	{
		return crossBetween;
	}

	internal void CrossBetween(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween A_0)
	{
		crossBetween = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses Crosses()
	{
		return crosses;
	}

	internal void Crosses(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses A_0)
	{
		crosses = A_0;
	}

	internal double CrossesAt()
	{
		return crossesAt;
	}

	internal void CrossesAt(double A_0)
	{
		crossesAt = A_0;
	}

	internal bool IsReversed()
	{
		return isReversed;
	}

	internal void IsReversed(bool A_0)
	{
		isReversed = A_0;
	}

	internal CrossingAxisLink CrossingAxis()
	{
		return crossingAxis;
	}

	/// <summary>
	/// A null argument is ignored and the current link is kept. Otherwise agwy(this) is called on
	/// the new link before it is stored.
	/// </summary>
	internal void CrossingAxis(CrossingAxisLink A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		A_0.agwy(this);
		crossingAxis = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment LabelAlignment()
	{
		return labelAlignment;
	}

	internal void LabelAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment A_0)
	{
		labelAlignment = A_0;
	}

	internal int LabelOffset()
	{
		return labelOffset;
	}

	internal void LabelOffset(int A_0)
	{
		labelOffset = A_0;
	}

	internal AxisLine MajorGridlines()
	{
		return majorGridlines;
	}

	internal void MajorGridlines(AxisLine A_0)
	{
		majorGridlines = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark MajorTickMark()
	{
		return majorTickMark;
	}

	internal void MajorTickMark(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark A_0)
	{
		majorTickMark = A_0;
	}

	internal AxisLine MinorGridlines()
	{
		return minorGridlines;
	}

	internal void MinorGridlines(AxisLine A_0)
	{
		minorGridlines = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark MinorTickMark()
	{
		return minorTickMark;
	}

	internal void MinorTickMark(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark A_0)
	{
		minorTickMark = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit MajorTimeUnit()
	{
		return majorTimeUnit;
	}

	internal void MajorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit A_0)
	{
		majorTimeUnit = A_0;
	}

	internal double MajorUnit()
	{
		return majorUnit;
	}

	internal void MajorUnit(double A_0)
	{
		majorUnit = A_0;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit MinorTimeUnit()
	{
		return minorTimeUnit;
	}

	internal void MinorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit A_0)
	{
		minorTimeUnit = A_0;
	}

	internal double MinorUnit()
	{
		return minorUnit;
	}

	internal void MinorUnit(double A_0)
	{
		minorUnit = A_0;
	}

	internal bool IsTitleHidden()
	{
		return isTitleHidden;
	}

	internal void IsTitleHidden(bool A_0)
	{
		isTitleHidden = A_0;
	}

	internal AxisTitle Title()
	{
		return title;
	}

	internal void Title(AxisTitle A_0)
	{
		title = A_0;
	}

	internal PageSetup Scaling()
	{
		return scaling;
	}

	internal AxisLine AxisLine()
	{
		return axisLine;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition TickLabelPosition()
	{
		return tickLabelPosition;
	}

	internal void TickLabelPosition(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition A_0)
	{
		tickLabelPosition = A_0;
	}

	internal int TickLabelSkip()
	{
		return tickLabelSkip;
	}

	internal void TickLabelSkip(int A_0)
	{
		tickLabelSkip = A_0;
	}

	internal int TickMarkSkip()
	{
		return tickMarkSkip;
	}

	internal void TickMarkSkip(int A_0)
	{
		tickMarkSkip = A_0;
	}

	internal MeasureBox Measure()
	{
		return measure;
	}

	/// <summary>
	/// Acts only when a named action is set and its ogx() result is null; in that case a value
	/// built by FormatHelper.BuildFromString is passed to ogv(). An existing value is never
	/// replaced.
	/// </summary>
	public void ApplyAction()
	{
		if (NamedAction() != null && NamedAction().ogx() == null)
		{
			NamedAction().ogv(FormatHelper.BuildFromString(LanvoDex.Actions.PdfNamedAction.b("", 4)));
		}
	}

	public AxisAction NamedAction()
	{
		return namedAction;
	}

	public void NamedAction(AxisAction A_0)
	{
		namedAction = A_0;
	}

	/// <summary>
	/// Maps Bottom, Left and Right to the matching title position; any other axis position,
	/// including Top, gives Top.
	/// </summary>
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition GetTitlePosition()
	{
		switch (Position())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Bottom;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Left;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Right;
		default:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top;
		}
	}

	public bool HasPlaceholder()
	{
		return false;
	}

	public bool IsLocked()
	{
		return false;
	}

	internal ChartAxis2 Copy()
	{
		// MemberwiseClone is a shallow copy, so the clone shares scaling, axisLine, measure,
		// title, gridlines, container and context with this axis, and it also carries over the
		// cached axisLength.
		ChartAxis2 obj = (ChartAxis2)MemberwiseClone();
		// Cleared so that the clone's ShapeProperties() call below creates a fresh ChartAxis bound
		// to the clone, instead of reusing the one bound to this axis.
		obj.shapeProperties = null;
		ShapeProperties().CopyEntriesTo(obj.ShapeProperties());
		return obj;
	}

	internal void Container(AxisCollection A_0)
	{
		container = A_0;
	}

	internal void Bounds(RectangleF A_0)
	{
		bounds = A_0;
	}

	internal void Context(ChartRenderContext A_0)
	{
		context = A_0;
	}

	/// <summary>
	/// Compares the available length, which is the height for Left/Right axes and the width
	/// otherwise, with the length all labels need. Example: a vertical axis with bounds height
	/// 500000 fits only if MeasureRequiredLength returns at most 500000.
	/// </summary>
	internal bool FitsInLayout(DataPoint[] A_0)
	{
		double num2;
		if (IsVertical())
		{
			num2 = bounds.Height;
		}
		else
		{
			num2 = bounds.Width;
		}
		double num = MeasureRequiredLength(A_0);
		return num2 >= num;
	}

	/// <summary>
	/// Takes the largest label width and height over all points, never smaller than the measured
	/// length of Measure(), multiplies the larger relevant side by the point count and adds the
	/// padding. Example: 3 points on a vertical axis with tallest label 200 give 600 plus padding.
	/// An empty array gives only the padding. A_0 must not be null.
	/// </summary>
	private double MeasureRequiredLength(DataPoint[] A_0)
	{
		float maxHeight = FormatHelper.MeasureLengthValue(Measure(), context, false);
		float maxWidth = maxHeight;
		// Text and font style come from the context's style resolver and are the same for every
		// label in the loop.
		ChartTextStyle textStyle = context.StyleResolver().ofq().oem();
		ChartFontStyle fontStyle = context.StyleResolver().ofq().oep();
		float width = bounds.Width;
		SeriesBase series = context.StyleResolver().ofr();
		DataPoint[] array = A_0;
		for (int i = 0; i < array.Length; i++)
		{
			DataPoint point = array[i];
			ChartContext2 text = FormatHelper.BuildFromString(point.__n6b86b273ff34fce19d6b804e());
			// Each point's text is laid out with the bounds width as the width limit, so the
			// measured height reflects any wrapping at that width.
			RenderResult result = RenderResult.Create(text, Measure(), AxisLine(), textStyle, fontStyle, width, context, series, true);
			maxWidth = System.Math.Max(result.Bounds().Width, maxWidth);
			maxHeight = System.Math.Max(result.Bounds().Height, maxHeight);
		}
		float padding = FormatHelper.MeasureLengthValue(new MeasureBox(), context, false) + LengthPadding;
		if (IsVertical())
		{
			return maxHeight * A_0.Length + padding;
		}
		return maxWidth * A_0.Length + padding;
	}

	internal ChartAxis ShapeProperties()
	{
		if (shapeProperties == null)
		{
			shapeProperties = ChartAxis.Create(this);
		}
		return shapeProperties;
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType AxisKind()
	{
		return axisKind;
	}

	/// <summary>
	/// Uses the declared Position, not ResolvePosition, so a mirrored axis keeps its original
	/// orientation.
	/// </summary>
	internal bool IsVertical()
	{
		if (Position() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
		{
			return Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
		}
		return true;
	}

	/// <summary>
	/// Looks up the partner axis in the container by CrossAxisId; it throws if Container was never
	/// set.
	/// </summary>
	internal ChartAxis2 GetCrossAxis()
	{
		return container.apvl(CrossAxisId());
	}

	/// <summary>
	/// True only when the crossing axis places its crossing between categories and this axis kind
	/// is Category or Date.
	/// </summary>
	internal bool IsDateAxis()
	{
		if (GetCrossAxis().CrossBetween() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.BetweenCategories)
		{
			return false;
		}
		if (axisKind == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Category)
		{
			return true;
		}
		return axisKind == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date;
	}

	internal bool HasNoTickLabels()
	{
		return TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.None;
	}

	/// <summary>
	/// True when the resolved side is Left or Bottom and the labels are not at the far end, or when
	/// the labels are at the near end. The far end is High and the near end is Low, and reversed
	/// orientation swaps the two. Example: resolved Right, not reversed, Low gives true; resolved
	/// Left, not reversed, High gives false.
	/// </summary>
	internal bool IsTickLabelOutside()
	{
		bool flag = ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left || ResolvePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
		bool flag2;
		if (IsReversedOrientation())
		{
			flag2 = TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low;
		}
		else
		{
			flag2 = TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High;
		}
		bool flag3;
		if (IsReversedOrientation())
		{
			flag3 = TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High;
		}
		else
		{
			flag3 = TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low;
		}
		if (flag && !flag2)
		{
			return true;
		}
		return flag3;
	}

	/// <summary>
	/// Mirrors the declared position when this axis crosses at Min or Max and the partner axis runs
	/// MinMax. Example: Left with Crosses.Max and a MinMax partner resolves to Right. In every
	/// other case, and for any position outside the four sides, Position() is returned unchanged.
	/// </summary>
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition ResolvePosition()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses crossing = Crosses();
		bool flipped = (crossing == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min || crossing == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max)
			&& GetCrossAxis().Scaling().PageOrientation == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax;
		if (flipped)
		{
			switch (Position())
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
			}
		}
		return Position();
	}

	internal bool IsLabelNextTo()
	{
		return TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo;
	}

	internal bool IsReversedOrientation()
	{
		return Scaling().PageOrientation == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin;
	}

	internal bool IsCrossed()
	{
		return isCrossed;
	}

	internal void IsCrossed(bool A_0)
	{
		isCrossed = A_0;
	}

	internal bool HasNoFill()
	{
		return hasNoFill;
	}

	internal void HasNoFill(bool A_0)
	{
		hasNoFill = A_0;
	}

	internal bool IsSuppressed()
	{
		return isSuppressed;
	}

	internal void IsSuppressed(bool A_0)
	{
		isSuppressed = A_0;
	}

	/// <summary>
	/// Measured once from Measure() through the context and then cached. Later changes to Measure()
	/// or to the context are not seen.
	/// </summary>
	internal float AxisLength()
	{
		if (float.IsNaN(axisLength))
		{
			axisLength = FormatHelper.MeasureLengthValue(Measure(), context, false);
		}
		return axisLength;
	}

	internal float QuarterLength()
	{
		return AxisLength() / 4f;
	}

	/// <summary>
	/// Quarter of the axis length plus a share set by LabelOffset/200. Example: length 400 with
	/// offset 100 gives 100 + 200 = 300.
	/// </summary>
	internal float OffsetLength()
	{
		return QuarterLength() + AxisLength() * (LabelOffset() / 200f);
	}

	/// <summary>
	/// Returns an empty string when no title is set.
	/// </summary>
	internal string GetTitleText()
	{
		if (Title() != null)
		{
			return Title().aafk();
		}
		return "";
	}

	/// <summary>
	/// Returns 1.0 when no crossing link is set; otherwise the link supplies the value.
	/// </summary>
	internal double GetScale()
	{
		if (CrossingAxis() == null)
		{
			return 1.0;
		}
		return CrossingAxis().agxc();
	}
}
