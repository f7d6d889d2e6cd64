/*
 * Parses a numeric token without start or end tokens. TryMatchToken opens a match wherever
 * NumberParser sees a number, and SetFirst appends each byte to text. FindToken ends the match at
 * the first non-numeric byte, and NotifyOwner then parses the text into Value.
 */
using System.Text;

internal class NumberTokenParser : UrlForm
{
	private double number;

	private StringBuilder text;

	public NumberTokenParser(UrlForm parent, byte[] data)
        : base(parent, data)
	{
		base.endTokens = new byte[0][];
		base.startTokens = new byte[0][];
		this.text = new StringBuilder();
	}

	public double Value
	{
		get
		{
			return this.number;
		}
		set
		{
			this.number = value;
		}
	}

	public override void GetSecond()
	{
		// Value stays at double.MinValue until NotifyOwner parses the collected text.
		this.number = double.MinValue;
		this.text = new StringBuilder();
		base.GetSecond();
	}

	protected override bool TryMatchToken(int position, out byte[] token, out int matchIndex)
	{
		matchIndex = -1;
		token = null;

		if (NumberParser.IsNumericAt(base.content, position))
		{
			matchIndex = position;
			token = new byte[0];
			return true;
		}

		return false;
	}

	protected override byte[] FindToken(int position, out int matchIndex)
	{
		matchIndex = -1;

		if (!NumberParser.IsNumericAt(base.content, position))
		{
			// The end is placed one byte back, on the last numeric byte, so the byte that stopped
			// the number is not part of it.
			matchIndex = position - 1;
			return new byte[0];
		}

		return null;
	}

	protected override void SetFirst(int position)
	{
		this.text.Append(Encoding.ASCII.GetString(new byte[]
		{
			base.content[position]
		}));
		base.SetFirst(position);
	}

	protected override void NotifyOwner()
	{
		this.number = NumberParser.ParseDouble(this.text.ToString());
		base.NotifyOwner();
	}
}
