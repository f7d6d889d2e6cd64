/*
 * Holds the guide formulas and path geometry of a shape, either its own custom data or the data of
 * a registry preset chosen through Kind, and evaluates them for a given size. Every operand is
 * packed into one long. Codes from -27273042329600 to 27273042316900 are literal numbers, codes
 * above that range refer to Formulas entries by 1-based index, and codes below it refer to guide
 * slots. Slots 0–10 hold reserved size values and slot 11 onward hold guide tokens. ParseValue and
 * FormatValue convert between text and this encoding, ComputeGuides fills a value table for one
 * width and height, and BuildPaths passes that table to each PathGeometry to produce GraphicsPath
 * objects.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;

internal partial class PresetGeometry
{
	/// <summary>
	/// Scale factor from the angle units used by guide formulas to radians; the trigonometric cases
	/// multiply by it and the arc-tangent case divides by it to return to those units.
	/// </summary>
	private const double AngleUnitToRadians = 2.9088820866572157e-07;
	internal const int ReservedGuideCount = 11;
	/// <summary>
	/// Equals NegativeIndexLimit minus ReservedGuideCount minus one, which is the code of the first
	/// guide token (slot 11); FormatValue treats codes between this value and NegativeIndexLimit as
	/// reserved names.
	/// </summary>
	internal const long NegativeIndexBase = -27273042329612L;
	/// <summary>
	/// Codes below this refer to guide slots, with slot = NegativeIndexLimit - code - 1; so
	/// -27273042329601 is slot 0.
	/// </summary>
	internal const long NegativeIndexLimit = -27273042329600L;
	/// <summary>
	/// Code of the first Formulas entry; a code c above 27273042316900 maps to Formulas[c -
	/// 27273042316900 - 1].
	/// </summary>
	internal const long PositiveIndexBase = 27273042316901L;
	private RenderFlags kind = RenderFlags.None;
	/// <summary>
	/// Registry settings for kind; when kind is not NotPrimitive, their guide tokens and path
	/// geometries are used in place of this instance's.
	/// </summary>
	private PresetGeometry preset;
	internal NamedValue[] Formulas;
	private ArchiveEntry2[] entries;
	internal FontMetricsData[] Paths;
	private FormulaToken5[] guideTokens;
	private PathGeometry[] pathGeometries;
	internal SegmentBounds[] AdjustmentMinimums;
	internal SegmentBounds[] AdjustmentMaximums;
	internal static readonly FontMetricsData[] EmptyPaths = new FontMetricsData[0];
	/// <summary>
	/// Names of the eleven reserved guide slots in slot order, used by FormatValue for codes
	/// -27273042329601 down to -27273042329611.
	/// </summary>
	internal static readonly string[] ConstantNames = new string[]
	{
		"l",
		"t",
		"r",
		"b",
		"w",
		"wd2",
		"wd4",
		"wd6",
		"wd8",
		"wd10",
		"wd32"
	};
	/// <summary>
	/// Turns formula text into an operand code. Empty text gives long.MaxValue, which FormatValue
	/// turns back into empty text. An optional sign and spaces are skipped and digits are read;
	/// text made only of digits returns the signed number. At the first non-digit, the whole text
	/// is looked up in names. If it is absent, a new MultiplyDivide guide token is appended and
	/// registered. Its second operand is the sign times the leading number (1 if there is none),
	/// and its divisor is the trailing digits (1 if there are none).
	/// </summary>
	internal static long ParseValue(string text, IDictionary names, ArrayList tokens)
	{
		if (text == "")
		{
			return long.MaxValue;
		}
		int start = 0;
		int end = text.Length;
		while (start < end && text[start] == ' ')
		{
			start++;
		}
		int sign = 1;
		if (text[start] == '-')
		{
			start++;
			sign = -1;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		else if (text[start] == '+')
		{
			start++;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		long number = 0L;
		while (start < end)
		{
			char c = text[start];
			if (c < '0' || c > '9')
			{
				object entry = names[text];
				if (entry == null)
				{
					if (number == 0L)
					{
						number = 1L;
					}
					end--;
					long multiplier = 1L;
					long divisor = 0L;
					// Trailing digits are read right to left: for "2x35" the divisor becomes 35
					// and the leading number stays 2.
					while (start < end && text[end] >= '0' && text[end] <= '9')
					{
						divisor += (text[end--] - 48) * multiplier;
						multiplier *= 10L;
					}
					if (divisor == 0L)
					{
						divisor = 1L;
					}
					// A placeholder is added first so that tokens.Count already includes the new
					// token when its entry is computed; the placeholder is then replaced.
					tokens.Add(null);
					// Negative entries mark guide tokens: the first token gets -12, which the
					// return below maps to code -27273042329612, that is, slot 11, where
					// ComputeGuides puts tokens[0].
					entry = -tokens.Count - 11;
					names[text] = entry;
					tokens[tokens.Count - 1] = new FormulaToken5(text, SegmentKind.MultiplyDivide, PresetGeometry.ParseValue("", names, tokens), sign * number, divisor, true);
				}
				int index = (int)entry;
				// Non-negative entries in names are Formulas indexes and map to codes above
				// 27273042316900.
				if (index >= 0)
				{
					return 27273042316900L + index;
				}
				return -27273042329600L + index;
			}
			number = number * 10L + (c - 48);
			start++;
		}
		return sign * number;
	}
	internal RenderFlags Kind()
	{
			return this.kind;
	}
	/// <summary>
	/// Switches to a registry preset. Setting the current value or NotPrimitive does nothing, so
	/// custom geometry comes only from the constructor. Leaving custom geometry drops all of its
	/// arrays first. The preset's Formulas are then rebuilt as new NamedValue objects, so changes
	/// made through this instance stay out of the registry's array. If no preset is found, Formulas
	/// keeps its previous value.
	/// </summary>
	internal void Kind(RenderFlags value)
	{
		{
			if (this.kind != value && value != RenderFlags.NotPrimitive)
			{
				if (this.kind == RenderFlags.NotPrimitive)
				{
					this.Formulas = null;
					this.entries = null;
					this.Paths = PresetGeometry.EmptyPaths;
					this.guideTokens = null;
					this.pathGeometries = null;
					this.AdjustmentMinimums = null;
					this.AdjustmentMaximums = null;
				}
				this.kind = value;
				this.preset = ShapeSettingsRegistry.GetSettings(this.kind);
				if (this.preset != null)
				{
					this.Formulas = PresetGeometry.CloneFormulas(this.preset.Formulas);
				}
			}
		}
	}
	/// <summary>
	/// Evaluates the guides once for the given size, then has each path geometry (the preset's,
	/// unless this instance is custom) build its path using this instance's Formulas. Returns null
	/// when there are no geometries.
	/// </summary>
	internal GraphicsPath[] BuildPaths(float left, float top, float width, float height)
	{
		PresetGeometry source = this;
		if (this.kind != RenderFlags.NotPrimitive)
		{
			source = this.preset;
		}
		PathGeometry[] geometries = source.pathGeometries;
		if (geometries.Length == 0)
		{
			return null;
		}
		GraphicsPath[] array = new GraphicsPath[geometries.Length];
		CellFlags2[] flags;
		double[] values;
		this.ComputeGuides(width, height, out flags, out values);
		for (int i = 0; i < geometries.Length; i++)
		{
			bool closed;
			array[i] = geometries[i].BuildPath(this, values, flags, left, top, width, height, out closed);
		}
		return array;
	}
	internal float EvaluateFormula(double[] values, CellFlags2[] flags, long index)
	{
		CellFlags2 flag;
		return this.EvaluateWithFlag(values, flags, index, out flag);
	}
	/// <summary>
	/// Decodes an operand without checking the Evaluated flag: literal codes are returned as they
	/// are, formula codes read the entry's Offset, and slot codes read values and report that
	/// slot's flags.
	/// </summary>
	internal float EvaluateWithFlag(double[] values, CellFlags2[] flags, long index, out CellFlags2 flag)
	{
		flag = 0;
		if (index >= -27273042329600L)
		{
			if (index <= 27273042316900L)
			{
				return index;
			}
			return this.Formulas[(int)(index - 27273042316900L - 1L)].Offset();
		}
		else
		{
			flag = flags[(int)(-27273042329600L - index - 1L)];
			return (float)values[(int)(-27273042329600L - index - 1L)];
		}
	}
	/// <summary>
	/// Uses the same decoding as EvaluateWithFlag, but an unevaluated guide slot yields NaN, which
	/// ComputeGuides treats as a dependency that is not ready yet.
	/// </summary>
	private double EvaluateOperand(double[] values, CellFlags2[] flags, long index, out CellFlags2 flag)
	{
		flag = 0;
		if (index < -27273042329600L)
		{
			int num = (int)(-27273042329600L - index - 1L);
			if ((flags[num] & CellFlags2.Evaluated) == CellFlags2.Evaluated)
			{
				flag = flags[num];
				return values[num];
			}
			return double.NaN;
		}
		else
		{
			if (index <= 27273042316900L)
			{
				return index;
			}
			return this.Formulas[(int)(index - 27273042316900L - 1L)].Offset();
		}
	}
	/// <summary>
	/// Builds the value table for one size: 11 reserved slots, then one slot per guide token.
	/// Guides may refer to later guides, so tokens are evaluated in repeated passes. A token with a
	/// NaN operand is retried on the next pass, which starts from the lowest such index. Passes
	/// stop when nothing is pending or when a pass resolves nothing, which leaves circular or
	/// unresolvable guides at 0 without the Evaluated flag.
	/// </summary>
	internal void ComputeGuides(float width, float height, out CellFlags2[] flags, out double[] values)
	{
		PresetGeometry source = this;
		if (this.kind != RenderFlags.NotPrimitive)
		{
			source = this.preset;
		}
		FormulaToken5[] tokens = source.guideTokens;
		values = new double[tokens.Length + 11];
		flags = new CellFlags2[tokens.Length + 11];
		// The four edge slots carry edge flags, and results computed from them inherit those flags
		// through the flag union below.
		flags[7] = CellFlags2.Left;
		flags[8] = CellFlags2.Top;
		flags[9] = CellFlags2.Right;
		flags[10] = CellFlags2.Bottom;
		for (int i = 0; i < 11; i++)
		{
			flags[i] |= CellFlags2.Evaluated;
		}
		values[0] = 21600000.0;
		values[1] = width;
		values[2] = height;
		values[3] = ((width > height) ? height : width);
		values[4] = ((width > height) ? width : height);
		values[5] = width / 2f;
		values[6] = height / 2f;
		values[7] = 0.0;
		values[8] = 0.0;
		values[9] = width;
		values[10] = height;
		int firstPending = 0;
		// Any positive start value only lets the first pass run.
		int resolved = 10;
		while (resolved > 0 && firstPending < values.Length)
		{
			int start = firstPending;
			firstPending = values.Length;
			resolved = 0;
			// Example: if slot 11 uses slot 12, pass one skips 11 and computes 12; pass two starts
			// at 11 and computes it; then nothing is pending and the loop ends.
			for (int index = Math.Max(start, 11); index < values.Length; index++)
			{
				if ((flags[index] & CellFlags2.Evaluated) == CellFlags2.Evaluated)
				{
					continue;
				}
				FormulaToken5 token = tokens[index - 11];
				CellFlags2 firstFlag;
				double first = this.EvaluateOperand(values, flags, token.FirstValue, out firstFlag);
				CellFlags2 secondFlag;
				double second = this.EvaluateOperand(values, flags, token.SecondValue, out secondFlag);
				CellFlags2 thirdFlag;
				double third = this.EvaluateOperand(values, flags, token.ThirdValue, out thirdFlag);
				if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third))
				{
					if (index < firstPending)
					{
						firstPending = index;
					}
					continue;
				}
				switch (token.Kind)
				{
				case SegmentKind.MultiplyDivide:
					values[index] = first * second / third;
					break;
				case SegmentKind.AddSubtract:
					values[index] = first + second - third;
					break;
				case SegmentKind.AddDivide:
					values[index] = (first + second) / third;
					break;
				// A positive first selects second; anything else, including zero, selects third.
				case SegmentKind.IfElse:
					values[index] = ((first > 0.0) ? second : third);
					break;
				case SegmentKind.Absolute:
					values[index] = Math.Abs(first);
					break;
				case SegmentKind.ArcTangent:
					values[index] = Math.Atan2(second, first) / AngleUnitToRadians;
					break;
				case SegmentKind.CosineArcTangent:
					values[index] = first * Math.Cos(Math.Atan2(third, second));
					break;
				case SegmentKind.Cosine:
					values[index] = first * Math.Cos(second * AngleUnitToRadians);
					break;
				case SegmentKind.Maximum:
					values[index] = Math.Max(first, second);
					break;
				case SegmentKind.Minimum:
					values[index] = Math.Min(first, second);
					break;
				// Length of the vector (first, second, third).
				case SegmentKind.Modulus:
					values[index] = Math.Sqrt(first * first + second * second + third * third);
					break;
				// Clamps second into the range first..third: pin(0, 50, 20) gives 20, and pin(30,
				// 10, 50) gives 30.
				case SegmentKind.Pin:
					values[index] = ((first > second) ? first : ((second > third) ? third : second));
					break;
				case SegmentKind.SineArcTangent:
					values[index] = first * Math.Sin(Math.Atan2(third, second));
					break;
				case SegmentKind.Sine:
					values[index] = first * Math.Sin(second * AngleUnitToRadians);
					break;
				case SegmentKind.SquareRoot:
					values[index] = Math.Sqrt(first);
					break;
				case SegmentKind.Tangent:
					values[index] = first * Math.Tan(second * AngleUnitToRadians);
					break;
				case SegmentKind.Value:
					values[index] = first;
					break;
				}
				// A result carries every flag of its operands, so a guide built from the Right
				// edge keeps the Right flag.
				flags[index] = (firstFlag | secondFlag | thirdFlag | CellFlags2.Evaluated);
				resolved++;
			}
		}
	}
	/// <summary>
	/// Reverses ParseValue's encoding: reserved slots give their ConstantNames entry, later slots
	/// give the token's Label, literals give a decimal string, long.MaxValue gives empty text, and
	/// formula codes give the entry's Name.
	/// </summary>
	internal static string FormatValue(long value, FormulaToken5[] tokens, NamedValue[] formulas)
	{
		if (value < -27273042329600L)
		{
			if (value > -27273042329612L)
			{
				return PresetGeometry.ConstantNames[(int)(-27273042329601L - value)];
			}
			// -27273042329612 maps to tokens[0], matching slot 11.
			return tokens[(int)(-27273042329612L - value)].Label();
		}
		if (value <= 27273042316900L)
		{
			return XmlConvert.ToString((int)value);
		}
		if (value == 9223372036854775807L)
		{
			return "";
		}
		return formulas[(int)(value - 27273042316900L - 1L)].Name;
	}
	public PresetGeometry()
	{
	}
	/// <summary>
	/// Creates custom geometry (NotPrimitive), so BuildPaths and ComputeGuides use these arrays
	/// directly. Adjustment bounds are stored only when minimum is given; maximum is then stored as
	/// passed.
	/// </summary>
	public PresetGeometry(NamedValue[] formulas, FormulaToken5[] guideTokens, ArchiveEntry2[] entries, FontMetricsData[] paths, PathGeometry[] pathGeometries, SegmentBounds minimum, SegmentBounds maximum)
	{
		this.Formulas = formulas;
		this.entries = entries;
		this.Paths = paths;
		this.guideTokens = guideTokens;
		this.pathGeometries = pathGeometries;
		this.kind = RenderFlags.NotPrimitive;
		if (minimum != null)
		{
			this.AdjustmentMinimums = new SegmentBounds[]
			{
				minimum
			};
			this.AdjustmentMaximums = new SegmentBounds[]
			{
				maximum
			};
		}
	}
	/// <summary>
	/// Returns a new array of new NamedValue objects, each built from the matching input entry, in
	/// the same order.
	/// </summary>
	internal static NamedValue[] CloneFormulas(NamedValue[] formulas)
	{
		NamedValue[] array = new NamedValue[formulas.Length];
		for (int i = 0; i < formulas.Length; i++)
		{
			array[i] = new NamedValue(formulas[i]);
		}
		return array;
	}
	/// <summary>
	/// Divides the decoded value by 60000; a value of 5400000 gives 90.
	/// </summary>
	internal float EvaluateInDegrees(double[] values, CellFlags2[] flags, long index)
	{
		CellFlags2 flag;
		return this.EvaluateWithFlag(values, flags, index, out flag) / 60000f;
	}
}
