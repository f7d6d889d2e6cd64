/// <summary>
/// Supplies message id 2 and a new MessageBody as the record body.
/// </summary>
internal class MessageDescriptor : MessageDescriptorBase
{
	protected override RecordBase CreateBody()
	{
		return new MessageBody();
	}

	protected override ushort GetMessageId()
	{
		return 2;
	}
}
