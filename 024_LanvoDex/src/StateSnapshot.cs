/*
 * Reads and writes a header, body and footer as one binary record, in that order. On reading, the
 * footer is set up from the header's marker before it reads itself, so the header must be read
 * first.
 */
using System.IO;

internal class StateSnapshot : sprḭ
{
	[System.Runtime.CompilerServices.SpecialName]
	internal FlaggedBlock Header()
	{
		return this.header;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeader(FlaggedBlock value)
	{
		this.header = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BodyData Body()
	{
		return this.body;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBody(BodyData value)
	{
		this.body = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PayloadRecord2 Footer()
	{
		return this.footer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFooter(PayloadRecord2 value)
	{
		this.footer = value;
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		this.header.ᜉ(reader);
		this.Body().ᜉ(reader);
		// The footer's kind and its payload value both come from the header marker that was just
		// read; the cast throws InvalidCastException if the payload is not a sprớ.
		this.Footer().Kind(this.header.GetMarker().ᜁ());
		((sprớ)this.Footer().Payload()).ᜀ((short)this.header.GetMarker().ᜃ());
		this.Footer().ᜉ(reader);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		this.header.ᜉ(writer);
		this.Body().ᜉ(writer);
		this.Footer().ᜉ(writer);
	}

	private FlaggedBlock header = new FlaggedBlock();

	private BodyData body = new BodyData();

	private PayloadRecord2 footer = new PayloadRecord2();
}
