/*
 * Collects a name one ASCII character at a time as the base class calls AppendByte, and stores the
 * gathered string in Name when Complete runs. Reset clears the name and starts a new builder for
 * reuse.
 */
using System.Text;
using LanvoDex.Actions;

internal class NameToken : FontWriterBase
{
	private string name;

	private StringBuilder builder;

	public NameToken(DocumentContext2 context, FontWriterBase parent)
		: base(context, parent)
	{
		int key = 5;
		ghh = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
		ghg = new byte[][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
		};
		ᜀ(new ActionItem[0]);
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

	public override void Reset()
	{
		name = null;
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
		// Name is set from the builder before base.Complete runs.
		name = builder.ToString();
		base.Complete();
	}
}
