// Members of WindowSettings written from their callers (the converters that name it ValidationOptions): the bytes read
// (Depth = Width), the bytes written (Limit = Height) and whether the conversion is done (Strict = Visible).
internal sealed partial class WindowSettings
{
	public int GetDepth()
	{
		return Width;
	}

	public void SetDepth(int value)
	{
		SetWidth(value);
	}

	public int GetLimit()
	{
		return Height;
	}

	public void SetLimit(int value)
	{
		SetHeight(value);
	}

	public bool GetStrict()
	{
		return Visible;
	}

	public void SetStrict(bool value)
	{
		SetVisible(value);
	}
}
