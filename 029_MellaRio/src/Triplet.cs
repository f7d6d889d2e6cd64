/// <summary>
/// Holds three ushort parts, Major, Minor and Build; Equals returns true for the same reference or
/// when all three parts match.
/// </summary>
internal class Triplet
{
	internal ushort Major;

	internal ushort Minor;

	internal ushort Build;

	internal Triplet(ushort major, ushort minor, ushort build)
	{
		Major = major;
		Minor = minor;
		Build = build;
	}

	public bool Equals(Triplet other)
	{
		if (other == this)
		{
			return true;
		}
		if (Major != other.Major)
		{
			return false;
		}
		if (Minor != other.Minor)
		{
			return false;
		}
		return Build == other.Build;
	}
}
