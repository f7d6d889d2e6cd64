/// <summary>
/// Holds family, subfamily and full-name strings. Each is read by a parameterless method and
/// replaced by a same-named one-argument overload, with no checks.
/// </summary>
internal class FontFamilyNames
{
	private string family;
	private string subfamily;
	private string fullName;

	internal string Family()
	{
		return family;
	}

	internal void Family(string value)
	{
		family = value;
	}

	internal string Subfamily()
	{
		return subfamily;
	}

	internal void Subfamily(string value)
	{
		subfamily = value;
	}

	internal string FullName()
	{
		return fullName;
	}

	internal void FullName(string value)
	{
		fullName = value;
	}
}
