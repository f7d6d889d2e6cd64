/*
 * Keeps a file name for a PDF file specification, made absolute with Path.GetFullPath when the
 * path type is Absolute. On Save it formats the name as relative or not, by path type, and stores
 * it in the dictionary as a PDF string.
 */
using System;
using System.IO;
using LanvoDex.General;
using LanvoDex.Actions;

internal class PathFileSpecification : PdfFileSpecificationBase
{
	private string fileName;

	private PdfFilePathType pathType;

	public PathFileSpecification(string fileName, PdfFilePathType pathType) : base(fileName)
	{
		this.fileName = string.Empty;
		this.pathType = pathType;
		this.FileName = fileName;
	}

	public override string GetFileName()
	{
		return this.fileName;
	}

	public override void SetFileName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (value.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
		if (this.pathType == PdfFilePathType.Absolute)
		{
			// Path.GetFullPath resolves a relative value against the current working directory, so
			// the stored name depends on that directory when it is set.
			this.fileName = Path.GetFullPath(value);
			return;
		}
		this.fileName = value;
	}

	protected override void Save()
	{
		bool relative;
		if (this.pathType == PdfFilePathType.Absolute)
		{
			relative = false;
		}
		else
		{
			relative = true;
		}
		string name = this.FileName;
		string text = this.FormatFileName(name, relative);
		this.Dictionary.SetProperty(PdfNamedAction.b("", 15), new PdfString(text));
	}
}
