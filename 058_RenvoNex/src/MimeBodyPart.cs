/*
 * Streams a MIME body part's content to an AsyncOperationBase, either in one blocking pass (Send)
 * or as an asynchronous read/write chain (BeginSend). Both paths rewind the content stream, write
 * the headers, and wrap the operation's output in a stream chosen by the Content-Transfer-Encoding
 * header. The asynchronous chain keeps its progress in an AsyncState2. It alternates BeginRead on
 * the content stream with BeginWrite on the wrapped output until a read returns zero bytes, then
 * closes the output and fires the SendAsyncResult callback. Steps that complete synchronously call
 * the next step directly, and the On*Completed callbacks only handle steps that finished
 * asynchronously.
 */
using System;
using System.IO;
using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Mime;
using RenvoNex.Outlook;

internal partial class MimeBodyPart: MailPart, IDisposable {
	/// <summary>
	/// Size of each send's chunk buffer (17 × 1024 bytes), so each read and the write that follows
	/// it moves at most this many bytes.
	/// </summary>
	private const int BufferSize = 17408;

	private AsyncCallback readCallback;
	private AsyncCallback writeCallback;
	protected Stream contentStream;

	internal MimeBodyPart() {
	}

	internal MimeBodyPart(OutlookHeaderCollection headers): base(headers) {
	}

	/// <summary>
	/// Creates an empty MemoryStream on first access, so callers get a readable stream even when no
	/// content was set.
	/// </summary>
	internal Stream GetContentStream() {
		if (contentStream == null) {
			contentStream = new MemoryStream(new byte[0]);
		}

		return contentStream;
	}

	internal CategoryItem GetContentDisposition() {
		// The `as` cast gives null when the stored header value is not a CategoryItem.
		return Headers.wxg(HeaderNames.gks(MailHeaderID.ContentDisposition)) as CategoryItem;
	}

	/// <summary>
	/// Passing null removes the Content-Disposition header instead of storing a null value.
	/// </summary>
	internal void SetContentDisposition(CategoryItem disposition) {
		if (disposition == null) {
			HeaderCollection.wxf(HeaderNames.gks(MailHeaderID.ContentDisposition));
		} else {
			Headers.wxd(HeaderNames.gks(MailHeaderID.ContentDisposition), disposition);
		}
	}

