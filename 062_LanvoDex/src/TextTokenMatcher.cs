/*
 * Collects text while a TokenMatcher scans a byte array. SetFirst appends each byte it receives,
 * NotifyOwner copies the accumulated characters into text before the base class runs, and
 * GetSecond clears both text and the buffer before the next match.
 */
using System.Text;

internal class TextTokenMatcher : TokenMatcher	{

	private string text;
	private StringBuilder buffer;

	public	TextTokenMatcher(TokenMatcher owner, byte[] source): base(owner, source)	{
		int key = 6;
		SetActive(true);
		endTokens = new byte[][]{ Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("",key)) };
		startTokens = new byte[][]{ Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("",key)) };
		buffer = new StringBuilder();
	}

	public string Text()
	{
		return text;
	}

	public void Text(string value)
	{
		text = value;
	}

	public override void GetSecond()
	{
		text = null;
		// A fresh builder keeps characters from the previous match out of the next one.
		buffer = new StringBuilder();
		base.GetSecond();
	}

	protected override void SetFirst(int index)
	{
		buffer.Append(Encoding.ASCII.GetString(new byte[]{ content[index] }));
		base.SetFirst(index);
	}

	protected override void NotifyOwner()
	{
		text = buffer.ToString();
		base.NotifyOwner();
	}
}
