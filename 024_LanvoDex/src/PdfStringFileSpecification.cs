/// <summary>
/// Keeps a file name in the inherited gwv field and writes it into the inherited Dictionary.
/// Initialize adds a name token under a fixed key after the base setup. Save stores the current
/// FileName as a byte-array item. The FileName setter rejects null with ArgumentNullException and
/// an empty string with ArgumentException.
/// </summary>
internal class PdfStringFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	public PdfStringFileSpecification(string fileName)
		: base(fileName)
	{
		gwv = string.Empty;
	}

	public override string FileName
	{
		get
		{
			return gwv;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			if (value.Length == 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			if (gwv != value)
			{
				gwv = value;
			}
		}
	}

	protected override void Initialize()
	{
		base.Initialize();
		Dictionary.jmu(LanvoDex.Actions.PdfNamedAction.b("", 1), (ContentOperator)new NameToken(LanvoDex.Actions.PdfNamedAction.b("", 1)));
	}

	protected override void Save()
	{
		Dictionary.jmu(LanvoDex.Actions.PdfNamedAction.b("", 1), (ContentOperator)new ByteArrayItem(FileName));
	}
}
