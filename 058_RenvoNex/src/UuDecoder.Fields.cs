// Fields of UuDecoder (UuDecoder.cs) that its methods use and no chosen copy declares; they are the state of the other
// copy (UuDecoder.2.cs) under this copy's names: the line being collected, the decoded bytes waiting for output room,
// the file name after "begin ", and where the decoder is in the uuencoded block.
using System.Text;

internal partial class UuDecoder
{
	private enum ms
	{
		Initial = 1,
		AwaitingBegin,
		Finished,
		Body
	}

	private static readonly byte[] beginMarker;
	private static readonly byte[] endMarker;

	// The current input line, its length and the read position in it.
	private byte[] lineBuffer;
	private int lineLength;
	private int linePosition;

	private ms parseState;

	// Decoded bytes of a group that did not fit the output yet.
	private byte[] outputBuffer;
	private int outputIndex;
	private int pendingCount;

	// The file name given after "begin ".
	private byte[] decodedData;

	private bool endFound;
	private int remainingLength;
}
