/*
 * Turns a number into a string of '0' and '1' modules for a GS1 DataBar (RSS-14) style symbol with
 * four data characters and two finder patterns. ᜀ splits the number into two halves with 4537077,
 * and splits each half into an outer and an inner value with 1597. GetCharacterWidths maps each
 * value through GroupTable and GetWidths to eight element widths. GetFinderPatterns weighs those
 * widths with ChecksumTable to choose two five-element finders. BuildPattern then turns the
 * ordered widths into the module string. Both tables are built on first use and then shared.
 */
using System;
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class Rss14Encoder : sprᡄ {
	private const string ApplicationIdentifier = "01";
	private const string DefaultIdentifier = "01";

	internal Rss14Encoder(sprb settings)
		: base(settings) {
	}

	/// <summary>
	/// The input is normalized to 15 characters and then to 13. If the 15-character form starts
	/// with the prefix from b("", 4), its first two characters are dropped before the second pass.
	/// The result must parse as an Int64, or Convert.ToInt64 throws.
	/// </summary>
	internal override string ᜀ(string text) {
		string data = sprᤗ.ᜀ(text, sprᤗ.xb, 15);
		if (data.StartsWith(BarCodeHtmlHelper.b("", 4))) {
			data = data.Remove(0, 2);
		}
		data = sprᤗ.ᜀ(data, sprᤗ.xb, 13);
		if (ᜪ() == sprᜮ.ᜀ || ᜪ() == sprᜮ.ᜁ) {
			f check = new jr().ᜁ(nl().ᜱ(), data);
			if (check != null) {
				string checkText = check.ᜀ();
				if (checkText != null) {
					ᜆ(checkText);
				}
			}
		}
		ᜇ(BarCodeHtmlHelper.b("", 4) + data + ᜫ());
		// Worked split for value 9078950 (2·4537077 + 3·1597 + 5). left=2 and right=4796, so
		// leftOuter=0, leftInner=2, rightOuter=3 and rightInner=5.
		long value = System.Convert.ToInt64(data);
		int left = (int)(value / 4537077L);
		int right = (int)(value % 4537077L);
		int leftOuterValue = left / 1597;
		int leftInnerValue = left % 1597;
		int rightOuterValue = right / 1597;
		int rightInnerValue = right % 1597;
		sprᣟ leftOuter = GetCharacterWidths(leftOuterValue, true);
		sprᣟ leftInner = GetCharacterWidths(leftInnerValue, false);
		sprᣟ rightOuter = GetCharacterWidths(rightOuterValue, true);
		sprᣟ rightInner = GetCharacterWidths(rightInnerValue, false);
		// A value falls outside every GroupTable range only when no group covers it. This can
		// happen only for outer values above 2840, because inner values are always 0..1596.
		if (leftOuter == null || leftInner == null || rightOuter == null || rightInner == null) {
			throw new sprᠮ(BarCodeHtmlHelper.b("", 4));
		}
		sprᣢ finders = GetFinderPatterns(leftOuter, leftInner, rightOuter, rightInner);
		sprᣟ leftFinder = finders.ᜀ(0);
		sprᣟ rightFinder = finders.ᜀ(1);
		// The reversals come after GetFinderPatterns on purpose. The checksum weights the widths
		// in their unreversed order. rightFinder can be reversed in place because GetFinder builds
		// a new list on every call, so the shared table is left untouched.
		leftInner.Reverse();
		rightOuter.Reverse();
		rightFinder.Reverse();
		// Final order: leftOuter, leftFinder, leftInner reversed, rightInner, rightFinder
		// reversed, rightOuter reversed. That is 8+5+8+8+5+8 = 42 widths.
		sprᣢ segments = new sprᣢ();
		segments.Add(leftOuter);
		segments.Add(leftFinder);
		segments.Add(leftInner);
		segments.Add(rightInner);
		segments.Add(rightFinder);
		segments.Add(rightOuter);
		return BuildPattern(segments);
	}

	/// <summary>
	/// Each width becomes that many copies of the current module character. The characters
	/// alternate starting with '0'; for example, widths 3,8,2 give "000" + "11111111" + "00". The
	/// same b("", 5) string wraps both ends.
	/// </summary>
	private static string BuildPattern(sprᣢ segments) {
		sprᣟ widths = segments.ᜁ();
		string pattern = BarCodeHtmlHelper.b("", 5);
		char module = '0';
		foreach (int width in widths) {
			pattern = pattern.PadRight(pattern.Length + width, module);
			module = ((module == '0') ? '1' : '0');
		}
		return pattern + BarCodeHtmlHelper.b("", 5);
	}

	/// <summary>
	/// The value is split into odd and even sub-values using the group's offset and factors. Each
	/// sub-value is turned into four widths. The widths are interleaved odd, even, odd, even,
	/// giving eight elements. Outer characters pass noNarrow=1 for odd and 0 for even, and inner
	/// characters do the reverse. Returns null when no group matches.
	/// </summary>
	private static sprᣟ GetCharacterWidths(int value, bool outside) {
		GroupTable table = GroupTable.Instance;
		GroupTable.Group group = table.Find(outside, value);
		if (group == null) {
			return null;
		}
		int oddValue = group.GetOddValue(value);
		int evenValue = group.GetEvenValue(value);
		sprᣟ odd = GetWidths(oddValue, group.OddModules, 4, group.OddMaxWidth, outside ? 1 : 0);
		sprᣟ even = GetWidths(evenValue, group.EvenModules, 4, group.EvenMaxWidth, outside ? 0 : 1);
		sprᣟ widths = new sprᣟ();
		for (int i = 0; i < odd.Count; i++) {
			widths.Add(odd.ᜀ(i));
			widths.Add(even.ᜀ(i));
		}
		return widths;
	}

	private static sprᣢ GetFinderPatterns(sprᣟ leftOuter, sprᣟ leftInner, sprᣟ rightOuter, sprᣟ rightInner) {
		int sum1 = ChecksumTable.GetChecksum(leftOuter, 1);
		int sum2 = ChecksumTable.GetChecksum(leftInner, 2);
		int sum3 = ChecksumTable.GetChecksum(rightOuter, 3);
		int sum4 = ChecksumTable.GetChecksum(rightInner, 4);
		// The modulo gives 0..78. Skipping 8 and 72 spreads this over 0..80, so that /9 and %9
		// each give a finder index from 0 to 8. For example, 8 becomes 9, giving finders 1 and 0.
		// 78 becomes 80, giving 8 and 8.
		int checksum = (sum1 + sum2 + sum3 + sum4) % 79;
		if (checksum >= 8) {
			checksum++;
		}
		if (checksum >= 72) {
			checksum++;
		}
		int leftValue = checksum / 9;
		int rightValue = checksum % 9;
		sprᣟ leftFinder = ChecksumTable.Instance.GetFinder(leftValue);
		sprᣟ rightFinder = ChecksumTable.Instance.GetFinder(rightValue);
		sprᣢ finders = new sprᣢ();
		finders.Add(leftFinder);
		finders.Add(rightFinder);
		return finders;
	}

	/// <summary>
	/// Unranks value into `elements` widths that sum to `modules`. For each element except the
	/// last, widths are tried from 1 upward. At each width, the number of combinations that start
	/// with it is subtracted. When value goes negative, the subtraction is undone and that width is
	/// kept. The last element takes whatever modules remain.
	/// </summary>
	internal static sprᣟ GetWidths(int value, int modules, int elements, int maxWidth, int noNarrow) {
		int[] widths = new int[100];
		int narrowMask = 0;
		int bar = 0;
		int elementWidth;
		int subValue;
		for (; bar < elements - 1; bar++) {
			elementWidth = 1;
			// While the current element is still 1 module wide, its bit stays set. narrowMask is 0
			// only when no element chosen so far is narrow.
			narrowMask |= 1 << bar;
			while (true) {
				subValue = Combinations(modules - elementWidth - 1, elements - bar - 2);
				// When noNarrow is 0 and nothing so far is narrow, this drops the combinations in
				// which no element would be 1 module wide.
				if (noNarrow == 0 && narrowMask == 0 && modules - elementWidth - (elements - bar - 1) >= elements - bar - 1) {
					subValue -= Combinations(modules - elementWidth - (elements - bar), elements - bar - 2);
				}
				// Removes the combinations in which some later element would exceed maxWidth. With
				// only one element left, that element's width is fixed, so at most one combination
				// is removed.
				if (elements - bar - 1 > 1) {
					int lessValue = 0;
					for (int maxElement = modules - elementWidth - (elements - bar - 2); maxElement > maxWidth; maxElement--) {
						lessValue += Combinations(modules - elementWidth - maxElement - 1, elements - bar - 3);
					}
					subValue -= lessValue * (elements - 1 - bar);
				}
				else if (modules - elementWidth > maxWidth) {
					subValue--;
				}
				value -= subValue;
				if (value < 0) {
					break;
				}
				elementWidth++;
				narrowMask &= ~(1 << bar);
			}
			value += subValue;
			modules -= elementWidth;
			widths[bar] = elementWidth;
		}
		widths[bar] = modules;
		sprᣟ result = new sprᣟ();
		// The 100-slot buffer is scanned from the end, skipping zeros until the first nonzero
		// entry. The list is then reversed back, so only the leading entries up to the last
		// nonzero width are kept.
		for (int i = widths.Length - 1; i >= 0; i--) {
			if (widths[i] != 0 || result.Count != 0) {
				result.Add(widths[i]);
			}
		}
		result.Reverse();
		return result;
	}

	/// <summary>
	/// Computes n choose r. It multiplies n down to max(r, n−r)+1 and divides by 1..min(r, n−r)
	/// along the way, so the running value stays small. For example, C(5,2): 5/1=5, then 20/2=10,
	/// giving 10.
	/// </summary>
	private static int Combinations(int n, int r) {
		int minDenominator;
		int maxDenominator;
		if (n - r > r) {
			minDenominator = r;
			maxDenominator = n - r;
		}
		else {
			minDenominator = n - r;
			maxDenominator = r;
		}
		int result = 1;
		int divisor = 1;
		for (int factor = n; factor > maxDenominator; factor--) {
			result *= factor;
			if (divisor <= minDenominator) {
				result /= divisor;
				divisor++;
			}
		}
		while (divisor <= minDenominator) {
			result /= divisor;
			divisor++;
		}
		return result;
	}

	/// <summary>
	/// A typed list whose indexer setter casts the assigned value to Group.
	/// </summary>
	private class GroupList : List<GroupTable.Group> {
		internal GroupList() {
		}

		internal GroupList(int capacity)
			: base(capacity) {
		}

		internal new GroupTable.Group this[int index] {
			get {
				return base[index];
			}
			set {
				base[index] = Cast(value);
			}
		}

		private GroupTable.Group Cast(object item) {
			return (GroupTable.Group)item;
		}
	}

	internal class GroupTable {
		private readonly GroupList groups;

		private static GroupTable instance;

		private GroupTable() {
			groups = new GroupList();
			groups.Add(new Group(true, 1, 0, 160, 0, 12, 4, 8, 1, 161, 1));
			groups.Add(new Group(true, 2, 161, 960, 161, 10, 6, 6, 3, 80, 10));
			groups.Add(new Group(true, 3, 961, 2014, 961, 8, 8, 4, 5, 31, 34));
			groups.Add(new Group(true, 4, 2015, 2714, 2015, 6, 10, 3, 6, 10, 70));
			groups.Add(new Group(true, 5, 2715, 2840, 2715, 4, 12, 1, 8, 1, 126));
			groups.Add(new Group(false, 1, 0, 335, 0, 5, 10, 2, 7, 4, 84));
			groups.Add(new Group(false, 2, 336, 1035, 336, 7, 8, 4, 5, 20, 35));
			groups.Add(new Group(false, 3, 1036, 1515, 1036, 9, 6, 6, 3, 48, 10));
			groups.Add(new Group(false, 4, 1516, 1596, 1516, 11, 4, 8, 1, 81, 1));
		}

		/// <summary>
		/// Created on the first access and reused after that.
		/// </summary>
		internal static GroupTable Instance {
			get {
				if (instance == null) {
					instance = new GroupTable();
				}
				return instance;
			}
		}

		/// <summary>
		/// Returns the first group with a matching Outside flag whose inclusive MinValue..MaxValue
		/// range holds value, or null. Outer ranges cover 0..2840 and inner ranges cover 0..1596.
		/// </summary>
		internal Group Find(bool outside, int value) {
			foreach (Group group in groups) {
				if (group.Outside == outside && group.MinValue <= value && group.MaxValue >= value) {
					return group;
				}
			}
			return null;
		}

		internal class Group {
			internal bool Outside;

			private int number;

			internal int MinValue;

			internal int MaxValue;

			private int offset;

			internal int OddModules;

			internal int EvenModules;

			internal int OddMaxWidth;

			internal int EvenMaxWidth;

			private int oddFactor;

			private int evenFactor;

			public Group(bool outside, int number, int minValue, int maxValue, int offset, int oddModules, int evenModules, int oddMaxWidth, int evenMaxWidth, int oddFactor, int evenFactor) {
				Outside = outside;
				this.number = number;
				MinValue = minValue;
				MaxValue = maxValue;
				this.offset = offset;
				OddModules = oddModules;
				EvenModules = evenModules;
				OddMaxWidth = oddMaxWidth;
				EvenMaxWidth = evenMaxWidth;
				this.oddFactor = oddFactor;
				this.evenFactor = evenFactor;
			}

			/// <summary>
			/// For outer groups, the odd part is the quotient by evenFactor. For inner groups, it
			/// is the remainder by oddFactor. For example, outer group 2 with value 200 gives
			/// 39/10=3 for odd and 39%10=9 for even.
			/// </summary>
			public int GetOddValue(int value) {
				int result = value - offset;
				if (Outside) {
					result /= evenFactor;
				}
				else {
					result %= oddFactor;
				}
				return result;
			}

			public int GetEvenValue(int value) {
				int result = value - offset;
				if (Outside) {
					result %= evenFactor;
				}
				else {
					result /= oddFactor;
				}
				return result;
			}
		}
	}

	private class WeightList : List<ChecksumTable.Weight> {
		internal WeightList() {
		}

		internal WeightList(int capacity)
			: base(capacity) {
		}

		internal new ChecksumTable.Weight this[int index] {
			get {
				return base[index];
			}
			set {
				base[index] = Cast(value);
			}
		}

		private ChecksumTable.Weight Cast(object item) {
			return (ChecksumTable.Weight)item;
		}
	}

	internal class ChecksumTable {
		private readonly WeightList weights;

		private readonly FinderList finders;

		private static ChecksumTable instance;

		/// <summary>
		/// Weights are keyed by character position 1..4 and element index 1..8. There are nine
		/// finders, with values 0..8, each five widths long.
		/// </summary>
		private ChecksumTable() {
			weights = new WeightList();
			weights.Add(new Weight(1, 1, 1));
			weights.Add(new Weight(1, 2, 3));
			weights.Add(new Weight(1, 3, 9));
			weights.Add(new Weight(1, 4, 27));
			weights.Add(new Weight(1, 5, 2));
			weights.Add(new Weight(1, 6, 6));
			weights.Add(new Weight(1, 7, 18));
			weights.Add(new Weight(1, 8, 54));
			weights.Add(new Weight(2, 1, 4));
			weights.Add(new Weight(2, 2, 12));
			weights.Add(new Weight(2, 3, 36));
			weights.Add(new Weight(2, 4, 29));
			weights.Add(new Weight(2, 5, 8));
			weights.Add(new Weight(2, 6, 24));
			weights.Add(new Weight(2, 7, 72));
			weights.Add(new Weight(2, 8, 58));
			weights.Add(new Weight(3, 1, 16));
			weights.Add(new Weight(3, 2, 48));
			weights.Add(new Weight(3, 3, 65));
			weights.Add(new Weight(3, 4, 37));
			weights.Add(new Weight(3, 5, 32));
			weights.Add(new Weight(3, 6, 17));
			weights.Add(new Weight(3, 7, 51));
			weights.Add(new Weight(3, 8, 74));
			weights.Add(new Weight(4, 1, 64));
			weights.Add(new Weight(4, 2, 34));
			weights.Add(new Weight(4, 3, 23));
			weights.Add(new Weight(4, 4, 69));
			weights.Add(new Weight(4, 5, 49));
			weights.Add(new Weight(4, 6, 68));
			weights.Add(new Weight(4, 7, 46));
			weights.Add(new Weight(4, 8, 59));
			finders = new FinderList();
			finders.Add(new FinderPattern(0, new int[5] { 3, 8, 2, 1, 1 }));
			finders.Add(new FinderPattern(1, new int[5] { 3, 5, 5, 1, 1 }));
			finders.Add(new FinderPattern(2, new int[5] { 3, 3, 7, 1, 1 }));
			finders.Add(new FinderPattern(3, new int[5] { 3, 1, 9, 1, 1 }));
			finders.Add(new FinderPattern(4, new int[5] { 2, 7, 4, 1, 1 }));
			finders.Add(new FinderPattern(5, new int[5] { 2, 5, 6, 1, 1 }));
			finders.Add(new FinderPattern(6, new int[5] { 2, 3, 8, 1, 1 }));
			finders.Add(new FinderPattern(7, new int[5] { 1, 5, 7, 1, 1 }));
			finders.Add(new FinderPattern(8, new int[5] { 1, 3, 9, 1, 1 }));
		}

		internal static ChecksumTable Instance {
			get {
				if (instance == null) {
					instance = new ChecksumTable();
				}
				return instance;
			}
		}

		/// <summary>
		/// A linear search that returns -1 when no weight matches.
		/// </summary>
		internal int GetWeight(int position, int element) {
			foreach (Weight weight in weights) {
				if (weight.Position == position && weight.Element == element) {
					return weight.Value;
				}
			}
			return -1;
		}

		internal sprᣟ GetFinder(int value) {
			foreach (FinderPattern finder in finders) {
				if (finder.Value == value) {
					return finder.ToWidths();
				}
			}
			return null;
		}

		/// <summary>
		/// Sums each width times its weight for this position. It throws if an element index has no
		/// weight in the table, which happens past element 8.
		/// </summary>
		internal static int GetChecksum(sprᣟ widths, int position) {
			ChecksumTable table = Instance;
			int sum = 0;
			for (int i = 0; i < widths.ᜀ(); i++) {
				int weight = table.GetWeight(position, i + 1);
				if (weight == -1) {
					throw new sprᠮ(string.Format(BarCodeHtmlHelper.b("", 9), sprᣖ.ᜨ));
				}
				sum += widths.ᜀ(i) * weight;
			}
			return sum;
		}

		internal class Weight {
			internal int Position;

			internal int Element;

			internal int Value;

			public Weight(int position, int element, int value) {
				Position = position;
				Element = element;
				Value = value;
			}
		}

		internal class FinderPattern {
			internal int Value;

			internal int[] widths;

			public FinderPattern(int value, int[] widths) {
				Value = value;
				this.widths = widths;
			}

			/// <summary>
			/// Copies the widths into a new list, so callers may change the result.
			/// </summary>
			public sprᣟ ToWidths() {
				sprᣟ result = new sprᣟ();
				int[] array = this.widths;
				for (int i = 0; i < array.Length; i++) {
					int width = array[i];
					result.Add(width);
				}
				return result;
			}
		}
	}

	private class FinderList : List<ChecksumTable.FinderPattern> {
		internal FinderList() {
		}

		internal FinderList(int capacity)
			: base(capacity) {
		}

		internal new ChecksumTable.FinderPattern this[int index] {
			get {
				return base[index];
			}
			set {
				base[index] = Cast(value);
			}
		}

		private ChecksumTable.FinderPattern Cast(object item) {
			return (ChecksumTable.FinderPattern)item;
		}
	}
}
