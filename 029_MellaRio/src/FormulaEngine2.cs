/// <summary>
/// Evaluates a list of formulas against a width and height and lets series objects build
/// GraphicsPaths from the results. Operands are packed into a long. Values from VariableBase up to
/// 27273042316900 are literal numbers, higher values select entries of cells, and lower values
/// select slots of the values array, where slots 0 to 10 are reserved and slot 11 onward hold
/// formula results. ParseOperand turns text into this encoding and FormatOperand turns it back.
/// When Source is non-zero, formats and series come from a shared template, while cells stay per
/// instance.
/// </summary>
internal class FormulaEngine2 {
	/// <summary>
	/// This equals π/10800000 radians, one 60000th of a degree; the trigonometric cases read and
	/// write angles in this unit.
	/// </summary>
	private const double AngleUnit = 2.9088820866572157E-07;
	internal const int ReservedSlots = 11;
	/// <summary>
	/// FormatBase is VariableBase - 12, so FormatBase - k names formula k (values slot 11 + k).
	/// Operands between FormatBase and VariableBase name the 11 reserved slots.
	/// </summary>
	internal const long FormatBase = -27273042329612L;
	internal const long VariableBase = -27273042329600L;
	/// <summary>
	/// CellBase selects cells[0], and each higher operand selects the next cell.
	/// </summary>
	internal const long CellBase = 27273042316901L;

	private FormulaEngine2 template;

    /// <summary>
    /// The parameterless constructor leaves this at -1, which counts as non-zero, so
    /// BuildShapePaths and ComputeValues read from template.
    /// </summary>
    private ColorFlag source = (ColorFlag)(-1);

	internal ColorStop[] cells;

	private ColorBand[] bands;

	internal ColorScheme[] schemes;

	private CellFormat10[] formats;

	private ColorSeries[] series;

	internal ColorRange[] ranges;

	internal ColorRange[] alternateRanges;

	internal static readonly ColorScheme[] EmptySchemes;

	internal static readonly string[] ConstantNames;
	
	internal static long ParseOperand(string text, System.Collections.IDictionary lookup, System.Collections.ArrayList formulas) {
		// An empty string is encoded as long.MaxValue, which FormatOperand turns back into "".
		if (text == "") {
			return long.MaxValue;
		}
		int start = 0;
		int end = text.Length;
		while (start < end && text[start] == ' ') {
			start++;
		}
		int sign = 1;
		if (start < end && text[start] == '-') {
			start++;
			sign = -1;
			while (start < end && text[start] == ' ') {
				start++;
			}
		} else if (start < end && text[start] == '+') {
			start++;
			while (start < end && text[start] == ' ') {
				start++;
			}
		}
		long number = 0L;
		while (start < end) {
			char c = text[start];
			if (c < '0' || c > '9') {
				break;
			}
			number = number * 10L + (c - '0');
			start++;
		}
		// Text made only of spaces, a sign and digits is a literal; for example, " -12" gives -12.
		if (start >= end) {
			return sign * number;
		}
		// Any other text becomes a formula, and lookup registers it once for each distinct string.
		object entry = lookup[text];
		if (entry == null) {
			// The leading number (default 1) and the trailing digit run (default 1) become
			// arguments of the new formula. For "3a5" these are 3 and 5.
			if (number == 0L) {
				number = 1L;
			}
			end--;
			long multiplier = 1L;
			long factor = 0L;
			while (start < end && text[end] >= '0' && text[end] <= '9') {
				factor += (text[end--] - '0') * multiplier;
				multiplier *= 10L;
			}
			if (factor == 0L) {
				factor = 1L;
			}
			// The placeholder makes formulas.Count include the new formula, so the first one gets
			// -1 - 11 = -12.
			formulas.Add(null);
			entry = -formulas.Count - 11;
			lookup[text] = entry;
			formulas[formulas.Count - 1] = new CellFormat10(text, (BorderStyle3)0, ParseOperand("", lookup, formulas), sign * number, factor, true);
		}
		int index = (int)entry;
		// Non-negative entries become cell operands. The first formula's -12 becomes
		// -27273042329612, which ResolveValueOut reads from values[11].
		if (index >= 0) {
			return 27273042316900L + index;
		}
		return -27273042329600L + index;
	}

	internal ColorFlag Source {
		get {
			return this.source;
		}
		set {
			// Repeating the current value or assigning 0 is ignored, so the setter never switches
			// back to the engine's own data.
			if (this.source == value || value == (ColorFlag)0) {
				return;
			}
			// Leaving own data drops the instance arrays, and schemes becomes the shared empty
			// array.
			if (this.source == (ColorFlag)0) {
				this.cells = null;
				this.bands = null;
				this.schemes = FormulaEngine2.EmptySchemes;
				this.formats = null;
				this.series = null;
				this.ranges = null;
				this.alternateRanges = null;
			}
			this.source = value;
			this.template = FormulaFactory.adao(this.source);
			if (this.template != null) {
				// Each template cell goes through the ColorStop copy constructor into a new array
				// owned by this engine. ComputeValues reads cell operands from this instance, not
				// from template. If adao returns null, cells keeps its previous value.
				this.cells = FormulaEngine2.CopyCells(this.template.cells);
			}
		}
	}

