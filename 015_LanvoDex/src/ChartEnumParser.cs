/// <summary>
/// Converts text values into chart enum members using fixed lookup tables. The static constructor
/// fills one Hashtable per enum type through CreateMap, pairing a string array with a same-length
/// array of boxed enum members; after that the tables are only read, and all callers share them.
/// Each ParseX method passes its table, the input text and a name string to GetValue. GetValue
/// either returns the stored object, which the caller unboxes to its enum type, or throws
/// ArgumentException. The private constructor prevents instances, so all use goes through the
/// static members.
/// </summary>
internal class ChartEnumParser {
	/// <summary>
/// Maps <see cref="string"/> to <see cref="AxisPosition"/>
/// </summary>
	private static readonly System.Collections.Hashtable AxisPositionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="BarDirection"/>
/// </summary>
	private static readonly System.Collections.Hashtable BarDirectionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="Grouping"/>
/// </summary>
	private static readonly System.Collections.Hashtable GroupingMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="BuiltInUnit"/>
/// </summary>
	private static readonly System.Collections.Hashtable BuiltInUnitMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="CrossBetween"/>
/// </summary>
	private static readonly System.Collections.Hashtable CrossBetweenMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="Crosses"/>
/// </summary>
	private static readonly System.Collections.Hashtable CrossesMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="DataLabelPosition"/>
/// </summary>
	private static readonly System.Collections.Hashtable DataLabelPositionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="DisplayBlanksAs"/>
/// </summary>
	private static readonly System.Collections.Hashtable DisplayBlanksAsMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="ErrorBarDirection"/>
/// </summary>
	private static readonly System.Collections.Hashtable ErrorBarDirectionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="ErrorBarType"/>
/// </summary>
	private static readonly System.Collections.Hashtable ErrorBarTypeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="ErrorValueType"/>
/// </summary>
	private static readonly System.Collections.Hashtable ErrorValueTypeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="LabelAlignment"/>
/// </summary>
	private static readonly System.Collections.Hashtable LabelAlignmentMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="LayoutMode"/>
/// </summary>
	private static readonly System.Collections.Hashtable LayoutModeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="LayoutTarget"/>
/// </summary>
	private static readonly System.Collections.Hashtable LayoutTargetMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="LegendPosition"/>
/// </summary>
	private static readonly System.Collections.Hashtable LegendPositionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="MarkerStyle"/>
/// </summary>
	private static readonly System.Collections.Hashtable MarkerStyleMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="OfPieType"/>
/// </summary>
	private static readonly System.Collections.Hashtable OfPieTypeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="Orientation"/>
/// </summary>
	private static readonly System.Collections.Hashtable OrientationMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="PageSetupOrientation"/>
/// </summary>
	private static readonly System.Collections.Hashtable PageSetupOrientationMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="PictureFormat"/>
/// </summary>
	private static readonly System.Collections.Hashtable PictureFormatMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="RadarStyle"/>
/// </summary>
	private static readonly System.Collections.Hashtable RadarStyleMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="ScatterStyle"/>
/// </summary>
	private static readonly System.Collections.Hashtable ScatterStyleMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="Shape"/>
/// </summary>
	private static readonly System.Collections.Hashtable ShapeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="SizeRepresents"/>
/// </summary>
	private static readonly System.Collections.Hashtable SizeRepresentsMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="SplitType"/>
/// </summary>
	private static readonly System.Collections.Hashtable SplitTypeMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="TickLabelPosition"/>
/// </summary>
	private static readonly System.Collections.Hashtable TickLabelPositionMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="TickMark"/>
/// </summary>
	private static readonly System.Collections.Hashtable TickMarkMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="TimeUnit"/>
/// </summary>
	private static readonly System.Collections.Hashtable TimeUnitMap;
	/// <summary>
/// Maps <see cref="string"/> to <see cref="TrendlineType"/>
/// </summary>
	private static readonly System.Collections.Hashtable TrendlineTypeMap;
	

