/// <summary>
/// Collects the bytes this token parser is handed into a string. SetFirst appends each byte at the
/// given content index as one ASCII character, and NotifyOwner copies the accumulated builder into
/// Text. GetSecond nulls Text and replaces the builder before running the base reset.
/// </summary>
internal class AsciiTextWriter:TokenParser
{
	private string text;

	private System.Text.StringBuilder builder;

	public AsciiTextWriter(TokenParser owner, byte[] data):base(owner, data)
	{
		int num = 11;
		// Start and end tokens come from identical DecryptString calls, so the same byte sequence
		// both opens and closes the text.
		endTokens = new byte[1][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("\uA1E8\uCBEB\uF0A9\uB08A\uACC7\uC1E3\uA1B5\uE6BC\uCD27\uF3DB\uB192\uC391\uBAFD\uD438\uF49C\uB56C\uE208\uA388\uC8C4\uCBC9", num))
		};
		startTokens = new byte[1][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("\uA1E8\uCBEB\uF0A9\uB08A\uACC7\uC1E3\uA1B5\uE6BC\uCD27\uF3DB\uB192\uC391\uBAFD\uD438\uF49C\uB56C\uE208\uA388\uC8C4\uCBC9", num))
		};
		builder = new System.Text.StringBuilder();
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public override void GetSecond()
	{
		text = null;
		builder = new System.Text.StringBuilder();
		base.GetSecond();
	}

	protected override void SetFirst(int index)
	{
		builder.Append(System.Text.Encoding.ASCII.GetString(new byte[1]
		{
			content[index]
		}));
		base.SetFirst(index);
	}

	protected override void NotifyOwner()
	{
		text = builder.ToString();
		base.NotifyOwner();
	}
}
