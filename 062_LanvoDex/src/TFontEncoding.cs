/// <summary>
/// Collects text from the encoded content: each code passed to SetFirst appends the ASCII character
/// of the content byte at that index to a buffer, and NotifyOwner copies the buffer into Name
/// before the base call. TryMatchToken accepts every code, giving no Unicode bytes and a length
/// equal to the code. GetSecond clears Name and the buffer before delegating, so each pass starts
/// empty.
/// </summary>
internal class TFontEncoding : TBaseEncoding
{
	#region Fields

	private string m_name;

	private System.Text.StringBuilder m_sb;

	#endregion

	#region Constructor

	public TFontEncoding(BinaryPayload font, TBaseEncoding builtin) : base(font, builtin)
	{
		int langId = 11;
		SetSurrogates(true);
		endTokens = new byte[0][];
		startTokens = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", langId)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", langId)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", langId))};
		m_sb = new System.Text.StringBuilder();
	}

	#endregion

	public string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}

	#region Methods

	public override void GetSecond()
	{
		m_name = null;
		m_sb = new System.Text.StringBuilder();
		base.GetSecond();
	}

	protected override bool TryMatchToken(int code, out byte[] unicode, out int length)
	{
		length = code;
		unicode = new byte[0];
		return true;
	}

	protected override void SetFirst(int code)
	{
		m_sb.Append(System.Text.Encoding.ASCII.GetString(new byte[]{content[code]}));
		base.SetFirst(code);
	}

	protected override void NotifyOwner()
	{
		m_name = m_sb.ToString();
		base.NotifyOwner();
	}

	#endregion
}
