/// <summary>
/// Holds the position, size, visibility and enabled state of a window, all fixed at construction;
/// only Selected can be changed afterwards.
/// </summary>
internal class WindowState {
	private readonly bool enabled;

	private readonly bool visible;

	private readonly int width;

	private readonly int height;

	private readonly int left;

	private readonly int top;

	/// <summary>
	/// Starts false and is the only field without readonly.
	/// </summary>
	private bool selected;

	internal WindowState(int left, int top, int width, int height, bool visible, bool enabled) {
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.visible = visible;
		this.enabled = enabled;
	}

	public int Left {
		get { return left; }
	}

	public int Top {
		get { return top; }
	}

	public int Width {
		get { return width; }
	}

	public int Height {
		get { return height; }
	}

	public bool Visible {
		get { return visible; }
	}

	public bool Enabled {
		get { return enabled; }
	}

	public bool Selected {
		get { return selected; }
		set { selected = value; }
	}
}
