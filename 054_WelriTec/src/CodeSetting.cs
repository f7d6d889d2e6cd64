/// <summary>
/// Holds a short Code value paired with an IsEnabled flag.
/// </summary>
internal class CodeSetting
{
	internal CodeSetting()
	{
	}

	internal short Code { get; set; }

	internal bool IsEnabled { get; set; }
}