	internal System.Drawing.Drawing2D.GraphicsPath[] BuildShapePaths(float left, float top, float width, float height) {
		FormulaEngine2 owner = this;
		if (this.source != (ColorFlag)0) {
			owner = this.template;
		}
		ColorSeries[] items = owner.series;
		// When there are no series, the result is null rather than an empty array.
		if (items.Length == 0) {
			return null;
		}
		System.Drawing.Drawing2D.GraphicsPath[] paths = new System.Drawing.Drawing2D.GraphicsPath[items.Length];
		ReferenceFlags[] flags;
		double[] values;
		// Values are computed once, and every series builds its path from the same two arrays.
		this.ComputeValues(width, height, out flags, out values);
		for (int i = 0; i < items.Length; i++) {
			bool filled;
			paths[i] = items[i].afyh(this, values, flags, left, top, width, height, out filled);
		}
		return paths;
	}

	internal float ResolveValue(double[] values, ReferenceFlags[] flags, long operand) {
		ReferenceFlags operandFlags;
		return this.ResolveValueOut(values, flags, operand, out operandFlags);
	}

	internal float ResolveValueOut(double[] values, ReferenceFlags[] flags, long operand, out ReferenceFlags operandFlags) {
		operandFlags = (ReferenceFlags)0;
		// Literals are returned as they are and cell operands read cells. Lower operands read
		// values and flags without the evaluated check that EvaluateOperand makes.
		if (operand >= -27273042329600L) {
			if (operand > 27273042316900L) {
				return (float)this.cells[(int)(operand - 27273042316900L - 1L)].ugq();
			}
			return operand;
		}
		operandFlags = flags[(int)(-27273042329600L - operand - 1L)];
		return (float)values[(int)(-27273042329600L - operand - 1L)];
	}

