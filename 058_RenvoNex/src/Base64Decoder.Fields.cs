// State fields of the base64 decoder (Base64Decoder.cs) that no chosen copy declares.
internal partial class Base64Decoder
{
	// Decoded bytes of the last quantum not yet written because the output was full.
	private int pendingBytes;
	// Index (0..2) of the next pending byte within the 24-bit buffer.
	private int byteIndex;
	// The 6-bit digits of the current quantum.
	private long bitBuffer;
	// Digits collected in the current quantum (0..4).
	private int quantumCount;
}
