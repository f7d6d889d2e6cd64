/// <summary>
/// Holds three version numbers. CopyFrom overwrites all three from the other instance.
/// </summary>
internal class VersionInfo
{
	internal int Major;

	internal int Minor;

	internal int Build;

	internal void CopyFrom(VersionInfo other)
	{
		Major = other.Major;
		Minor = other.Minor;
		Build = other.Build;
	}
}