	internal void ComputeValues(float width, float height, out ReferenceFlags[] flags, out double[] values) {
		FormulaEngine2 owner = this;
		if (this.source != (ColorFlag)0) {
			owner = this.template;
		}
		CellFormat10[] items = owner.formats;
		values = new double[items.Length + 11];
		flags = new ReferenceFlags[items.Length + 11];
		// Flag 16 marks a slot as evaluated. Slots 7 to 10 also carry 1, 4, 2 and 8, which any
		// formula using them inherits.
		flags[7] = (ReferenceFlags)1;
		flags[8] = (ReferenceFlags)4;
		flags[9] = (ReferenceFlags)2;
		flags[10] = (ReferenceFlags)8;
		int firstPending = 0;
		for (int k = 0; k < 11; k++) {
			flags[k] |= (ReferenceFlags)16;
		}
		// Slot 0 holds 21600000, slots 1 and 2 width and height, 3 and 4 the smaller and larger of
		// the two, 5 and 6 their halves, 7 and 8 zero, and 9 and 10 width and height again.
		values[0] = 2.16E+07;
		values[1] = width;
		values[2] = height;
		values[3] = (width > height) ? height : width;
		values[4] = (width > height) ? width : height;
		values[5] = width / 2f;
		values[6] = height / 2f;
		values[7] = 0.0;
		values[8] = 0.0;
		values[9] = width;
		values[10] = height;
		// The start value of 10 only lets the first pass run. Later passes repeat while the last
		// one evaluated something and a formula is still pending.
		int evaluated = 10;
		while (evaluated > 0 && firstPending < values.Length) {
			int previous = firstPending;
			firstPending = values.Length;
			evaluated = 0;
			// Each pass resumes at the lowest pending index of the pass before, never below slot
			// 11.
			for (int i = System.Math.Max(previous, 11); i < values.Length; i++) {
				if ((flags[i] & (ReferenceFlags)16) == (ReferenceFlags)16) {
					continue;
				}
				CellFormat10 item = items[i - 11];
				ReferenceFlags firstFlags;
				ReferenceFlags secondFlags;
				ReferenceFlags thirdFlags;
				double first = this.EvaluateOperand(values, flags, item.awpi, out firstFlags);
				double second = this.EvaluateOperand(values, flags, item.awpj, out secondFlags);
				double third = this.EvaluateOperand(values, flags, item.awpk, out thirdFlags);
				// NaN means an operand is not yet evaluated, so the formula waits for a later
				// pass. A formula in a cycle, or one depending on a result that is itself NaN,
				// stays at 0 without flag 16.
				if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third)) {
					if (i < firstPending) {
						firstPending = i;
					}
					continue;
				}
				switch (item.awph) {
				case (BorderStyle3)0:
					values[i] = first * second / third;
					break;
				case (BorderStyle3)1:
					values[i] = first + second - third;
					break;
				case (BorderStyle3)2:
					values[i] = (first + second) / third;
					break;
				case (BorderStyle3)3:
					values[i] = (first > 0.0) ? second : third;
					break;
				case (BorderStyle3)4:
					values[i] = System.Math.Abs(first);
					break;
				case (BorderStyle3)5:
					// Case 5 returns an angle in AngleUnit steps, and cases 7, 13 and 15 take
					// their angle in that unit.
					values[i] = System.Math.Atan2(second, first) / AngleUnit;
					break;
				case (BorderStyle3)6:
					values[i] = first * System.Math.Cos(System.Math.Atan2(third, second));
					break;
				case (BorderStyle3)7:
					values[i] = first * System.Math.Cos(second * AngleUnit);
					break;
				case (BorderStyle3)8:
					values[i] = System.Math.Max(first, second);
					break;
				case (BorderStyle3)9:
					values[i] = System.Math.Min(first, second);
					break;
				case (BorderStyle3)10:
					values[i] = System.Math.Sqrt(first * first + second * second + third * third);
					break;
				case (BorderStyle3)11:
					// For example, first=1, second=3 and third=2 gives 2, while third=4 gives 3.
					// Whenever first exceeds second, first is returned.
					values[i] = (first > second) ? first : ((second > third) ? third : second);
					break;
				case (BorderStyle3)12:
					values[i] = first * System.Math.Sin(System.Math.Atan2(third, second));
					break;
				case (BorderStyle3)13:
					values[i] = first * System.Math.Sin(second * AngleUnit);
					break;
				case (BorderStyle3)14:
					values[i] = System.Math.Sqrt(first);
					break;
				case (BorderStyle3)15:
					values[i] = first * System.Math.Tan(second * AngleUnit);
					break;
				case (BorderStyle3)16:
					values[i] = first;
					break;
				}
				flags[i] = firstFlags | secondFlags | thirdFlags | (ReferenceFlags)16;
				evaluated++;
			}
		}
	}

	internal static string FormatOperand(long operand, CellFormat10[] formulas, ColorStop[] cellItems) {
		// Literals print as integers, cell operands as the cell's ugn text, reserved slots by
		// ConstantNames and formulas by awpp().
		if (operand >= -27273042329600L) {
			if (operand > 27273042316900L) {
				if (operand != long.MaxValue) {
					return cellItems[(int)(operand - 27273042316900L - 1L)].ugn;
				}
				return "";
			}
			return System.Xml.XmlConvert.ToString((int)operand);
		}
		if (operand > -27273042329612L) {
			// -27273042329601 - operand equals VariableBase - operand - 1, the slot index that
			// ResolveValueOut uses.
			return FormulaEngine2.ConstantNames[(int)(-27273042329601L - operand)];
		}
		return formulas[(int)(-27273042329612L - operand)].awpp();
	}

	public FormulaEngine2() {
	}

	/// <summary>
	/// These arrays are used directly with source 0. The range arrays are created only for a
	/// non-null range, and alternateRange is then wrapped even if it is null.
	/// </summary>
	public FormulaEngine2(ColorStop[] cellItems, CellFormat10[] formatItems, ColorBand[] bandItems, ColorScheme[] schemeItems, ColorSeries[] seriesItems, ColorRange range, ColorRange alternateRange) {
		this.cells = cellItems;
		this.bands = bandItems;
		this.schemes = schemeItems;
		this.formats = formatItems;
		this.series = seriesItems;
		this.source = (ColorFlag)0;
		if (range != null) {
			this.ranges = new ColorRange[1]
			{
				range
			};
			this.alternateRanges = new ColorRange[1]
			{
				alternateRange
			};
		}
	}

	internal static ColorStop[] CopyCells(ColorStop[] items) {
		ColorStop[] result = new ColorStop[items.Length];
		for (int i = 0; i < items.Length; i++) {
			result[i] = new ColorStop(items[i]);
		}
		return result;
	}

	internal float ResolveAngle(double[] values, ReferenceFlags[] flags, long operand) {
		ReferenceFlags operandFlags;
		// For example, a resolved value of 5400000 gives 90.
		return this.ResolveValueOut(values, flags, operand, out operandFlags) / 60000f;
	}

	private double EvaluateOperand(double[] values, ReferenceFlags[] flags, long operand, out ReferenceFlags operandFlags) {
		operandFlags = (ReferenceFlags)0;
		if (operand > 27273042316900L) {
			return this.cells[(int)(operand - 27273042316900L - 1L)].ugq();
		}
		if (operand >= -27273042329600L) {
			return operand;
		}
		int index = (int)(-27273042329600L - operand - 1L);
		// An unevaluated slot returns NaN so that ComputeValues can defer the formula. Literals
		// and cells report no flags.
		if ((flags[index] & (ReferenceFlags)16) != (ReferenceFlags)16) {
			return double.NaN;
		}
		operandFlags = flags[index];
		return values[index];
	}

	static FormulaEngine2() {
		FormulaEngine2.EmptySchemes = new ColorScheme[0];
		FormulaEngine2.ConstantNames = new string[]
		{
			"0",
			"1",
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10"
		};
	}
}
