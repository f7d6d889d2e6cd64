internal partial class TextMarker : PathElement2
{
	/// <summary>
	/// The location is reset to PointF.Empty and then replaced by the argument. Only the location
	/// has a setter here; priority and label are exposed only through getters.
	/// </summary>
	public TextMarker(System.Drawing.PointF location, int priority, string label)
	{
		ajvi = System.Drawing.PointF.Empty;
		ajvi = location;
		ajvg = priority;
		ajvh = label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.PointF GetLocation()
	{
		return ajvi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocation(System.Drawing.PointF value)
	{
		ajvi = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPriority()
	{
		return ajvg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		return ajvh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return ajvj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible(bool value)
	{
		ajvj = value;
	}

	/// <summary>
	/// Passes this element to the dispatcher's Visit, which picks the overload matching TextMarker.
	/// </summary>
	public override void Accept(Dispatcher dispatcher)
	{
		dispatcher.Visit(this);
	}
}
