/*
 * Reads data in chunks from a ReaderHost: each TryReadNext asks the host for the next chunk,
 * reports an error through the host's codec helper if none arrives, then installs the returned
 * buffer. Skip and Resync only report errors, and Resync returns false. FlagBuffer holds a
 * 64-entry code array and a Sent flag.
 */
using LanvoDex.Actions;

internal class NamedActionHandler : ActionHandlerBase
{
	protected ReaderHost host;

	public NamedActionHandler(ReaderHost A_0)
	{
		// Starts with no buffer until the first TryReadNext.
		SetBuffer((byte[]) null, 0);
		this.host = A_0;
	}

	public override void Initialize()
	{
	}

	public override bool TryReadNext()
	{
		CodecHelper helper = this.host.GetCodecHelper();
		byte[] buffer = null;
		uint length = 0u;
		if (!this.host.TryReadChunk(out buffer, out length))
		{
			CodecHelper.ReportError(helper, helper.ErrorManager, PdfNamedAction.Decode("", 19), PdfNamedAction.Decode("", 19), new object[0]);
		}
		// Runs even after a failed read, so the buffer may be null with length 0, and the method
		// still returns true.
		this.SetBuffer(buffer, (int) length);
		return true;
	}

	public override void Skip(int A_0)
	{
		CodecHelper helper = this.host.GetCodecHelper();
		CodecHelper.ReportError(helper, helper.ErrorManager, PdfNamedAction.Decode("", 5), PdfNamedAction.Decode("", 5), new object[0]);
	}

	public override bool Resync(ActionContext A_0, int A_1)
	{
		CodecHelper helper = this.host.GetCodecHelper();
		CodecHelper.ReportError(helper, helper.ErrorManager, PdfNamedAction.Decode("", 5), PdfNamedAction.Decode("", 5), new object[0]);
		return false;
	}

	public override void Finish()
	{
	}
}

internal class FlagBuffer
{
	/// <summary>
	/// Readonly fixes the array reference only, so its entries can still change.
	/// </summary>
	internal readonly short[] codes = new short[64];

	private bool sent;

	internal FlagBuffer()
	{
	}

	public bool Sent
	{
		get
		{
			return this.sent;
		}
		set
		{
			this.sent = value;
		}
	}
}
