/// <summary>
/// Passes written bytes through State's Deflate step, at the level given to the two-argument
/// constructor, or through its Inflate step otherwise, and writes what each step yields to the
/// wrapped stream in chunks of up to BufferSize bytes. Write and FlushBuffer point State at the
/// input and at ByteBuffer and loop until the step is done. Close flushes, then frees State and
/// closes the wrapped stream.
/// </summary>
internal class BufferedWriteStream : System.IO.Stream {
	protected internal int BufferPosition;
	protected internal byte[] ByteBuffer;
	protected internal bool HasExplicitBufferSize;
	private System.IO.Stream BaseStream;

	/// <summary>
	/// This runs after the field initializers, so ByteBuffer gets BufferSize's 4096 bytes.
	/// </summary>
	private void InitializeBuffer() {
		BufferPosition = 0;
		ByteBuffer = new byte[BufferSize];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int GetBufferPosition() {
		return BufferPosition;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetBufferPosition(int value) {
		BufferPosition = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual long GetTotalIn() {
		return State.TotalIn;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public virtual long GetTotalOut() {
		return State.TotalOut;
	}

	protected internal BufferState2 State = new BufferState2();
	protected internal int BufferSize = 4096;
	protected internal byte[] SingleByteBuffer = new byte[1];

	public BufferedWriteStream(System.IO.Stream stream) {
		InitializeBuffer();
		BaseStream = stream;
		State.InflateInit();
		HasExplicitBufferSize = false;
	}
	public BufferedWriteStream(System.IO.Stream stream, int level) {
		InitializeBuffer();
		BaseStream = stream;
		State.DeflateInit(level);
		HasExplicitBufferSize = true;
	}
	public void WriteSingleByte(int value) {
		SingleByteBuffer[0] = (byte)value;
		Write(SingleByteBuffer, 0, 1);
	}

	public override void WriteByte(byte value) {
		WriteSingleByte((int)value);
	}
	public override void Write(byte[] buffer, int offset, int count) {
		if (count == 0) {
			return;
		}
		// The whole array is copied so that offset still indexes the same bytes in the copy.
		byte[] input = new byte[buffer.Length];
		System.Buffer.BlockCopy(buffer, 0, input, 0, buffer.Length);
		State.Input = input;
		State.InputIndex = offset;
		State.AvailableIn = count;
		// BufferPosition, which is 0 unless set, is the step argument. The loop repeats while
		// input remains or the buffer came back full, so a step that fills all 4096 bytes forces
		// another pass.
		do {
			State.Output = ByteBuffer;
			State.OutputIndex = 0;
			State.AvailableOut = BufferSize;
			int result = HasExplicitBufferSize ? State.Deflate(BufferPosition) : State.Inflate(BufferPosition);
			// Only results 0 and 1 count as success.
			if (result != 0 && result != 1) {
				throw new WriteStateException(LanvoDex.Actions.PdfNamedAction.GetString("", 12) + LanvoDex.Actions.PdfNamedAction.GetString("", 12) + State.Message);
			}
			BaseStream.Write(ByteBuffer, 0, BufferSize - State.AvailableOut);
		} while (State.AvailableIn > 0 || State.AvailableOut == 0);
	}

	/// <summary>
	/// This runs the same loop as Write, with 4 as the argument and no new input. Afterwards the
	/// wrapped stream's flush runs with its errors ignored.
	/// </summary>
	public virtual void FlushBuffer() {
		do {
			State.Output = ByteBuffer;
			State.OutputIndex = 0;
			State.AvailableOut = BufferSize;
			int result = HasExplicitBufferSize ? State.Deflate(4) : State.Inflate(4);
			if (result != 0 && result != 1) {
				throw new WriteStateException(LanvoDex.Actions.PdfNamedAction.GetString("", 3) + LanvoDex.Actions.PdfNamedAction.GetString("", 3) + State.Message);
			}
			if (BufferSize - State.AvailableOut > 0) {
				BaseStream.Write(ByteBuffer, 0, BufferSize - State.AvailableOut);
			}
		} while (State.AvailableIn > 0 || State.AvailableOut == 0);
		try {
			Flush();
		} catch {
		}
	}

	public virtual void ReleaseState() {
		if (HasExplicitBufferSize) {
			State.DeflateEnd();
		} else {
			State.InflateEnd();
		}
		State.Free();
		State = null;
	}
	/// <summary>
	/// Flush errors are swallowed, and the finally block still frees State and closes the wrapped
	/// stream, nulling both, so nothing may follow Close.
	/// </summary>
	public override void Close() {
		try {
			try {
				FlushBuffer();
			} catch {
			}
		} finally {
			ReleaseState();
			BaseStream.Close();
			BaseStream = null;
		}
	}
	public override void Flush() {
		BaseStream.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count) {
		return 0;
	}
	public override void SetLength(long value) {
	}
	public override long Seek(long offset, System.IO.SeekOrigin origin) {
		return 0L;
	}
	public override bool CanRead {
		get {
			return false;
		}
	}
	public override bool CanSeek {
		get {
			return false;
		}
	}
	public override bool CanWrite {
		get {
			return false;
		}
	}
	public override long Length {
		get {
			return 0L;
		}
	}
	public override long Position {
		get {
			return 0L;
		}
		set {
		}
	}
}
