using LanvoDex.Actions;
using LanvoDex.General;
using System;

internal partial class UrlFileSpecification : PdfFileSpecificationBase
{
	public override string FileName
	{
		get
		{
			return hdk;
		}
		// Null or empty values throw; an equal value leaves the stored name untouched.
		set
		{
			int num = 18;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
			if (hdk != value)
			{
				hdk = value;
			}
		}
	}

	protected override void Initialize()
	{
		int num = 16;
		// The base setup runs first, then one name entry is added to Dictionary.
		base.Initialize();
		Dictionary.jvm(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
	}

	protected override void Save()
	{
		int num = 3;
		// Only the current FileName is stored, as a PdfString under a single key.
		Dictionary.jvm(PdfNamedAction.b("", num), new PdfString(FileName));
	}

	public UrlFileSpecification(string url) : base(url)
	{
		// This runs after the base constructor, so hdk is empty until FileName is assigned.
		hdk = string.Empty;
	}
}
