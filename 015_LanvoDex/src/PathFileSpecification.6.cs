using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;

internal class PathFileSpecification : PdfFileSpecificationBase
{
	private string filePath;

	private PdfFilePathType pathType;

	/// <summary>
	/// Represents file path in external system.
	/// </summary>
	public override string FileName
	{
		get
		{
			return filePath;
		}
		set
		{
			int P_0 = 8;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("澃滁漪滂滾漾澗濿湅濃潹潢澒潫澃", P_0));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("澃滁澄滂漪澵漠湅滰涒潘潮羰潵潌濜潬濌潽濚", P_0));
			}
			if (pathType == PdfFilePathType.Absolute)
			{
				filePath = Path.GetFullPath(value);
			}
			else if (pathType == PdfFilePathType.Relative)
			{
				filePath = value;
			}
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PathFileSpecification" /> class.
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="filePathType">File path type.</param>
	public PathFileSpecification(string fileName, PdfFilePathType filePathType)
		: base(fileName)
	{
		filePath = string.Empty;
		pathType = filePathType;
		FileName = fileName;
	}

	/// <summary>
	/// Save object as PDF data.
	/// </summary>
	protected override void Save()
	{
		int num3 = 12;
		bool flag = pathType == PdfFilePathType.Relative;
		string aV_ = FormatFileName(FileName, flag);
		Dictionary.SetProperty(PdfNamedAction.b("澃滁漪滂滾漠濿濌滰潩濚潻漪濟濿濌滰潡潯潯潗羊", num3), new FileNameEntry(aV_));
	}
}
