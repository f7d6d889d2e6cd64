/*
 * Collects every byte a scan steps over as ASCII text. Reset creates a fresh builder, Advance
 * appends the byte at each position, and OnFinished turns the result into Text just before the
 * owner is notified. Because SeekToken calls Reset again right after OnFinished, Text is cleared
 * once the owner's Accept returns.
 */
using System.Text;



internal class StringNode : DocumentNode, IOwner
{
	private string text;

	private StringBuilder builder;

	public StringNode(DataBuffer buffer, DocumentNode parent) : base(buffer, parent)
	{
		int key = 0;
		this.Terminators = new byte[][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("群覟貯豱讟跲㾣輬", key))
		};
		this.Delimiters = new byte[][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("貯覟", key)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("貯覟", key)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("貯覟", key))
		};
		// With no children, no step ever matches a child, so the scan moves byte by byte until a
		// delimiter or the end of the data.
		this.Children = new ContentNode[0];
	}

	public string Text
	{
		get { return this.text; }
		set { this.text = value; }
	}

	public override void Reset()
	{
		this.text = null;
		this.builder = new StringBuilder();
		base.Reset();
	}

	protected override void Advance(int offset)
	{
		// The builder only exists after Reset, which SeekToken always calls before the first
		// Advance.
		this.builder.Append(Encoding.ASCII.GetString(new byte[]
		{
			this.Data[offset]
		}));
		base.Advance(offset);
	}

	public override void Accept(object value)
	{
		base.Accept(value);
	}

	protected override void OnFinished()
	{
		this.text = this.builder.ToString();
		base.OnFinished();
	}
}
