/// <summary>
/// Holds an immutable level and marked flag, which default to 0 and false. ToString formats both,
/// inserting the extra marker text only for marked values, followed by the level.
/// </summary>
internal class TitledValue {
	private readonly bool marked;

	private readonly int level;

	internal TitledValue()
		: this(0, false) {
	}

	internal TitledValue(int level)
		: this(level, false) {
	}

	internal TitledValue(int level, bool marked) {
		this.level = level;
		this.marked = marked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsMarked() {
		return marked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Level() {
		return level;
	}

	public override string ToString() {
		return string.Format(WelriTec.BookmarkStart.b("", 4), IsMarked() ? WelriTec.BookmarkStart.b("", 4) : "", Level());
	}
}