	/// <summary>
	/// Runs once, before the first use of any static member. No map assignment reads another map,
	/// so the order of the assignments does not matter. If any CreateMap call throws, because the
	/// array lengths differ or a key repeats, the type fails to initialize. After that every use of
	/// ChartEnumParser raises TypeInitializationException, so one bad table edit breaks every
	/// parser.
	/// </summary>
	static ChartEnumParser() {
		// Keys and values pair by index: the first key string maps to Bottom, the second to Left,
		// the third to Right and the fourth to Top. Reordering only one of the two arrays silently
		// remaps members instead of failing.
		AxisPositionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("֜", 10), LanvoDex.Actions.PdfNamedAction.b("\u0721", 10), LanvoDex.Actions.PdfNamedAction.b("ࡨ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢋ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top });

		// Two keys and two values: key 0 maps to Bar and key 1 maps to Column. Every key string in
		// this constructor comes from b with the same second argument, 10.
		BarDirectionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ʠ̥", 10), LanvoDex.Actions.PdfNamedAction.b("ˢ΢", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column });

		// Four entries in member-name order: Clustered, PercentStacked, Stacked, Standard. A new
		// Grouping member needs both a key string and a value added at the same index.
		GroupingMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ɝ˙ͥ", 10), LanvoDex.Actions.PdfNamedAction.b("̭ͣ΅", 10), LanvoDex.Actions.PdfNamedAction.b("ʹΏϡ", 10), LanvoDex.Actions.PdfNamedAction.b("ϨЊї", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Clustered, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Standard });

		// Nine keys paired with nine BuiltInUnit members. For example, the fifth key (index 4)
		// yields Millions and the last key (index 8) yields Trillions.
		BuiltInUnitMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ࢢ", 10), LanvoDex.Actions.PdfNamedAction.b("͐ࠢ", 10), LanvoDex.Actions.PdfNamedAction.b("ࡢΟ", 10), LanvoDex.Actions.PdfNamedAction.b("ʈͣ", 10), LanvoDex.Actions.PdfNamedAction.b("̟Ϝ", 10), LanvoDex.Actions.PdfNamedAction.b("ྂ˳", 10), LanvoDex.Actions.PdfNamedAction.b("\u0ae2࢟", 10), LanvoDex.Actions.PdfNamedAction.b("̎͞", 10), LanvoDex.Actions.PdfNamedAction.b("\u0ace࣎", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Billions, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredMillions, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Hundreds, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredThousands, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Millions, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenMillions, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenThousands, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Thousands, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Trillions });

		// The first key maps to Between and the second to MidpointOfCategory. The Hashtable
		// compares string keys with default, case-sensitive equality, so input must match a key
		// exactly.
		CrossBetweenMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("͊΁", 10), LanvoDex.Actions.PdfNamedAction.b("͚ͅ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.Between, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.MidpointOfCategory });

		// Three entries: index 0 maps to AutoZero, 1 to Max and 2 to Min. Parse input that matches
		// none of these three keys ends in an ArgumentException from GetValue.
		CrossesMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ᢗ۟", 10), LanvoDex.Actions.PdfNamedAction.b("ʳ࡟", 10), LanvoDex.Actions.PdfNamedAction.b("\u0ae3", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.AutoZero, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min });

		// Nine positions. Index 3 maps to InsideBase and index 4 to InsideEnd, so swapping those
		// two key strings would flip the parsed placement without any error.
		DataLabelPositionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("Σ͞", 10), LanvoDex.Actions.PdfNamedAction.b("ྉ˅", 10), LanvoDex.Actions.PdfNamedAction.b("Κ̗", 10), LanvoDex.Actions.PdfNamedAction.b("̝͑", 10), LanvoDex.Actions.PdfNamedAction.b("͑͹", 10), LanvoDex.Actions.PdfNamedAction.b("ʕͫ", 10), LanvoDex.Actions.PdfNamedAction.b("͎ΐ", 10), LanvoDex.Actions.PdfNamedAction.b("͒ͅ", 10), LanvoDex.Actions.PdfNamedAction.b("̀ࡕ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Bottom, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.BestFit, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideBase, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideEnd, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Left, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.OutsideEnd, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Right, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Top });

		// Three entries, mapped by key index to Gap, Span and Zero.
		DisplayBlanksAsMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ࡐ͋", 10), LanvoDex.Actions.PdfNamedAction.b("ʐ͙", 10), LanvoDex.Actions.PdfNamedAction.b("ʌ͉", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs.Gap, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs.Span, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs.Zero });

		// Two entries: index 0 maps to X and index 1 maps to Y.
		ErrorBarDirectionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ʜ˶\u0bfb", 10), LanvoDex.Actions.PdfNamedAction.b("ܞ࠴ݣ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y });

		// Both, Minus and Plus sit at indexes 0 to 2. If two key strings here ever came out equal,
		// Hashtable.Add would throw during type initialization.
		ErrorBarTypeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("۵\u0748ܽ", 10), LanvoDex.Actions.PdfNamedAction.b("ܞࡂݚ", 10), LanvoDex.Actions.PdfNamedAction.b("ܗࡅܛ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Minus, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Plus });

		// Five ErrorValueType members in name order. The fourth and fifth keys map to
		// StandardDeviation and StandardError.
		ErrorValueTypeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ԐԷէզէԶԫԿԇՓ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0993\u09b2\u098b\u09a2\u09af\u09aaৈ\u09a8", 10), LanvoDex.Actions.PdfNamedAction.b("\u0fd8࿔࿊࿔࿆࿇࿃ྰ࿔", 10), LanvoDex.Actions.PdfNamedAction.b("᳨ᵉᵨᵽᶇᴱᴩᴽᴱᶂ᳨", 10), LanvoDex.Actions.PdfNamedAction.b("᳨ᵉᵨᵽᶇᲡᲰᲹᲡᰪ᳜", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.CustomErrorBars, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.Percentage, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError });

		// Three alignments, Center, Left and Right, each at the same index as its key.
		LabelAlignmentMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("٣ۍذۿۂی۞ۂۯ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0b48ࢪࡢࣅࠧࠡࣕࡃ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢪ\u0b46࡭ਧࠡ࡟ࣟࢣ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Center, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Left, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Right });

		// Edge at index 0 and Factor at index 1.
		LayoutModeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("࿊࿔࿆࿂࿆࿏", 10), LanvoDex.Actions.PdfNamedAction.b("࿇࿉࿗࿃࿂࿂࿆࿏", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode.Edge, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode.Factor });

		// Inner at index 0 and Outer at index 1.
		LayoutTargetMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ܵ܇ܯܙܽ", 10), LanvoDex.Actions.PdfNamedAction.b("ܟܮܜܨܫ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget.Inner, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget.Outer });

		// Five legend positions. The last key maps to TopRight, a separate entry from Top at index
		// 3.
		LegendPositionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ࠪӊࡔ࠘࠭࠴ࡻࡇࡆࡖࠠ࡞", 10), LanvoDex.Actions.PdfNamedAction.b("\u0aed҆ࠠࠠ࠷࠶ࡩࡃࡘ࡬ࡖࡁ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0aedࡓࡂ\u0ae4ࡻࡇࡆࡖࠠ࡞", 10), LanvoDex.Actions.PdfNamedAction.b("\u0aedӊ\u0ad7\u0ad6ࡘ࡬ࡖࡁ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0aed\u0ad7ࡔࡇࡘࠠഌഗ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Bottom, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Left, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Right, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.Top, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition.TopRight });

		// Eleven entries, running from Circle to X; index 9 yields Triangle and index 10 yields X.
		// The two arrays must stay the same length, or CreateMap throws before this map is
		// assigned.
		MarkerStyleMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ࢼࣩࢳࣸࢰ࣯࢟࣎", 10), LanvoDex.Actions.PdfNamedAction.b("ࢿࢃ࢙࣪ࣝࢬࢺࣃ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢿࢃࢆࢩࢬ࣋ࠩ࣪ࢫࢩࢻࢃࢫࡖࡀࣇ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢾࣦࡖࡀࣇ", 10), LanvoDex.Actions.PdfNamedAction.b("࢚࣡࣬ࢩ࢚࢙࢘࢘", 10), LanvoDex.Actions.PdfNamedAction.b("ࢾࡎࡁࠦࡒࡴࢸ࣯ࣸࢷࢭࡏࡏࢭࡩ࡭", 10), LanvoDex.Actions.PdfNamedAction.b("࣠࢕࢚ࣞࢪࡒࡴࢸ࣯ࣸࢷࢭࡏࡏ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢬ࢙࣯࡙࢞࢘ࡷࢼࡖࡀࣇ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢲࡐࠬࠨࢥ࣯ࡖ࣯ࠠࡖࡀࣇ", 10), LanvoDex.Actions.PdfNamedAction.b("ࢭࡏࡏ", 10), LanvoDex.Actions.PdfNamedAction.b("ࣟࢾ࡙ࣴࣨࡷࢼࡖࡀࣇ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Circle, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Dash, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Diamond, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Dot, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.None, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Picture, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Plus, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Square, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Star, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.Triangle, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle.X });

		// Bar at index 0 and Pie at index 1.
		OfPieTypeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("࿁࿋࿑ࠬ࿁࿄࿆", 10), LanvoDex.Actions.PdfNamedAction.b("࿌࿔࿇", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType.Bar, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType.Pie });

		// MaxMin at index 0 and MinMax at index 1.
		OrientationMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("찍쌠읆춧", 10), LanvoDex.Actions.PdfNamedAction.b("筎뼎쬎첀珎", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax });

		// Default, Landscape and Portrait, paired by position with the three keys.
		PageSetupOrientationMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("̘̟̫̫̲̫ͩ̓ͅ", 10), LanvoDex.Actions.PdfNamedAction.b("̧̦̭̩̯̂̀̋̏ͣͭ͂̽", 10), LanvoDex.Actions.PdfNamedAction.b("̩̯̻̮̯̂̀̋̏ͣͭ͂̽", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation.Default, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation.Landscape, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation.Portrait });

		// Stack, StackScale and Stretch at indexes 0, 1 and 2.
		PictureFormatMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ܦܮܺ܃܈ܻܺܰܲ", 10), LanvoDex.Actions.PdfNamedAction.b("ܦܮܺ܃܈ܻܸܺܰܲܬܲܶ", 10), LanvoDex.Actions.PdfNamedAction.b("ܦܮܺ܃܈ܻܸܾܺܰܲܺܲܲ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat.Stack, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat.StackScale, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat.Stretch });

		// Filled, Marker and Standard, paired by index.
		RadarStyleMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ઊઙ૙઎એૅૃ", 10), LanvoDex.Actions.PdfNamedAction.b("ஊ࡙஫்ࠠ࠭ࠡࠩ", 10), LanvoDex.Actions.PdfNamedAction.b("ఊࠡࠥࠩఁే࡚", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Filled, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Marker, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Standard });

		// Six scatter styles: index 1 gives LineMarker and index 5 gives SmoothMarker.
		ScatterStyleMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("Πϻͽ̫̈́ͻͫͿͱͿ", 10), LanvoDex.Actions.PdfNamedAction.b("ΩϮ͸ͨ̿ͺ̨ͬͯͭ", 10), LanvoDex.Actions.PdfNamedAction.b("ϫΥͩͤͿͽταͶͳ", 10), LanvoDex.Actions.PdfNamedAction.b("Λϡͳͭ̈́", 10), LanvoDex.Actions.PdfNamedAction.b("ΦϷ͸ͤͰͳͷͿ", 10), LanvoDex.Actions.PdfNamedAction.b("ϦϸͣͦͩͳͷͿ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Line, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.LineMarker, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Smooth, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker });

		// Six shapes: index 2 maps to ConeToMax and index 5 to PyramidToMax, each placed right
		// after its plain Cone or Pyramid entry.
		ShapeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ɪʻ˽˹ͼ", 10), LanvoDex.Actions.PdfNamedAction.b("ɨʤ˙˥ͨ˻", 10), LanvoDex.Actions.PdfNamedAction.b("ɨʤ˙˥ͨ˻˺ͨȺʷ̞", 10), LanvoDex.Actions.PdfNamedAction.b("ɩʱ˞˥ͨ˻", 10), LanvoDex.Actions.PdfNamedAction.b("˾˘˳˽ͥ˯", 10), LanvoDex.Actions.PdfNamedAction.b("˾˘˳˽ͥ˯˾ͿȻʺ̹˦˯", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.Box, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.Cone, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.ConeToMax, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.Cylinder, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.Pyramid, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.PyramidToMax });

		// Area at index 0 and Width at index 1.
		SizeRepresentsMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ૈ\u0acdઅઽા\u0acdઢ", 10), LanvoDex.Actions.PdfNamedAction.b("ાઉઢઢઆ૓ઽ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents.Area, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents.Width });

		// Five split types paired by index: Auto, Custom, Percentage, Position, Value.
		SplitTypeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("\u0c54ຠྭཆཾཧྴདྷཾ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0fc0྆ཇཋཤྦྸདྷཾ", 10), LanvoDex.Actions.PdfNamedAction.b("྄ཀཟཛ\u0f94ྏྔྋཊྷཨ", 10), LanvoDex.Actions.PdfNamedAction.b("྄ཟཌཊྫྦྷྭཷཾ", 10), LanvoDex.Actions.PdfNamedAction.b("྄\u0f92ྰྫྷྭཷཾ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Auto, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Custom, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Percentage, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Position, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Value });

		// Four entries: High, Low, NextTo, None.
		TickLabelPositionMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ಆಏಧಬ೥ಾದಮದಯತ೤ಢ", 10), LanvoDex.Actions.PdfNamedAction.b("ಆ\u0cdcದಧ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0cdaದಯ\u0ce4ದಬಹದ", 10), LanvoDex.Actions.PdfNamedAction.b("\u0cd8\u0ce5ದಯತ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.None });

		// Cross, Inside, None and Outside at indexes 0 to 3.
		TickMarkMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("ݑݧ݅ݏݔݺ݆", 10), LanvoDex.Actions.PdfNamedAction.b("ݒݴݚݒݔݮݰݜ", 10), LanvoDex.Actions.PdfNamedAction.b("ݓݡݕݕݔݿݽݟ", 10), LanvoDex.Actions.PdfNamedAction.b("ݒ", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside });

		// Days, Months and Years at indexes 0, 1 and 2.
		TimeUnitMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("चचไแ஡࡞ा", 10), LanvoDex.Actions.PdfNamedAction.b("ஂര௖࠘ா", 10), LanvoDex.Actions.PdfNamedAction.b("சய᤟࠙ா", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years });

		// Six trendline kinds: index 3 maps to MovingAverage and index 5 to Power.
		TrendlineTypeMap = CreateMap(new string[] { LanvoDex.Actions.PdfNamedAction.b("١٘٣٪٦٣١١٠٣١", 10), LanvoDex.Actions.PdfNamedAction.b("١٘٣٪٠٪٬١١", 10), LanvoDex.Actions.PdfNamedAction.b("١٘٢٪٠٪٬١١٨١٤٥", 10), LanvoDex.Actions.PdfNamedAction.b("١٘٥١٪١٪١٥١٨١٥٧١٤٣١١٤٧", 10), LanvoDex.Actions.PdfNamedAction.b("١٘٥١٪٬١٪ٰ١٦١٣٤١٥٤١١٤٤٧", 10), LanvoDex.Actions.PdfNamedAction.b("١٘٬٧١٪١٥٣١٤٤٧", 10) }, new object[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.Exponential, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.Linear, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.Logarithmic, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.MovingAverage, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.Polynomial, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType.Power });
	}

	/// <summary>
	/// Private and empty, so no code outside this class can create an instance; all other members
	/// are static.
	/// </summary>
	private ChartEnumParser() {
	}

	/// <summary>
	/// Looks up value in AxisPositionMap and unboxes the stored object. An unknown string throws
	/// ArgumentException with the name built here in its message, and a null value throws from the
	/// Hashtable indexer.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition ParseAxisPosition(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition) GetValue(AxisPositionMap, value, LanvoDex.Actions.PdfNamedAction.b("ܦܶ܆ܦܳܺۮۺܻۼ۰ܼܪۻ", 15));
	}
	/// <summary>
	/// Same lookup-and-unbox path against BarDirectionMap; input equal to the second key returns
	/// Column.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection ParseBarDirection(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection) GetValue(BarDirectionMap, value, LanvoDex.Actions.PdfNamedAction.b("\u0ae6\u0af5\u0af5\u0abb\u0ac0", 9));
	}
	/// <summary>
	/// Reads GroupingMap; the third argument only feeds the error message and never affects the
	/// result.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping ParseGrouping(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping) GetValue(GroupingMap, value, LanvoDex.Actions.PdfNamedAction.b("\u0a37ੌ\u0a47\u0a42\u0a4f\u0a39ੋ", 8));
	}
	/// <summary>
	/// Resolves one of nine BuiltInUnit members from BuiltInUnitMap; any other string throws
	/// ArgumentException.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit ParseBuiltInUnit(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit) GetValue(BuiltInUnitMap, value, LanvoDex.Actions.PdfNamedAction.b("४झऋया४करध", 13));
	}
	/// <summary>
	/// Reads CrossBetweenMap. The cast is an unboxing and succeeds because the map holds only
	/// CrossBetween values.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween ParseCrossBetween(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween) GetValue(CrossBetweenMap, value, LanvoDex.Actions.PdfNamedAction.b("ܯܮܱܶܣܾܰܿܦܱܰܽܮ", 10));
	}
	/// <summary>
	/// Reads CrossesMap; input must match one of its three keys exactly, letter case included.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses ParseCrosses(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses) GetValue(CrossesMap, value, LanvoDex.Actions.PdfNamedAction.b("ۦۣۢۥۨ۠ۺۨ۱۔۝ۧۿ", 6));
	}
	/// <summary>
	/// Resolves a DataLabelPosition from its nine-entry map. For example, the key at index 2
	/// returns Center.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition ParseDataLabelPosition(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition) GetValue(DataLabelPositionMap, value, LanvoDex.Actions.PdfNamedAction.b("۩ۣۢۮ۟۴ۢۼۨ۱۔۝ۧۿ", 14));
	}
	/// <summary>
	/// Reads DisplayBlanksAsMap; input equal to the last key returns Zero.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs ParseDisplayBlanksAs(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs) GetValue(DisplayBlanksAsMap, value, LanvoDex.Actions.PdfNamedAction.b("ۥۨۜۨۼ۫ۺۧۼۣܻ۳ۤۿ", 9));
	}
	/// <summary>
	/// Reads ErrorBarDirectionMap, which has only two keys, so any third string is rejected.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection ParseErrorBarDirection(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection) GetValue(ErrorBarDirectionMap, value, LanvoDex.Actions.PdfNamedAction.b("຀\u0e99࡚ຝ໑ເ\u0ebcຬ\u0ebbຬຯ໖࠷ງࡌ\u0ebcຬຯ໖ຝ໑", 18));
	}
	/// <summary>
	/// Reads ErrorBarTypeMap; the first key returns Both.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType ParseErrorBarType(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType) GetValue(ErrorBarTypeMap, value, LanvoDex.Actions.PdfNamedAction.b("௝ௗஜ௛஧", 3));
	}
	/// <summary>
	/// Resolves one of five ErrorValueType members; input equal to the key at index 2 returns
	/// Percentage.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ParseErrorValueType(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType) GetValue(ErrorValueTypeMap, value, LanvoDex.Actions.PdfNamedAction.b("Ա\u0590ԈԋԂԒԍԑԉԡՈԀ", 9));
	}
	/// <summary>
	/// Reads LabelAlignmentMap; a miss throws, and no alignment value is used as a fallback.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment ParseLabelAlignment(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment) GetValue(LabelAlignmentMap, value, LanvoDex.Actions.PdfNamedAction.b("ڲڔژࠖۀ۽ۺ܇ۼ۽۾۽ۨۻ", 6));
	}
	/// <summary>
	/// Reads LayoutModeMap; the second key returns Factor.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode ParseLayoutMode(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode) GetValue(LayoutModeMap, value, LanvoDex.Actions.PdfNamedAction.b("δά\u03ac\u03ac\u03b4", 12));
	}
	/// <summary>
	/// Reads LayoutTargetMap; the first key returns Inner.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget ParseLayoutTarget(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget) GetValue(LayoutTargetMap, value, LanvoDex.Actions.PdfNamedAction.b("ݳ\u08f4ݥݻ\u08ed", 5));
	}
	/// <summary>
	/// Resolves one of five LegendPosition members; the last key returns TopRight.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition ParseLegendPosition(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition) GetValue(LegendPositionMap, value, LanvoDex.Actions.PdfNamedAction.b("删⌼晐⌘⌶坔坘熬濘⌿⌵", 18));
	}
	/// <summary>
	/// Resolves one of the eleven MarkerStyle entries; the key at index 4 returns None.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle ParseMarkerStyle(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle) GetValue(MarkerStyleMap, value, LanvoDex.Actions.PdfNamedAction.b("ץף\u05fc\u05f2\u05fc\u05f9\u05f2\u05fa\u05fa\u05ec\u05f8", 2));
	}
	/// <summary>
	/// Reads OfPieTypeMap; the second key returns Pie.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType ParseOfPieType(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType) GetValue(OfPieTypeMap, value, LanvoDex.Actions.PdfNamedAction.b("໷໼\u0ebb\u0eb8໺໼໿ຼ຺຺\u0eb9໼ྈݼ࿟", 16));
	}
	/// <summary>
	/// Reads OrientationMap; the first key returns MaxMin.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation ParseOrientation(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation) GetValue(OrientationMap, value, LanvoDex.Actions.PdfNamedAction.b("\uff99\uffa0ﾈﾈ\uffb6ﾌ\uffaeﾈ", 0));
	}
	/// <summary>
	/// Reads PageSetupOrientationMap; the first key returns Default.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation ParsePageSetupOrientation(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation) GetValue(PageSetupOrientationMap, value, LanvoDex.Actions.PdfNamedAction.b("ࠝࠔࠒࠖ࠭ࠔ࠯࠲࠯࠷࠸࠮࠸࠷࠲࠲࠭࠺࠼", 17));
	}
	/// <summary>
	/// Reads PictureFormatMap; the key at index 1 returns StackScale.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat ParsePictureFormat(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat) GetValue(PictureFormatMap, value, LanvoDex.Actions.PdfNamedAction.b("ݤݗݑݚݕݥݛݜݚݦݗ", 14));
	}
	/// <summary>
	/// Reads RadarStyleMap; the last key returns Standard.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle ParseRadarStyle(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle) GetValue(RadarStyleMap, value, LanvoDex.Actions.PdfNamedAction.b("\u0c78\u0c6b\u0c65\u0c6c\u0c75\u0c7a\u0c6f\u0c6d\u0c73", 15));
	}
	/// <summary>
	/// Resolves one of six ScatterStyle members; the key at index 3 returns None.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle ParseScatterStyle(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle) GetValue(ScatterStyleMap, value, LanvoDex.Actions.PdfNamedAction.b("५॰\u0963ॷक़।ऩश़ऱफ्॰॰३ॴ", 17));
	}
	/// <summary>
	/// Reads ShapeMap; the first key returns Box and the key at index 3 returns Cylinder.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape ParseShape(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape) GetValue(ShapeMap, value, LanvoDex.Actions.PdfNamedAction.b("\u0c4eాంీ", 2));
	}
	/// <summary>
	/// Reads SizeRepresentsMap; the second key returns Width.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents ParseSizeRepresents(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents) GetValue(SizeRepresentsMap, value, LanvoDex.Actions.PdfNamedAction.b("\u0ec4\u0ec6\ue1af\u0ecb\u0ed1\u0ed5\u0ec1௺௷௷௻௽", 6));
	}
	/// <summary>
	/// Reads SplitTypeMap; the key at index 2 returns Percentage.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType ParseSplitType(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType) GetValue(SplitTypeMap, value, LanvoDex.Actions.PdfNamedAction.b("চঅঘঘঌখপ\u0995শহঐঋ\u0982", 14));
	}
	/// <summary>
	/// Reads TickLabelPositionMap; the key at index 2 returns NextTo.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition ParseTickLabelPosition(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition) GetValue(TickLabelPositionMap, value, LanvoDex.Actions.PdfNamedAction.b("罏廁廧忇欃瀉濏濕濐澅濍濈濄濗濏濆瀊濄濞濄濈濖廈瀊濜濄", 19));
	}
	/// <summary>
	/// Reads TickMarkMap; the last key returns Outside.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark ParseTickMark(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark) GetValue(TickMarkMap, value, LanvoDex.Actions.PdfNamedAction.b("\udfe1\udfdd\udfcc\udfd7\udfc3\udff6\udfdd\udfdc\udfd6\udfdb", 9));
	}
	/// <summary>
	/// Reads TimeUnitMap; the middle key returns Months.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit ParseTimeUnit(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit) GetValue(TimeUnitMap, value, LanvoDex.Actions.PdfNamedAction.b("⪥⪒⪗⪄⪖⪄⪓", 7));
	}
	/// <summary>
	/// Reads TrendlineTypeMap; the key at index 1 returns Linear and the key at index 4 returns
	/// Polynomial.
	/// </summary>
	internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType ParseTrendlineType(string value)  {
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType) GetValue(TrendlineTypeMap, value, LanvoDex.Actions.PdfNamedAction.b("ऴढक़ऩष़८ेमऴऽठऩऱऌ", 11));
	}

	/// <summary>
	/// Shared lookup for every ParseX method. It returns the boxed enum stored under key and turns
	/// a miss into an ArgumentException; name is used only to build that exception's message.
	/// </summary>
	private static object GetValue(System.Collections.Hashtable map, string key, string name) {
		// Hashtable's indexer returns null for a missing key instead of throwing. It throws
		// ArgumentNullException when key is null, so null input never reaches the check below.
		object o = map[key];
		// Every stored value is a boxed enum and never null, so a null result can only mean the
		// key is absent.
		if (o != null) {
			return o;
		}
		// The message is built with string.Format from the template returned by b and the caller's
		// name, so the error shows which parser rejected the input.
		throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("ʳ̮̭̩̲̺̳", 13), name));
	}

	/// <summary>
	/// Builds a lookup table from two parallel arrays, where keys[i] maps to values[i]. The
	/// parameters are object[], and the constructor passes string arrays as keys, which array
	/// covariance allows.
	/// </summary>
	private static System.Collections.Hashtable CreateMap(object[] keys, object[] values) {
		// Checked before the loop. If keys were longer, values[i] would throw
		// IndexOutOfRangeException partway through; if values were longer, its extra entries would
		// be silently dropped.
		if (keys.Length != values.Length) {
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ܨܡܱܸܰ\u0712܍ܳܶ܇\u0719ܷܸܻܶܶ\u071cܩܶܶܫܽ", 16));
		}
		// Uses the default comparer, so string keys match by ordinal, case-sensitive equality.
		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
		// Walks both arrays in step; with zero-length arrays the loop body never runs and an empty
		// table is returned.
		for (int i = 0; i < keys.Length; i++) {
			// Add is used instead of the indexer, so a duplicate key throws ArgumentException
			// instead of overwriting the earlier pair; a null key would throw
			// ArgumentNullException.
			hashtable.Add(keys[i], values[i]);
		}
		// Nothing writes to the returned table after this, and Hashtable supports concurrent
		// readers when there is no writer.
		return hashtable;
	}
}
