/*
 * File specification holding a URI-style name that is validated on assignment, tagged in its
 * dictionary during initialisation and written verbatim on save.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class UriFileSpecification : PdfFileSpecificationBase
{
	public UriFileSpecification(string fileName) : base(fileName)
	{
		// The field starts empty; the name passed to the constructor goes only to the base class.
		this.fileName = string.Empty;
	}

	[SpecialName]
	public override string GetFileName()
	{
		return fileName;
	}

	[SpecialName]
	public override void SetFileName(string value)
	{
		// Null and empty names are rejected with different exception types.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
		}
		if (value.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 18));
		}
		// The field is written only when the new name differs.
		if (fileName != value)
		{
			fileName = value;
		}
	}

	protected override void Initialize()
	{
		// Base initialisation runs first, so its dictionary exists before this entry is added.
		base.Initialize();
		// The key and the name value come from the same decoded string.
		Dictionary.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfName(PdfNamedAction.DecryptString("", 11)));
	}

	protected override void Save()
	{
		// Unlike the local variant, the name is written without further formatting.
		Dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfStringValue(FileName));
	}
}
