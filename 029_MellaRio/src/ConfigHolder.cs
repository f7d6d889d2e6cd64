/// <summary>
/// Holds an option set and a title; construction always creates the options.
/// </summary>
internal class ConfigHolder
{
	internal OptionSet Options;

	internal string Title;

	internal ConfigHolder()
	{
		if (Options == null)
		{
			Options = new OptionSet();
		}
	}
}
