/// <summary>
/// Holds a mutable pair of strings. GetName and SetName reach the first string, and GetValue and
/// SetValue reach the second.
/// </summary>
internal class NameValuePair
{
	private string _styleName;
	private string _fontFamily;

	public string GetName()
	{
		return _styleName;
	}

	public void SetName(string value)
	{
		_styleName = value;
	}

	public string GetValue()
	{
		return _fontFamily;
	}

	public void SetValue(string value)
	{
		_fontFamily = value;
	}

	public NameValuePair(string styleName,string fontFamily)
	{
		_styleName = styleName;
		_fontFamily = fontFamily;
	}
}
