/*
 * Collects a name from raw bytes one ASCII character at a time. SetFirst appends each character to
 * a builder, and TryMatchToken ends the name at any byte whose one-character string matches a
 * compiled regex shared by all instances. NotifyOwner then publishes the built text as Name, and
 * GetSecond clears both the name and the builder before the base class restarts.
 */
using System.Text;
using System.Text.RegularExpressions;



internal class RegexTokenReader : TokenReader {
	private string name;

	private StringBuilder builder;

	private static Regex delimiterPattern;

	public RegexTokenReader(TokenReader parent, byte[] data)
		: base(parent, data)
	{
		int b = 17;
		// With no end tokens, a name ends only through the delimiter pattern or the base class's
		// own matching.
		endTokens = new byte[0][];
		startTokens = new byte[1][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", b)) };
		builder = new StringBuilder();
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public override void GetSecond()
	{
		name = null;
		builder = new StringBuilder();
		base.GetSecond();
	}

	protected override bool TryMatchToken(int index, out byte[] token, out int position)
	{
		if (delimiterPattern.IsMatch(Encoding.ASCII.GetString(new byte[1] { content[index] })))
		{
			position = index;
			// Returns an empty token, so the match has zero length at the delimiter's position.
			token = new byte[0];
			return true;
		}
		return base.TryMatchToken(index, out token, out position);
	}

	protected override void SetFirst(int index)
	{
		// Each byte is decoded as ASCII on its own, so multi-byte characters are not joined.
		builder.Append(Encoding.ASCII.GetString(new byte[1] { content[index] }));
		base.SetFirst(index);
	}

	protected override void NotifyOwner()
	{
		name = builder.ToString();
		base.NotifyOwner();
	}

	/// <summary>
	/// Compiles the pattern once, before any instance can call TryMatchToken.
	/// </summary>
	static RegexTokenReader()
	{
		int a = 3;
		delimiterPattern = new Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("", a), RegexOptions.Compiled);
	}
}
