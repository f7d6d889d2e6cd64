/// <summary>
/// Holds one record's state as plain settable properties: an active flag, read and write flags that
/// start true, a label, a names array, start and end indexes that start at -1, an offsets array and
/// a values array. GetValue is the only member with logic.
/// </summary>
internal class ParsedRecord {
	private bool isActive;
	private bool canRead = true;
	private bool canWrite = true;
	private string label;
	private string[] names;
	private int startIndex = -1;
	private int endIndex = -1;
	private int[] offsets;
	private object[] values;

	public bool IsActive {
		get {
			return isActive;
		}
		set {
			isActive = value;
		}
	}

	public bool CanRead {
		get {
			return canRead;
		}
		set {
			canRead = value;
		}
	}

	public bool CanWrite {
		get {
			return canWrite;
		}
		set {
			canWrite = value;
		}
	}

	public string Label {
		get {
			return label;
		}
		set {
			label = value;
		}
	}

	public string[] Names {
		get {
			return names;
		}
		set {
			names = value;
		}
	}

	public int StartIndex {
		get {
			return startIndex;
		}
		set {
			startIndex = value;
		}
	}

	public int EndIndex {
		get {
			return endIndex;
		}
		set {
			endIndex = value;
		}
	}

	public int[] Offsets {
		get {
			return offsets;
		}
		set {
			offsets = value;
		}
	}

	public object[] Values {
		get {
			return values;
		}
		set {
			values = value;
		}
	}

	internal object GetValue(int index) {
		// Returns null instead of throwing when no values array is set or the index is at or past
		// its end.
		if (values != null && index < values.Length) {
			return values[index];
		}
		return null;
	}
}
