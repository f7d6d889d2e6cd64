/*
 * Holds a label, read from a token reader when constructed, together with an initially empty entry
 * list, and exposes both through IEntryHolder. ToString formats the label and then each entry with
 * the same format string.
 */
using System.Text;

internal class TextReport : IEntryHolder
{
	private string label;

    private EntryList entries;

	public TextReport(TokenReader A_0)
	{
		// Construction consumes one identifier from the reader, which moves the reader's position.
		this.label = A_0.ReadIdentifier();
		this.entries = new EntryList();
	}

	public string Label()
	{
		return this.label;
	}

	string IEntryHolder.Label()
	{
		return this.Label();
	}

	public EntryList Entries()
	{
		return this.entries;
	}

	EntryList IEntryHolder.Entries()
	{
		return this.Entries();
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("㈈㏇㒌㤏ᨐᔒ㘔㜖㰘㤚匜㨞Ⰰ㴢㬤䈦㄀㈈⨊㜌㠎䨐㨒㄄㔖㨘㬚㤜㰞Ⰰ㔢㨤㬦㬨㜪", 3), this.Label());
		
		// The foreach casts each entry to IFontFace.
		foreach (IFontFace entry in this.Entries())
		{
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("㈈㏇㒌㤏ᨐᔒ㘔㜖㰘㤚匜㨞Ⰰ㴢㬤䈦㄀㈈⨊㜌㠎䨐㨒㄄㔖㨘㬚㤜㰞Ⰰ㔢㨤㬦㬨㜪", 3), entry);
		}

		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
		return stringBuilder.ToString();
	}
}
