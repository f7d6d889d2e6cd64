/// <summary>
/// Sends everything to RecordSerializer2.EncodeBlock when useBlockEncoding is set, otherwise only
/// data and offset to StreamEncoder.EncodeRecords.
/// </summary>
internal class ByteProcessor
{
	internal static byte[] ProcessBytes(bool useBlockEncoding, byte[] data, int offset, int length, int blockSize, bool padding)
	{
		if (useBlockEncoding)
		{
			return RecordSerializer2.EncodeBlock(data, offset, length, blockSize, padding);
		}
		return StreamEncoder.EncodeRecords(data, offset);
	}
}
