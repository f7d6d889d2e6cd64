/// <summary>
/// Parse reads one short per Table.GetCount() entry and discards each.
/// </summary>
internal class LoopOperation : Element2
{
	public LoopOperation(DocumentReader reader)
		: base(reader)
	{
	}

	public override void Parse()
	{
		for (int i = 0; i < Table.GetCount(); i++)
		{
			Reader.ReadShort();
		}
	}
}
