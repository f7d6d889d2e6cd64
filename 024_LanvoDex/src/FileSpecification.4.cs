/// <summary>
/// Holds a PDF file specification's file name, which the FileName setter accepts only when non-null
/// and non-empty, throwing ArgumentNullException or ArgumentException otherwise. Until the setter
/// runs, FileName returns an empty string. Initialize runs the base setup and then adds one
/// name-valued entry to Dictionary. Save writes the current FileName into Dictionary as a
/// PdfString.
/// </summary>
internal class FileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	private string fileName;

	public FileSpecification(string fileName)
		: base(fileName)
	{
		this.fileName = string.Empty;
	}

	public override string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("脊舡၆萊ﾌ䓘ி푚臜拞毠䷢婤綦╨跪㱬೮콰铲곴", 8));
			}
			if (value.Length == 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("脊舡၆萊ﾌ䓘ி푚臜拞毠䷢婤綦╨跪㱬೮콰铲곴", 8));
			}
			if (fileName != value)
			{
				fileName = value;
			}
		}
	}

	protected override void Initialize()
	{
		base.Initialize();
		Dictionary.SetProperty(LanvoDex.Actions.PdfResetAction.b("", 0), new PdfName(LanvoDex.Actions.PdfResetAction.b("", 0)));
	}

	protected override void Save()
	{
		Dictionary.SetProperty(LanvoDex.Actions.PdfResetAction.b("猰桲᯴⑶㕸⹺㵼㹾ᑀᕂᝄ", 2), new PdfString(FileName));
	}
}
