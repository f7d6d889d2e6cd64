/*
 * Reads and writes a header block followed by a footer block, always in that order.
 */
using System.IO;

internal class RecordFrame : RecordBase
{
	private HeaderBlock header;
	private FooterBlock footer;

	internal HeaderBlock Header
	{
		get
		{
			return this.header;
		}
		set
		{
			this.header = value;
		}
	}

	internal FooterBlock Footer
	{
		get
		{
			return this.footer;
		}
		set
		{
			this.footer = value;
		}
	}

	protected override void ReadFrame(BinaryReader A_0)
	{
		this.Header.Deserialize(A_0);

		// Reading requires the reader to be a FlagSource, because its flag is handed to the footer
		// before the footer is deserialized.
		FlagSource flagSource = A_0 as FlagSource;

		this.Footer.SetFlag(flagSource.GetFlag());

		this.Footer.Deserialize(A_0);
	}

	protected override void WriteFrame(BinaryWriter A_0)
	{
		this.Header.Serialize(A_0);
		this.Footer.Serialize(A_0);
	}

	public RecordFrame()
	{
		this.header = new HeaderBlock();
		this.footer = new FooterBlock();
	}
}
