internal partial class TextStyle : IDisplayItem
{
	/// <summary>
	/// Supplies the model used for the default font, the default color and the font-height
	/// measurement.
	/// </summary>
	private ChartLayout owner;

	private System.Drawing.Font textFont;

	private System.Drawing.Color foreColor;

	private string caption;

	private bool isActive = true;

	/// <summary>
	/// Starts at 100; ScalePercent writes it and Width reads it.
	/// </summary>
	private int width;

	/// <summary>
	/// While true, GetDepth reports 0 whatever depth holds; Depth(int) clears it, IsVisible(bool)
	/// sets it and IsFocused returns it.
	/// </summary>
	private bool autoDepth = true;

	private int depth;

	private bool enabled;

	private int index;

	private bool disposed;

	internal TextStyle(ChartLayout owner)
	{
		this.owner = owner;
		foreColor = System.Drawing.Color.Black;
		caption = "";
		width = 100;
		depth = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartLayout Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Font TextFont()
	{
		// On the first read with no font held, this clones the model's chart font and also
		// overwrites foreColor with the model's chart color, so an earlier SetForeColor is lost; a
		// non-null SetTextFont beforehand skips both.
		if (textFont == null)
		{
			textFont = DrawingUtils.CloneFont(Owner().Model().GetChartFont());
			SetForeColor(owner.Model().GetChartColor());
		}
		return textFont;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextFont(System.Drawing.Font value)
	{
		// Dispose later disposes whatever font is stored here; storing null makes the next
		// TextFont read clone the font and reset the color again.
		textFont = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color ForeColor()
	{
		return foreColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetForeColor(System.Drawing.Color value)
	{
		foreColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Caption()
	{
		return caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCaption(string value)
	{
		caption = value;
	}

	// IDisplayItem setters in method form, the same as SetForeColor / SetCaption.
	public void ForeColor(System.Drawing.Color value) => SetForeColor(value);

	public void Caption(string value) => SetCaption(value);

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsActive()
	{
		return isActive;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActive(bool value)
	{
		isActive = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ScalePercent(int value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetDepth()
	{
		if (autoDepth)
		{
			return 0;
		}
		return depth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Depth(int value)
	{
		depth = value;
		autoDepth = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFocused()
	{
		return autoDepth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsVisible(bool value)
	{
		autoDepth = value;
		if (value)
		{
			// Turning auto mode on clears depth to 0; turning it off keeps depth, so GetDepth then
			// returns the last stored value.
			depth = 0;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Index()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetIndex(int value)
	{
		index = value;
	}

	internal float MeasuredWidth()
	{
		// Goes through TextFont, so it can trigger the lazy clone and color reset; the font height
		// is passed to DrawingUtils.RoundUp.
		return DrawingUtils.RoundUp(owner.Model().GetRenderContext().Context().GetFontHeight(TextFont()));
	}

	~TextStyle()
	{
		ReleaseManaged(false);
	}

	public void Dispose()
	{
		ReleaseManaged(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void ReleaseManaged(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		// The font is disposed only on an explicit Dispose, not from the finalizer; the disposed
		// flag makes repeat calls no-ops.
		if (disposing && textFont != null)
		{
			textFont.Dispose();
		}
		disposed = true;
	}
}
