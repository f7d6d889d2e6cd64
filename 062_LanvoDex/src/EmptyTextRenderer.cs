	/// <summary>
	/// Renderer whose CompositeTokenParser overload of Render always returns an empty string.
	/// </summary>
	internal class EmptyTextRenderer:TextRenderer
	{
	  public string Render(CompositeTokenParser parser)
	  {
		return string.Empty; 
	  }
	}
