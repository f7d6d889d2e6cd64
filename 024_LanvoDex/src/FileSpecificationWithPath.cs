/*
 * Holds a PDF file specification's file name, either resolved to a full path or kept relative
 * depending on the path type, and writes it into the specification dictionary on save.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System;
using System.IO;

internal partial class FileSpecificationWithPath : PdfFileSpecificationBase
{
	public FileSpecificationWithPath(string fileName, PdfFilePathType filePathType) : base(fileName)
	{
		this.resolvedPath = string.Empty;
		// Set before FileName so the setter knows whether to resolve the name.
		this.pathType = filePathType;
		this.FileName = fileName;
	}

	public override string FileName
	{
		get
		{
			return this.resolvedPath;
		}

		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (value.Length == 0)
			{
				throw new ArgumentException("value");
			}
			if (this.pathType == PdfFilePathType.Absolute)
			{
				this.resolvedPath = Path.GetFullPath(value);
				return;
			}
			// Any other path type leaves the stored name unchanged.
			if (this.pathType == PdfFilePathType.Relative)
			{
				this.resolvedPath = value;
			}
		}
	}

	protected override void Save()
	{
		int num2 = 13;
		bool flag = this.pathType == PdfFilePathType.Relative;
		string value = FormatFileName(this.FileName, flag);
		this.Dictionary.SetProperty(PdfNamedAction.sc(2143, num2), new PdfString(value));
	}
}
