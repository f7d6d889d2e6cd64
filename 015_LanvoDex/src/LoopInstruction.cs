/// <summary>
/// Reads and discards one short from Source per count Primary reports, re-queried each pass.
/// </summary>
internal class LoopInstruction : ReaderBase
{
	public LoopInstruction(Jbig2Decoder decoder)
		: base(decoder)
	{
	}

	public override void Render()
	{
		for (int i = 0; i < Primary.GetCount(); i++)
		{
			Source.ReadShort();
		}
	}
}
