/// <summary>
/// Plain holder of options for a build step: on/off switch, source and target formats, labels,
/// reference text, name prefix and suffix.
/// </summary>
internal class BuildOptions
{
	internal bool IsEnabled = true;
	internal ChartElementFormat Source;
	internal ChartElementFormat Target;
	internal string SourceLabel;
	internal string TargetLabel;
	internal string ReferenceText;
	internal string NamePrefix;
	internal string NameSuffix;
	internal bool IsAbsolute;
}
