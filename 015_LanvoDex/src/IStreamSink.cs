/// <summary>
/// Receives image info, raw data bytes, and a reset request.
/// </summary>
internal interface IStreamSink
{
	void WriteImageInfo(ImageInfo info);

	void WriteData(byte[] data);

	void Reset();
}
