/*
 * Reads and writes a flag word, a RecordHeader5 and, only when the flag's low bit is clear, a
 * payload. The payload starts as a ReadablePayload; if its abub call on the reader returns false,
 * a FixedPayload takes its place before the content is read.
 */
using System.IO;

internal class ConditionalRecord : RecordBase
{
	private bool enabled;

	private RecordHeader5 header;

	private Payload content;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Enabled()
	{
		return enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool A_0)
	{
		enabled = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RecordHeader5 Header()
	{
		return header;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeader(RecordHeader5 A_0)
	{
		header = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Payload Content()
	{
		return content;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetContent(Payload A_0)
	{
		content = A_0;
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = BinaryHelper.hyo(A_0);
		SetHeader(new RecordHeader5());
		Header().__n5feceb66ffc86f38d952786c(A_0);
		// Only bit 0 of the flag word is kept, so a later Write emits just 0 or 1. With bit 0 set,
		// Enabled stays false and Content stays null.
		if ((num & 1) == 1)
		{
			return;
		}
		SetEnabled(true);
		SetContent((Payload)new ReadablePayload());
		if (!((ReadablePayload)(object)Content()).abub(A_0))
		{
			SetContent((Payload)new FixedPayload());
		}
		Content().__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void Write(BinaryWriter A_0)
	{
		int flag = Enabled() ? 0 : 1;
		BinaryHelper.hym(A_0, flag);
		Header().__n06de973bb45531d52cdbd483(A_0);
		if (Enabled())
		{
			Content().__n06de973bb45531d52cdbd483(A_0);
		}
	}

	public bool SameHeaderAs(ConditionalRecord A_0)
	{
		return Header().qhi() == A_0.Header().qhi();
	}

	public ConditionalRecord()
	{
	}
}
