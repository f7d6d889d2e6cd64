/// <summary>
/// Plain holder pairing a 16-bit id with a payload and ready and compressed flags, all set at
/// construction.
/// </summary>
internal class FrameInfo
{
	internal ushort Id;
	internal object Payload;
	internal bool IsReady;
	internal bool IsCompressed;

	internal FrameInfo(ushort id, bool isReady, bool isCompressed, object payload)
	{
		IsReady = isReady;
		Payload = payload;
		Id = id;
		IsCompressed = isCompressed;
	}
}
