/*
 * Collects a bracketed array token byte by byte into text, counting how deeply '[' and ']' nest so
 * that FindToken accepts its closing token only at depth zero. NotifyOwner publishes the collected
 * text through Text, and GetSecond clears the text, the result and the depth so the parser can be
 * reused.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Text;

internal class ArrayTokenParser : UrlForm
{
	private string str;

	private StringBuilder text;

	private int depth;

	public ArrayTokenParser(UrlForm parent, byte[] data)
        : base(parent, data)
	{
		int stringIndex = 1;
		SetFlag(true);
		base.endTokens = new byte[][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", stringIndex))
		};
		base.startTokens = new byte[][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", stringIndex))
		};
		this.text = new StringBuilder();
	}

	public string Text
	{
		get
		{
			return this.str;
		}
		set
		{
			this.str = value;
		}
	}

	public override void GetSecond()
	{
		this.str = null;
		this.text = new StringBuilder();
		this.depth = 0;
		base.GetSecond();
	}

	protected override byte[] FindToken(int position, out int matchIndex)
	{
		int stringIndex = 19;
		matchIndex = -1;
		byte[] result = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", stringIndex));

		if (!ByteTextHelpers.MatchesAt(base.content, position, result))
		{
			return null;
		}

		// A token match counts only while the brackets seen so far are balanced, so matches inside
		// nested brackets do not end the array.
		if (this.depth != 0)
		{
			return null;
		}

		matchIndex = position;
		return result;
	}

	protected override void SetFirst(int position)
	{
		// Bytes 91 and 93 are ASCII '[' and ']'. Every byte, bracket or not, is still appended to
		// text.
		if (base.content[position] == 91)
		{
			this.depth++;
		}
		else if (base.content[position] == 93)
		{
			this.depth--;
		}

		this.text.Append(Encoding.ASCII.GetString(new byte[]
		{
			base.content[position]
		}));
		base.SetFirst(position);
	}

	protected override void NotifyOwner()
	{
		this.str = this.text.ToString();
		base.NotifyOwner();
	}
}
