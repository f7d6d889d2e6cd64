internal partial class FloatingLayoutChecker : LayoutBase {
	public FloatingLayoutChecker(IMeasurable owner, DocumentContext context) : base(owner, context) {
		string patternText = "";
		int patternKey = 3;
		// The Regex pattern comes from BookmarkStart.b on the two locals; the Regex constructor
		// throws if that result is not a valid pattern.
		rco = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b(patternText, patternKey));
	}

	public object Owner {
		get {
			return jeq;
		}
	}

	/// <summary>
	/// Reads and writes rcp directly, with no checks on the assigned value.
	/// </summary>
	internal BodyLayouter Target {
		get {
			return rcp;
		}
		set {
			rcp = value;
		}
	}
}
