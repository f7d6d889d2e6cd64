/*
 * Collects a token's bytes as ASCII text on top of PatternNode's marker matching. AppendChar adds
 * each consumed byte to builder, Finish publishes the result as Text and notifies the owner, and
 * Restart clears both for reuse.
 */
using System.Text;
using System.Text.RegularExpressions;

internal class PdfNameTokenizer : PatternNode
{
	private string text;
	private StringBuilder builder;
	private static Regex delimiterPattern;

	static PdfNameTokenizer()
	{
		delimiterPattern = new Regex("", RegexOptions.Compiled);
	}

	public PdfNameTokenizer(PatternNode parent, byte[] data) : base(parent, data)
	{
		// The sole end marker is the ASCII bytes of the literal after its first three characters;
		// there are no start markers.
		int offset = 3;
		this.StartMarkers = new byte[0][];
		this.EndMarkers = new byte[][]
		{
			Encoding.ASCII.GetBytes("\\bNUREUr\\u0095\b\u001d,˅)4".Substring(offset))
		};
		this.builder = new StringBuilder();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return this.text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Text(string value)
	{
		this.text = value;
	}

	public override void Restart()
	{
		// Both the finished text and the partial builder are dropped, so a reused tokenizer
		// carries no characters from the previous token.
		this.text = null;
		this.builder = new StringBuilder();
		base.Reset();
	}

	protected override bool TryMatchChar(int position, out byte[] match, out int end)
	{
		// A byte accepted by delimiterPattern ends the token with an empty match at that same
		// position, so the byte itself is not consumed; other bytes go to the base marker search.
		if (PdfNameTokenizer.delimiterPattern.IsMatch(Encoding.ASCII.GetString(new byte[]
		{
			this.Data[position]
		})))
		{
			end = position;
			match = new byte[0];
			return true;
		}
		return base.FindMatch(position, out match, out end);
	}

	protected override void AppendChar(int position)
	{
		this.builder.Append(Encoding.ASCII.GetString(new byte[]
		{
			this.Data[position]
		}));
		base.AdvancePosition(position);
	}

	protected override void Finish()
	{
		// Text is set only here, so it stays null until a token finishes.
		this.text = this.builder.ToString();
		base.NotifyOwner();
	}
}
