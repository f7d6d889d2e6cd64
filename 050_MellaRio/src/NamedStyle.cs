/// <summary>
/// Font settings that also carry a name; CloneStyle casts the ICloneable clone back to NamedStyle.
/// </summary>
internal class NamedStyle : FontSettings
{
	private string name;

	internal string GetName()
	{
		return name;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	internal NamedStyle CloneStyle()
	{
		return (NamedStyle)((System.ICloneable)this).Clone();
	}
}
