/// <summary>
/// Holds a rectangle as four separate double edges plus an attribute set reference. The properties
/// read and write the fields directly, with no check that left stays below right or top below
/// bottom.
/// </summary>
internal class Bounds
	: ListItemElement {
	private double left;

	private double top;

	private double right;

	private double bottom;

	private AttributeSet container;

	internal AttributeSet Container {
		get {
			return container;
		}
		set {
			container = value;
		}
	}

	internal double Left {
		get {
			return left;
		}
		set {
			left = value;
		}
	}

	internal double Top {
		get {
			return top;
		}
		set {
			top = value;
		}
	}

	internal double Right {
		get {
			return right;
		}
		set {
			right = value;
		}
	}

	internal double Bottom {
		get {
			return bottom;
		}
		set {
			bottom = value;
		}
	}
}
