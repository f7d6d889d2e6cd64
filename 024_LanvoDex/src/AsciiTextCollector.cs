/*
 * Turns each byte that the base pattern matcher emits into one ASCII character and appends it to a
 * StringBuilder. When matching finishes, the collected string becomes Text and the owner is
 * notified. The reset method clears both the text and the builder.
 */
using System.Text;

/// <summary>
/// Collects matched bytes as ASCII text.
/// </summary>
internal class AsciiTextCollector : PatternNode
{
	private string text;
	private StringBuilder builder;

	public AsciiTextCollector(PatternNode parent, byte[] pattern)
		: base(parent, pattern)
	{
		// The prefix and the suffix are set from the same value returned by PdfNamedAction.b.
		suffixes = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9)) };
		prefixes = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9)) };
		builder = new StringBuilder();
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		text = null;
		builder = new StringBuilder();
		base.ResetState();
	}

	protected override void EmitByte(int index)
	{
		// Encoding.ASCII decodes bytes above 0x7F as '?', so only 7-bit input survives unchanged.
		builder.Append(Encoding.ASCII.GetString(new byte[] { data[index] }));
		base.AdvanceCursor(index);
	}

	protected override void Finish()
	{
		text = builder.ToString();
		base.NotifyOwnerChanged();
	}
}
