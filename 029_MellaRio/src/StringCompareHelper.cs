/// <summary>
/// Static helpers for string equality; the private constructor prevents instances.
/// </summary>
internal class StringCompareHelper {
	private StringCompareHelper() {
	}

	public static bool SegmentEquals(string strA, int indexA, string strB, int indexB, int length) {
		// Compares up to length characters from each start index, case-sensitively under the
		// current culture.
		return string.Compare(strA, indexA, strB, indexB, length) == 0;
	}

	public static bool SegmentEquals(string first, string second) {
		// Compares whole strings, ignoring case.
		return string.Compare(first, second, ignoreCase: true) == 0;
	}
}
