/*
 * Stores a file name for a file specification. SetFileName rejects null or empty names and keeps
 * the value. Initialize adds a name-valued entry to the dictionary after the base setup, and Save
 * writes the current name into the dictionary as a file-spec value. The name starts empty, so
 * saving before SetFileName writes an empty name.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System;

internal partial class FileSpecificationEntry : PdfFileSpecificationBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override string FileName()
	{
		return this.fileName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetFileName(string A_0)
	{
		bool flag = A_0 == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("๏๏๏", 5));
		}
		bool flag2 = A_0.Length == 0;
		if (flag2)
		{
			throw new ArgumentException(PdfNamedAction.b("๏๏๏", 5));
		}
		bool flag3 = this.fileName != A_0;
		if (flag3)
		{
			this.fileName = A_0;
		}
	}

	public FileSpecificationEntry(string A_0) : base(A_0)
	{
		this.fileName = string.Empty;
	}

	protected override void Initialize()
	{
		base.Initialize();
		this.Dictionary.jox(PdfNamedAction.b("๏๏๏", 16), new ActionName(PdfNamedAction.b("๏๏๏", 16)));
	}

	protected override void Save()
	{
		this.Dictionary.jox(PdfNamedAction.b("๏๏๏", 6), new FileSpecValue(this.FileName()));
	}
}
