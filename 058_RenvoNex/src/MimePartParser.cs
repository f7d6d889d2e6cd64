/*
 * Validates a MIME message read from a stream and collects warnings, errors and critical findings
 * as line-numbered records instead of throwing. ParseHeaders checks the top-level headers and
 * reads the body up to the boundary from a multipart Content-Type. It then calls ReadBodyPart
 * repeatedly, which checks each part's headers and recurses into nested multipart parts. The
 * shared fields tie these together: SkipNewLines advances lineNumber, and AdvanceByte flags raw
 * bytes above 127 whenever the latest Content-Transfer-Encoding forbids them. ParseHeaders must
 * run first, since it creates the record list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RenvoNex;

internal sealed class MimePartParser : MultipartReader
{
	/// <summary>
	/// Position stamped on every record; only SkipNewLines increments it.
	/// </summary>
	private int lineNumber;
	/// <summary>
	/// Created afresh by each ParseHeaders call, filled by every method here and returned to the
	/// caller.
	/// </summary>
	private MailboxList records;
	/// <summary>
	/// Starts true, so AdvanceByte returns before touching records while that is still null; each
	/// header block resets it to true, and a Content-Transfer-Encoding header then decides it.
	/// </summary>
	private bool allowEightBit = true;

	public MimePartParser(Stream A_0)
		: base(A_0)
	{

	}

	public MailboxList ParseHeaders()
	{
		records = new MailboxList();
		allowEightBit = true;

		MimePart messageImpl = null;
		byte[] boundary = null;
		bool boundaryNeedCheck = false;

		// The name-to-id map is built on the first call only and kept in NameIdMaps.acft, so later
		// calls reuse it.
		if (NameIdMaps.acft == null)
		{
			Dictionary<string, int> ContentHeaders = new Dictionary<string,int>(13);		//12 header check, plus Resent-Reply-To
			ContentHeaders.Add("content-type", 0);
			ContentHeaders.Add("content-disposition", 1);
			ContentHeaders.Add("from", 2);
			ContentHeaders.Add("resent-from", 3);
			ContentHeaders.Add("to", 4);
			ContentHeaders.Add("cc", 5);
			ContentHeaders.Add("bcc", 6);
			ContentHeaders.Add("reply-to", 7);
			ContentHeaders.Add("resent-to", 8);
			ContentHeaders.Add("resent-cc", 9);
			ContentHeaders.Add("resent-bcc", 10);
			ContentHeaders.Add("resent-reply-to", 11);
			ContentHeaders.Add("content-transfer-encoding", 12);
			NameIdMaps.acft = ContentHeaders;
		}

		while (!this.EndOfStream)
		{
			messageImpl = this.ReadPart();
			if (messageImpl == null)
				break;

			// Decoded with MimeReader's encoding, with CR and LF stripped so a folded header
			// becomes one line; null data gives an empty value.
			string value = messageImpl.Data() == null ? string.Empty : MimeReader.GetEncoding().GetString(messageImpl.Data()).Replace("\r", string.Empty).Replace("\n", string.Empty);
			// Lowercased so the lookup ignores case, e.g. "Content-Type" becomes "content-type".
			string contentType = messageImpl.Name().ToLower();

			if (NameIdMaps.acft.TryGetValue(contentType, out int headerType))
			{
				switch (headerType)
				{
					case 12:	// content-transfer-encoding
						//if encoding is missing header, then value is an empty string, don't throw the exception.
						if (string.IsNullOrEmpty(value))
						{
							string errMessage = string.Format("{0} header is empty.", "\"Content-Transfer-Encoding\"");
							records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
								errMessage));
							break;
						}
						// Only "8bit" and "binary", in any case, allow raw bytes above 127; any
						// other value, such as "7bit" or "base64", turns on AdvanceByte's check
						// for the bytes that follow.
						switch (value.ToLower())
						{
							case "8bit":
							case "binary":
								allowEightBit = true;
								break;
							default:
								allowEightBit = false;
								break;
						}
						break;

					case 0:		// content-type
						if (string.IsNullOrEmpty(value))
						{
							string errMessage = string.Format("{0} header is empty.", "message's content-type");
							records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
									errMessage));
						}
						else
						{
							try
							{
								ContentType ct = new ContentType(value);

								// Only multipart types need a boundary check; a missing boundary
								// parameter still sets boundaryNeedCheck, but boundary stays null.
								if (ct.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
								{
									boundaryNeedCheck = true;
									if (string.IsNullOrEmpty(ct.Boundary))
									{
										string errMessage = "Boundary parameter can not in multipart content type.";
										records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, errMessage));
									}
									else
									{
										boundary = System.Text.Encoding.ASCII.GetBytes(ct.Boundary);
									}
								}
							}
							catch (FormatException ex)
							{
								records.Add(new IndexedRecord(RetryPolicy.Warning,lineNumber,ex.Message));
							}
						}

						break;

					case 1:		// content-disposition
						if (string.IsNullOrEmpty(value))
						{
							string errMessage = string.Format("{0} header is empty.", "message's content-disposition");
							records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
									errMessage));
						}
						else
						{
							try
							{
								new ContentDisposition(value);
							}
							catch (FormatException ex)
							{
								records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, ex.Message));
							}
						}

						break;

					case 2:		// from
					case 3:		// resent-from
						if (!string.IsNullOrEmpty(value))
						{
							// The validator returns either an empty string or a format pattern
							// whose {0} receives the header name as written in the message.
							string errMessage = AddressHeaderValidator.ValidateAddressHeader(value);
							if (!string.IsNullOrEmpty(errMessage))
							{
								records.Add(new IndexedRecord(RetryPolicy.Error, lineNumber,
									string.Format(errMessage, messageImpl.Name())));
							}
						}
						break;

					case 4:		// to
					case 5:		// cc
					case 6:		// bcc
					case 7:		// reply-to
					case 8:		// resent-to
					case 9:		// resent-cc
					case 10:	// resent-bcc
					case 11:	// resent-reply-to
						if (!string.IsNullOrEmpty(value))
						{
							// Recipient and reply headers use group validation; a non-empty result
							// is logged as an Error.
							string errMessage = AddressHeaderValidator.ValidateGroupHeader(value);
							if (!string.IsNullOrEmpty(errMessage))
							{
								records.Add(new IndexedRecord(RetryPolicy.Error, lineNumber,
									string.Format(errMessage, messageImpl.Name())));
							}
						}
						break;
				}
			}
		}

		// With no boundary from the headers, a random 100-byte array is passed to ReadBody.
		if (boundary == null)
		{
			boundary = new byte[100];
			new Random().NextBytes(boundary);
		}
		this.ReadBody(boundary);

		// Each ReadBodyPart call handles one part, and the loop stops when it returns false or a
		// closing boundary sets LineEnded; if LineEnded is still false afterwards, the stream
		// ended first.
		if (boundaryNeedCheck)
		{
			while (ReadBodyPart(boundary) && !this.LineEnded)
			{
			}

			if (!this.LineEnded)
			{
				string errMessage = string.Format("Missing closing boundary line \"{0}\"", System.Text.Encoding.ASCII.GetString(boundary));
				records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, errMessage));
			}
		}

		return records;
	}

	/// <summary>
	/// Adds one line whenever any newline bytes were skipped, so a "\r\n" pair with count 2 still
	/// adds 1.
	/// </summary>
	protected override int SkipNewLines()
	{
		int count = base.SkipNewLines();
		if (count > 0)
			lineNumber++;
		return count;
	}

	protected override void AdvanceByte()
	{
		base.AdvanceByte();
		if (allowEightBit)
			return;
		if (this.CurrentByte <= 127)
			return;

		if (records.Count == 0 || records[records.Count - 1].GetIndex() != lineNumber)
		{
			records.Add(new IndexedRecord(RetryPolicy.Critical, lineNumber, "Invalid unencoded non-ASCII character."));
		}
	}

	/// <summary>
	/// Reads one boundary line, then one part's headers and body. Returns false at end of stream or
	/// when the boundary line set LineEnded, and true once a part has been read.
	/// </summary>
	private bool ReadBodyPart(byte[] expectedBoundary)
	{
		if (expectedBoundary == null)
			throw new ArgumentNullException("expectedBoundary");

		if (this.EndOfStream)
			return false;

		try
		{
			this.ReadBoundaryLine(expectedBoundary);
		}
		catch (FormatException ex)
		{
			// A malformed boundary line is logged as a warning and parsing carries on.
			records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, ex.Message));
		}

		if (this.LineEnded)
			return false;

		// Each part starts with raw 8-bit bytes allowed until its own Content-Transfer-Encoding
		// says otherwise.
		allowEightBit = true;
		byte[] boundary = null;
		bool boundaryNeedCheck = false;

		while (!this.EndOfStream)
		{
			MimePart messageImpl = this.ReadPart();
			if (messageImpl == null)
				break;

			string value = messageImpl.Data() == null ? string.Empty : MimeReader.GetEncoding().GetString(messageImpl.Data()).Replace("\r", string.Empty).Replace("\n", string.Empty);
			string contentType = messageImpl.Name().ToLower();

			// Only the three content headers are checked inside parts; address headers are not
			// validated here.
			switch (contentType)
			{
				case "content-type":
					if (string.IsNullOrEmpty(value))
					{
						string errMessage = string.Format("{0} header is empty.", "Content-type");
						records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
								errMessage));
					}
					else
					{
						try
						{
							ContentType ct = new ContentType(value);

							if (ct.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
							{
								boundaryNeedCheck = true;
								if (string.IsNullOrEmpty(ct.Boundary))
								{
									string errMessage = "Boundary parameter can not in multipart content type.";
									records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, errMessage));
								}
								else
								{
									boundary = System.Text.Encoding.ASCII.GetBytes(ct.Boundary);
								}
							}
						}
						catch (FormatException ex)
						{
							records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, ex.Message));
						}
					}
					break;

				case "content-disposition":
					if (string.IsNullOrEmpty(value))
					{
						string errMessage = string.Format("{0} header is empty.", "Content-disposition");
						records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
								errMessage));
					}
					else
					{
						try
						{
							new ContentDisposition(value);
						}
						catch (FormatException ex)
						{
							records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, ex.Message));
						}
					}

					break;

				case "content-transfer-encoding":
					if (string.IsNullOrEmpty(value))
					{
						string errMessage = string.Format("{0} header is empty.", "\"Content-Transfer-Encoding\"");
						records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber,
							errMessage));
						break;
					}
					switch (value.ToLower())
					{
						case "8bit":
						case "binary":
							allowEightBit = true;
							break;
						default:
							allowEightBit = false;
							break;
					}
					break;
			}
		}

		// A multipart part without a usable boundary gets 100 random bytes, as in ParseHeaders.
		if (boundaryNeedCheck && boundary == null)
		{
			boundary = new byte[100];
			new Random().NextBytes(boundary);
		}

		// A plain part's body is read up to the enclosing boundary, while a multipart part's
		// preamble is read up to its own boundary.
		this.ReadBody(boundaryNeedCheck ? boundary : expectedBoundary);

		if (!boundaryNeedCheck)
			return true;

		// Recurses: nested parts are read with the inner boundary until its closing line.
		while (ReadBodyPart(boundary) && !this.LineEnded)
		{
		}

		if (!this.LineEnded)
		{
			string errMessage = string.Format("Missing closing boundary line \"{0}\"", System.Text.Encoding.ASCII.GetString(boundary));
			records.Add(new IndexedRecord(RetryPolicy.Warning, lineNumber, errMessage));
		}

		// Clears the LineEnded flag set by the inner closing boundary so that the caller's loop,
		// which stops on LineEnded, goes on to the parent's next part.
		this.SetLineEnded(false);
		return true;
	}
}
