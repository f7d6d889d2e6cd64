using LanvoDex.Actions;
using LanvoDex.General;
using System;

internal class UrlFileSpecification : PdfFileSpecificationBase
{
	private string url;

	/// <summary>
	/// Represents file path in external system.
	/// </summary>
	public override string FileName
	{
		get
		{
			return url;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("澓滍澤澻潽潷潎潘潐潗潗潄潐潁潕潁潒潂潁潎潗潃潎澼潹澠潌潗潕潝濰潬潕潻沰泇", 12));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("澓滍澤澻潽潷潎潘潐潗潗潄潐潁潕潁潒潂潁潎潗潃潎澼潹澠潌潗潕潝濰潬潕潻沰泇", 12));
			}
			if (url != value)
			{
				url = value;
			}
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:UrlFileSpecification" /> class.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public UrlFileSpecification(string fileName)
		: base(fileName)
	{
		url = string.Empty;
	}

	/// <summary>
	/// Initialize object.
	/// </summary>
	protected override void Initialize()
	{
		int P_0 = 7;
		base.Initialize();
		Dictionary.SetProperty(PdfNamedAction.b("濃漍濄濿澵澷澎澘澐澗澗澄澐濁澕濁澒濂濁澎澗濃澎濄澻澤濌澗澕澝滰潬", P_0), new NameObject(PdfNamedAction.b("濃滍濤澻潽潷潎潘潐潗潗潄潐潁潕潁潒潂潁潎潗潃潎澼潹澠潌潗潕潝濰潬潕潻沰泇", P_0)));
	}

	/// <summary>
	/// Save object as PDF data.
	/// </summary>
	protected override void Save()
	{
		int P_0 = 1;
		Dictionary.SetProperty(PdfNamedAction.b("濃漍濄濿澵澷澎澘澐澗澗澄澐濁澕濁澒濂濁澎澗濃澎濄澻澤濌澗澕澝滰潬", P_0), new FileNameEntry(FileName));
	}
}
