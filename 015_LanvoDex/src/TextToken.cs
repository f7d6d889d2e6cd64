/*
 * Collects text one ASCII character at a time as the base class calls AppendByte, and stores the
 * gathered string in Text when Complete runs. Reset clears the text and starts a new builder for
 * reuse.
 */
using System.Text;
using LanvoDex.Actions;

internal class TextToken : FontWriterBase
{
	private string text;

	private StringBuilder builder;

	public TextToken(DocumentContext2 context, FontWriterBase parent)
		: base(context, parent)
	{
		int key = 8;
		ghh = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
		ghg = new byte[][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
		};
		ᜀ(new ActionItem[0]);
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

	public override void Reset()
	{
		text = null;
		builder = new StringBuilder();
		base.Reset();
	}

	protected override void AppendByte(int index)
	{
		// The byte at the given index of ghj becomes one character; bytes above 127 decode to '?'
		// under ASCII.
		builder.Append(Encoding.ASCII.GetString(new byte[] { ghj[index] }));
		base.AppendByte(index);
	}

	public override void Visit(object value)
	{
		base.Visit(value);
	}

	protected override void Complete()
	{
		// Text is set from the builder before base.Complete runs.
		text = builder.ToString();
		base.Complete();
	}
}
