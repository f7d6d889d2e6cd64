// StreamCopyDecoder's fields (the quoted-printable encoder on EncoderBase): the constructor fills the
// fixed escape sequences, the encode loop keeps the output column, the pending tail of a sequence
// that did not fit (and the index into it), the final-block flag and the deferred line-break state.
// Types as in the twin QuotedPrintableEncoder2 (column int, pending byte[] and index, SevenStateKind state).
internal partial class StreamCopyDecoder
{
	private int wos;
	private byte[] wot;
	private byte[] wou;
	private byte[] wov;
	private byte[] wow;
	private byte[] wox;
	private byte[] woy;
	private byte[] woz;
	private byte[] wpa;
	private byte[] wpb;
	private int wpc;
	private bool wpd;
	private SevenStateKind wpe;
}
