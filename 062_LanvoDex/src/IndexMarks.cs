partial class IndexMarks {
	private int count;

	private bool[] marked;

	internal jo get_Source() {
		return fty;
	}

	/// <summary>
	/// Sizes the flag array from the source's count, and every entry starts false.
	/// </summary>
	internal IndexMarks(jo A_0) {
		fty = A_0;
		count = A_0.ᜌ();
		marked = new bool[count];
		int num = 0;
		while (num < count) {
			marked[num] = false;
			num++;
		}
	}

	/// <summary>
	/// Indexes outside the array throw from the array access, because ValidateIndex has no checks.
	/// </summary>
	internal bool IsMarked(int A_0) {
		ValidateIndex(A_0);
		return marked[A_0];
	}

	internal void Mark(int A_0) {
		ValidateIndex(A_0);
		marked[A_0] = true;
	}

	private void ValidateIndex(int A_0) {
	}
}