	/// <summary>
	/// Matching ignores case, so "BASE64" maps to Base64, and any unrecognised value maps to
	/// Unknown.
	/// </summary>
	internal TransferEncoding GetTransferEncoding() {
		if (HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)].Equals("base64", StringComparison.OrdinalIgnoreCase)) {
			return TransferEncoding.Base64;
		} else {
			if (HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)].Equals("quoted-printable", StringComparison.OrdinalIgnoreCase)) {
				return TransferEncoding.QuotedPrintable;
			} else {
				if (HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)].Equals("7bit", StringComparison.OrdinalIgnoreCase)) {
					return TransferEncoding.SevenBit;
				} else if (HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)].Equals("8bit", StringComparison.OrdinalIgnoreCase)) {
					return TransferEncoding.EightBit;
				} else if (HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)].Equals("binary", StringComparison.OrdinalIgnoreCase)) {
					return TransferEncoding.Binary;
				} else {
					return TransferEncoding.Unknown;
				}
			}
		}
	}

	/// <summary>
	/// Unknown, or any other unlisted value, throws NotSupportedException, so the header only ever
	/// receives one of the five known tokens.
	/// </summary>
	internal void SetTransferEncoding(TransferEncoding encoding) {
		switch (encoding) {
			case TransferEncoding.Base64:
				HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)] = "base64";
				break;
			case TransferEncoding.QuotedPrintable:
				HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)] = "quoted-printable";
				break;
			case TransferEncoding.SevenBit:
				HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)] = "7bit";
				break;
			case TransferEncoding.EightBit:
				HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)] = "8bit";
				break;
			case TransferEncoding.Binary:
				HeaderCollection[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)] = "binary";
				break;
			default:
				throw new NotSupportedException(string.Format("The transfer encoding '{0}' can not be supported.", encoding));
		}
	}

	public void Dispose() {
		if (contentStream != null) {
			contentStream.Close();
		}
	}

	/// <summary>
	/// Ends the asynchronous send once, for success (error null) or failure. It closes the output
	/// stream, which is the wrapper from CreateDecodingStream. If no error was passed, a close
	/// error becomes the reported error. The failed flag stops a second completion, and a later
	/// call rethrows the error instead.
	/// </summary>
	internal void CompleteWithError(IAsyncResult asyncResult, Exception error) {
		MimeBodyPart.AsyncState2 state = (MimeBodyPart.AsyncState2) asyncResult.AsyncState;
		if (!state.failed) {
			try {
				if (state.outputStream != null) {
					state.outputStream.Close();
				}
			} catch (Exception closeError) {
				if (error == null) {
					error = closeError;
				}
			}

			state.failed = true;
			state.completion.InvokeCallback(error);
		} else {
			throw error;
		}
	}

	/// <summary>
	/// Runs only when BeginGetContentStream finished asynchronously. When it finished
	/// synchronously, BeginSend has already called BeginRead2 itself.
	/// </summary>
	internal void OnBeginCompleted(IAsyncResult asyncResult) {
		if (asyncResult.CompletedSynchronously) {
			return;
		}

		((MimeBodyPart.AsyncState2) asyncResult.AsyncState).synchronous = false;

		try {
			BeginRead2(asyncResult);
		} catch (Exception e) {
			CompleteWithError(asyncResult, e);
		}
	}

	/// <summary>
	/// Obtains the operation's output stream, wraps it, and starts the first read into the state's
	/// buffer. The callbacks are stored in fields so that FinishWrite can reuse them on every later
	/// read.
	/// </summary>
	internal void BeginRead2(IAsyncResult asyncResult) {
		MimeBodyPart.AsyncState2 state = (MimeBodyPart.AsyncState2) asyncResult.AsyncState;
		Stream output = state.source.EndGetContentStream(asyncResult);
		state.outputStream = CreateDecodingStream(output);
		this.readCallback = new AsyncCallback(this.OnReadCompleted);
		this.writeCallback = new AsyncCallback(this.OnWriteCompleted);
		IAsyncResult readResult = GetContentStream().BeginRead(state.buffer, 0, state.buffer.Length, readCallback, state);

		if (!(readResult.CompletedSynchronously)) {
			return;
		}

		ProcessReadChunk(readResult);
	}

	/// <summary>
	/// Base64, QuotedPrintable and SevenBit get a wrapping stream. EightBit, Binary and Unknown
	/// write straight to the given stream.
	/// </summary>
	internal Stream CreateDecodingStream(Stream output) {
		Stream stream = output;
		switch (GetTransferEncoding()) {
			case TransferEncoding.Base64:
				return new Base64DecodeStream(stream);

			case TransferEncoding.QuotedPrintable:
				return new LineLengthStream(stream, true);

			case TransferEncoding.SevenBit:
				return new AsciiStream(stream);
		}

		return stream;
	}

	/// <summary>
	/// Synchronous completions are ignored here, because the caller of BeginRead then calls
	/// ProcessReadChunk itself. This keeps each chunk from being processed twice.
	/// </summary>
	internal void OnReadCompleted(IAsyncResult asyncResult) {
		if (!(asyncResult.CompletedSynchronously)) {
			((MimeBodyPart.AsyncState2) asyncResult.AsyncState).synchronous = false;

			try {
				ProcessReadChunk(asyncResult);
			} catch (Exception e) {
				CompleteWithError(asyncResult, e);
			}

			return;
		}
	}

	internal void ProcessReadChunk(IAsyncResult asyncResult) {
		MimeBodyPart.AsyncState2 state = (MimeBodyPart.AsyncState2) asyncResult.AsyncState;
		state.bytesRead = GetContentStream().EndRead(asyncResult);

		// A read of zero bytes marks the end of the content and finishes the send successfully.
		if (state.bytesRead <= 0) {
			CompleteWithError(asyncResult, null);
			return;
		}

		// Only bytesRead bytes are written, so a short final read does not write stale buffer
		// contents.
		IAsyncResult writeResult = state.outputStream.BeginWrite(state.buffer, 0, state.bytesRead, writeCallback, state);

		if (!(writeResult.CompletedSynchronously)) {
			return;
		}

		FinishWrite(writeResult);
	}

	internal void RewindContent() {
		// No stream yet means there is nothing to rewind.
		if (!(contentStream != null)) {
			return;
		}

		if (!(contentStream.CanSeek)) {
			throw new InvalidOperationException("The stream can not be reset.");
		}

		contentStream.Seek(0, SeekOrigin.Begin);
	}

	/// <summary>
	/// The previous stream is closed and the new one is owned by this part, and closed later by
	/// Dispose or the next SetContent. The encoding is always reset to Base64.
	/// </summary>
	internal void SetContent(Stream content) {
		if (contentStream != null) {
			contentStream.Close();
			contentStream = null;
		}

		contentStream = content;
		SetTransferEncoding(TransferEncoding.Base64);
	}

	internal void SetContentWithHeaders(Stream content, string name, string mediaType) {
		// An empty media type keeps the current ContentType, and the name is then applied to that
		// existing value.
		if (!(string.IsNullOrEmpty(mediaType))) {
			this.ContentType = new ContentType(mediaType);
		}

		if (!(string.IsNullOrEmpty(name))) {
			ContentType.Name = name;
		}

		SetContent(content);
	}

	internal void SetContentWithType(Stream content, ContentType contentType) {
		this.ContentType = contentType.Clone();
		SetContent(content);
	}

	/// <summary>
	/// Unlike SetContent, this leaves the Content-Transfer-Encoding header unchanged.
	/// </summary>
	internal void SetContentBytes(byte[] content) {
		if (contentStream != null) {
			contentStream.Close();
			contentStream = null;
		}

		contentStream = new MemoryStream(content);
	}

	internal string GetContentText() {
		// The length is cast to int, so the whole content is read into one array.
		int length = (int) GetContentStream().Length;

		if (length <= 0) {
			return string.Empty;
		} else {
			// Returns empty text when no encoding is available, rather than guessing one.
			if (ContentEncoding() == null) {
				return string.Empty;
			}

			// The stream position is saved and restored, so reading the text does not disturb a
			// later send or read.
			long position = GetContentStream().Position;
			GetContentStream().Position = 0;
			byte[] data = new byte[length];
			contentStream.Read(data, 0, length);
			GetContentStream().Position = position;
			return ContentEncoding().GetString(data, 0, length);
		}
	}

	/// <summary>
	/// Like OnReadCompleted, this acts only on asynchronous completions, because FinishWrite is
	/// called directly otherwise.
	/// </summary>
	internal void OnWriteCompleted(IAsyncResult asyncResult) {
		if (!(asyncResult.CompletedSynchronously)) {
			((MimeBodyPart.AsyncState2) asyncResult.AsyncState).synchronous = false;

			try {
				FinishWrite(asyncResult);
			} catch (Exception e) {
				CompleteWithError(asyncResult, e);
			}

			return;
		}
	}

	/// <summary>
	/// The next read starts only after EndWrite, because the same buffer is reused for both reads
	/// and writes.
	/// </summary>
	internal void FinishWrite(IAsyncResult asyncResult) {
		MimeBodyPart.AsyncState2 state = (MimeBodyPart.AsyncState2) asyncResult.AsyncState;
		state.outputStream.EndWrite(asyncResult);
		IAsyncResult readResult = GetContentStream().BeginRead(state.buffer, 0, state.buffer.Length, readCallback, state);

		if (!(readResult.CompletedSynchronously)) {
			return;
		}

		ProcessReadChunk(readResult);
	}

	/// <summary>
	/// Headers are written before any content. The SendAsyncResult is returned at once, and the
	/// caller is notified through CompleteWithError when the chain ends.
	/// </summary>
	internal override IAsyncResult BeginSend(AsyncOperationBase operation, AsyncCallback callback, object userState) {
		operation.WriteHeaders(HeaderCollection);
		SendAsyncResult result = new SendAsyncResult(this, userState, callback);
		MimeBodyPart.AsyncState2 state = new MimeBodyPart.AsyncState2(operation, result);
		RewindContent();
		IAsyncResult beginResult = operation.BeginGetContentStream(new AsyncCallback(OnBeginCompleted), state);

		if (!(beginResult.CompletedSynchronously)) {
			return result;
		} else {
			BeginRead2(beginResult);
			return result;
		}
	}

	internal MimeBodyPart Clone2() {
		MimeBodyPart copy = new MimeBodyPart();

		// The copy receives a new header collection filled from this one, so header changes on the
		// copy do not go through this part's collection object.
		if (Headers != null) {
			copy.Headers = new OutlookHeaderCollection();
			copy.Headers.Add(Headers);
		}

		copy.contentStream = StreamCopier.ReadAllToMemory(contentStream);
		return copy;
	}

	/// <summary>
	/// headersWritten lets a caller that has already written the headers skip writing them again.
	/// </summary>
	internal override void Send(AsyncOperationBase operation, bool headersWritten) {
		if (GetContentStream() != null) {
			RewindContent();
			byte[] data = new byte[GetContentStream().Length];
			int count = 0;
			int read;
			// Reads in a loop because Read may return fewer bytes than requested, and it stops
			// early if the stream ends before its reported length.
			while (count < data.Length && (read = GetContentStream().Read(data, count, data.Length - count)) > 0) {
				count += read;
			}

			if (!headersWritten) {
				operation.WriteHeaders(HeaderCollection);
			}

			Stream output = null;

			try {
				output = CreateDecodingStream(operation.GetContentStream());
				output.Write(data, 0, count);
			} finally {
				// The wrapping stream is disposed even if Write throws.
				if (output != null) {
					output.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Per-send state passed as the AsyncState of every step. `failed` makes the send complete at
	/// most once. `synchronous` is cleared as soon as any step completes asynchronously.
	/// </summary>
	internal class AsyncState2 {
		internal Stream outputStream;
		internal AsyncResultBase completion;
		internal int bytesRead;
		internal AsyncOperationBase source;
		internal byte[] buffer;
		internal bool failed = false;
		internal bool synchronous = true;

		internal AsyncState2(AsyncOperationBase source, AsyncResultBase completion) {
			this.source = source;
			this.completion = completion;
			this.buffer = new byte[MimeBodyPart.BufferSize];
		}
	}
}
