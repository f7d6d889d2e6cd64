internal partial class PresetColorFill : ColorFill
{
	public PresetColorFill() : base()
	{
	}

	public PresetColorFill(string A_0)
	{
		stringValue = A_0;
	}

	public string Value()
	{
		// Null, from the parameterless constructor or SetValue(null), becomes a stored empty
		// string, so callers never get null.
		if (stringValue == null)
		{
			stringValue = string.Empty;
		}
		return stringValue;
	}

	public void SetValue(string A_0)
	{
		stringValue = A_0;
	}

	protected override Color ApplyTo(RenderContext A_0)
	{
		// Looks up the color by preset name alone; the render context is unused.
		return PresetColors.FromName(Value());
	}

	public override Fill Clone()
	{
		PresetColorFill obj = new PresetColorFill();
		obj.SetValue(Value());
		CopyTo(obj);
		return obj;
	}
}
