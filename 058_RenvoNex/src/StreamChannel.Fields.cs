// StreamChannel's reader field: cko is the reader over the leading/trailing text. (host, userName, options, isOpen and
// isDisposing are ResourceBase's protected fields, which the base's HasHost()/HasUserName() read.)
internal partial class StreamChannel
{
	private BufferedReader cko;
}
