/// <summary>
/// Pairs a sheet index with a ContainerNode window. The four window properties read from
/// Window.win() on each call, so Window must be set before they are used.
/// </summary>
internal class SheetViewState
{
	internal int SheetIndex
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	internal int WindowX
	{
		get
		{
			return Window.win().acbv;
		}
	}

	internal int WindowY
	{
		get
		{
			return Window.win().acbw;
		}
	}

	internal int WindowWidth
	{
		get
		{
			return Window.win().acbx;
		}
	}

	internal int WindowHeight
	{
		get
		{
			return Window.win().acby;
		}
	}

	internal ContainerNode Window
	{
		get
		{
			return window;
		}
		set
		{
			window = value;
		}
	}

	private int id;
	private ContainerNode window;

	public SheetViewState()
	{
	}
}
