/// <summary>
/// Represents a file by a local path whose mode is fixed at construction: SetPath rejects null or
/// empty input and stores the path according to that mode, and Save formats FileName by the same
/// mode and writes it to Dictionary as a FileNameValue.
/// </summary>
internal class PathFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	private string path;

	private LanvoDex.Actions.PdfFilePathType pathType;

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetPath()
	{
		return path;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetPath(string value)
	{
		int code = 5;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", code));
		}
		if (value.Length == 0)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", code));
		}
		// Absolute paths are resolved against the current directory through GetFullPath, and a
		// mode other than Absolute or Relative leaves path unchanged.
		if (pathType == LanvoDex.Actions.PdfFilePathType.Absolute)
		{
			path = System.IO.Path.GetFullPath(value);
		}
		else if (pathType == LanvoDex.Actions.PdfFilePathType.Relative)
		{
			path = value;
		}
	}

	public PathFileSpecification(string fileName, LanvoDex.Actions.PdfFilePathType fileType)
		: base(fileName)
	{
		path = string.Empty;
		pathType = fileType;
		FileName = fileName;
	}

	protected override void Save()
	{
		bool isRelative;
		if (pathType == LanvoDex.Actions.PdfFilePathType.Relative)
		{
			isRelative = true;
		}
		else
		{
			isRelative = false;
		}
		string fileName = FormatFileName(FileName, isRelative);
		int code = 1;
		Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", code), new FileNameValue(fileName));
	}
}
