/// <summary>
/// Holds four 16-bit version numbers: major, minor, build and revision. Each has a getter and a
/// setter, and MatchesVersion compares one instance against another.
/// </summary>
internal class VersionInfo
{
	private ushort major;

	private ushort minor;

	private ushort build;

	private ushort revision;

	public VersionInfo(ushort major, ushort minor, ushort build, ushort revision)
	{
		this.major = major;
		this.minor = minor;
		this.build = build;
		this.revision = revision;
	}

	/// <summary>
	/// Only build, minor and revision are compared, so versions that differ only in major still
	/// match. A null argument throws when its getters are called.
	/// </summary>
	public bool MatchesVersion(VersionInfo other)
	{
		if (build != other.Build())
		{
			return false;
		}
		if (minor != other.Minor())
		{
			return false;
		}
		return revision == other.Revision();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort Major()
	{
		return major;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Major(ushort value)
	{
		major = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort Minor()
	{
		return minor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Minor(ushort value)
	{
		minor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort Build()
	{
		return build;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Build(ushort value)
	{
		build = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort Revision()
	{
		return revision;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Revision(ushort value)
	{
		revision = value;
	}
}
