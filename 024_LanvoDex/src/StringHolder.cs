/// <summary>
/// Wraps one mutable string, set at construction and through SetValue.
/// </summary>
internal class StringHolder {
	private string _styleName;

	public string GetValue()
	{
		return _styleName;
	}

	public void SetValue(string value)
	{
		_styleName = value;
	}

	public StringHolder(string styleName)
	{
		_styleName = styleName;
	}

}
