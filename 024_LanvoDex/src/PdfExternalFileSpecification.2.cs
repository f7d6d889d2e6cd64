/*
 * Keeps a file path in a field that starts empty and is set only after a check. Initialize and
 * Save hand keyed values to the base Dictionary through b, and Save passes the base FileName
 * wrapped in a PdfString.
 */
using System;
using LanvoDex.General;
internal partial class PdfExternalFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	public PdfExternalFileSpecification(string A_0)
		: base(A_0)
	{
		filePath = string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFilePath()
	{
		return filePath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetFilePath(string A_0)
	{
		// A null path throws ArgumentNullException and an empty one throws ArgumentException, so
		// the stored path stays as it was.
		if (A_0 == null)
		{
			throw new ArgumentNullException(Module.a("", 5));
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException(Module.a("", 5));
		}
		if (filePath != A_0)
		{
			filePath = A_0;
		}
	}

	protected override void Initialize()
	{
		base.Initialize();
		base.Dictionary.b(Module.a("", 4), new cx(Module.a("", 4)));
	}

	protected override void Save()
	{
		// This uses base.FileName, not filePath, so SetFilePath has no effect on the saved value.
		base.Dictionary.b(Module.a("", 15), new PdfString(base.FileName));
	}
}
