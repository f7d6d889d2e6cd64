/// <summary>
/// Record type 26 whose payload is left unset here; it only keeps the given context.
/// </summary>
internal class ProfileRequestPacket : RecordBase
{
	internal ProfileRequestPacket(RecordContext context)
	{
		eml(26);
		emc = context;
	}
}
