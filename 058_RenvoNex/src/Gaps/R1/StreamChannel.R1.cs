// StreamChannel's fields: the constructor sets host (the leading text), userName (the trailing text)
// and options (the text mode); isOpen/isDisposing mark that the leading/trailing text was handled;
// cko is the reader over that text. No part declares them.
internal partial class StreamChannel
{
	private string host;
	private string userName;
	private ToggleMode options;
	private bool isOpen;
	private bool isDisposing;
	private BufferedReader cko;
}
