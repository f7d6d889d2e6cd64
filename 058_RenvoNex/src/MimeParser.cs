/*
 * Parses a MIME message from a readable stream into a tree of entities. ParseMessage starts
 * ParseEntity with no boundary. Each call reads the headers, picks the delimiter for its children,
 * reads its content, turns lone line breaks into CRLF, removes the transfer encoding, and recurses
 * once per child. Every call shares one MimeReaderBase, so parsing must follow stream order, and
 * nothing works after Dispose. A top-level single part is also scanned for uuencoded blocks, which
 * become attachment parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex.Outlook;

internal class MimeParser : IDisposable
{
    private static readonly Encoding defaultEncoding = Encoding.UTF8;
    private bool disposed;
    /// <summary>
    /// Each recursive ParseEntity call continues where the previous one stopped; Dispose2 sets this
    /// to null.
    /// </summary>
    private MimeReaderBase reader;

	public MimeParser(Stream stream)
	{
		if (stream == null) {
			throw new ArgumentNullException("stream");
		}

		if (!stream.CanRead) {
			throw new NotSupportedException("Stream can not be read");
		}

        // A stream already read to its end is rewound so parsing starts at byte 0; a non-seekable
        // stream is read from its current position.
        if (stream.CanSeek && stream.Position == stream.Length) {
            stream.Seek(0, SeekOrigin.Begin);
        }

		this.reader = new MimeReaderBase(stream);
	}

    internal static Encoding DefaultEncoding { get { return defaultEncoding; } }
    internal MimeReaderBase Source { get { return reader; } }

    private bool IsEndOfStream
    {
        get
        {
            if (this.reader == null)
                return true;
            return this.reader.pgk();
        }
    }

    public void Dispose()
	{
		this.Dispose2(true);
		GC.SuppressFinalize(this);
	}

    public MimeEntity ParseMessage()
	{
		if (this.disposed) {
			throw new ObjectDisposedException("Disposed.");
		}

		// With a null boundary, ParseEntity builds every non-null result as a MimeEntity, so the
		// cast holds; at end of stream this returns null.
		return (MimeEntity)this.ParseEntity(null);
	}

    internal OutlookHeaderCollection ReadHeaders()
    {
        // All header lines are collected before any is added, so the charset named in Content-Type
        // can also decode headers that come before it.
        List<Attachment3> headerList = new List<Attachment3>();

        while (!this.reader.pgk()) {
            Attachment3 header = this.reader.pgq();
            if (header == null)
                break;
            headerList.Add(header);
        }

        OutlookHeaderCollection headers = new OutlookHeaderCollection();

        Encoding charsetEncoding = null; 
        Attachment3 contentTypeHeader = headerList.Find(Attachment3.HasResourceName);
        if (contentTypeHeader != null)
        {
            string contentTypeText = DefaultEncoding.GetString(contentTypeHeader.Data).Replace("\r", string.Empty).Replace("\n", string.Empty);
            RenvoNex.ContentType contentType = new RenvoNex.ContentType(contentTypeText);
            CodePageLookup.TryGetEncodingByName(contentType.CharSet, out charsetEncoding);
        }
        foreach (Attachment3 item in headerList)
        {
            // A header that fails with FormatException is dropped, and the remaining headers are
            // still added.
            try
            {
                headers.xv(item, charsetEncoding);
            }
            catch (FormatException) { 
            }
        }

        return headers;
    }

    /// <summary>
    /// Reads one entity at the reader's position; boundary is the enclosing multipart's delimiter,
    /// or null at top level. Returns null at end of stream, when pgl is true right after the
    /// boundary, or for a nested non-multipart part without headers. Nested multiparts become
    /// MimeEntity2, nested leaves MimePart, and top-level results MimeEntity.
    /// </summary>
    internal MimeEntity3 ParseEntity(Byte[] boundary)
    {
        if (this.IsEndOfStream) {
            return null;
        }

        if (boundary != null) {
            this.reader.pgs(boundary);
            if (this.reader.pgl()) {
                return null;
            }
        }

        OutlookHeaderCollection headers = this.ReadHeaders();
        RenvoNex.ContentType contentType = headers.xx(AttributeKeys.img(SearchScope.ContentType)) as RenvoNex.ContentType;

        Byte[] childBoundary;
        // Only a multipart with a non-empty boundary starts a new delimiter; otherwise content
        // runs up to the parent's boundary.
        if (contentType != null && !string.IsNullOrEmpty(contentType.Boundary) && contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase)) {
            childBoundary = DefaultEncoding.GetBytes(contentType.Boundary);
        }
        else {
            childBoundary = boundary;
        }

        // Order matters: raw content is read first, then line breaks become CRLF, then the
        // transfer encoding is removed.
        Stream content = this.reader.pgp(childBoundary);
        content = this.NormalizeLineEndings(content);
        Stream body = DecodeContent(content, headers);

        if (contentType != null && contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
        {
            Collection<MimeEntity3> children = new Collection<MimeEntity3>();

            while (!this.IsEndOfStream && !this.reader.pgl())
            {
                MimeEntity3 child = this.ParseEntity(childBoundary);
                if (child != null)
                    children.Add(child);

                if (this.reader.pgl())
                    this.reader.pgm(!this.reader.pgr(childBoundary));
            }

            this.reader.pgm(false);

            if (boundary != null) {
                return new MimeEntity2(headers, children);
            }

            MimeEntity multipart = new MimeEntity(headers, children);
            // Only a top-level multipart stores its own non-empty content, through fcz.
            if (body != null && body.Length > 0)
                multipart.fcz(body);
            return multipart;
        }

        MimePart part;
        if (boundary != null)
        {
            // A header-less nested part yields null, which the parent's loop skips instead of
            // adding.
            if (headers.Count == 0)
                return null;
            part = new MimePart(headers);
        }
        else
        {
            // When uuencoded blocks are found, the entity is rebuilt as multipart/related with
            // them as children, and the body itself is not set.
            Collection<MimeEntity3> uuParts = ParseUuencoded(body, headers);
            if (uuParts != null && uuParts.Count != 0)
            {
                headers["Content-Type"] = "multipart/related";
                return new MimeEntity(headers, uuParts);
            }
            part = new MimeEntity(headers);
        }

        if (body != null && body.Length > 0)
            part.SetBodyStream(body);

        return part;
    }

    /// <summary>
    /// The reader is disposed only when called from Dispose, but it is dropped in either case, so
    /// IsEndOfStream reports true afterwards.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (!this.disposed) {
            if (disposing)
                this.reader.Dispose();
            this.reader = null;
        }
        this.disposed = true;
    }

    /// <summary>
    /// Decodes into a new MemoryStream rewound to 0; with no decoder from the factory, or no
    /// stream, the input is returned unchanged.
    /// </summary>
    static Stream DecodeContent(Stream stream, OutlookHeaderCollection headers)
    {
        string transferEncoding = headers[AttributeKeys.img(SearchScope.ContentTransferEncoding)];
        ValueEncoding encoding = GetTransferEncoding(transferEncoding);

        TransformBase decoder = EncodingFactory.ohy(encoding);
        if (decoder != null && stream != null) {
            MemoryStream decoded = new MemoryStream();
            Stream source = stream;
            try {
                decoder.frn(stream, decoded);
            }
            finally {
                // The source is disposed even if decoding throws, so callers must use only the
                // returned stream.
                if (source != null)
                    source.Dispose();
            }
            decoded.Seek(0, SeekOrigin.Begin);
            return decoded;
        }

        return stream;
    }

    /// <summary>
    /// Returns null when the stream is null, when any transfer-encoding header is present, or when
    /// fewer than two offsets are found.
    /// </summary>
    static Collection<MimeEntity3> ParseUuencoded(Stream stream, OutlookHeaderCollection headers)
    {
        if (stream == null)
        {
            return null;
        }

        string transferEncoding = null;
        if (headers != null)
        {
            transferEncoding = headers[AttributeKeys.img(SearchScope.ContentTransferEncoding)];
        }

        List<long> offsets = new List<long>();
        // Offsets are counted rather than read from the stream, assuming each line ended with a
        // two-byte CRLF.
        long position = 0;

        if (transferEncoding != null)
        {
            return null;
        }

        StreamReader lineReader = new StreamReader(stream);
        while (!lineReader.EndOfStream)
        {
            string line = lineReader.ReadLine();
            if (line == null)
                continue;

            // For "begin 644 a.txt" at offset 0, offset 0 is stored and position then moves by 15
            // + 2 = 17.
            if (Regex.IsMatch(line, @"^begin \d{3} .+$"))
            {
                offsets.Add(position);
            }

            if (line == "`")
            {
                line = lineReader.ReadLine();
                if (line != null && line == "end")
                {
                    // position still marks the start of the backquote line, so + 8 covers its 3
                    // bytes plus 5 for "end" with CRLF, pointing just past the block.
                    offsets.Add(position + 8);
                }
                // This counts the backquote line; the following line is counted at the bottom of
                // the loop, and a null line stops the scan before GetBytes would receive null.
                position += 3;
                if (line == null)
                    break;
            }

            position += (2 + Encoding.ASCII.GetBytes(line).LongLength);
        }

        if (offsets.Count >= 2) {
            Collection<MimeEntity3> parts = new Collection<MimeEntity3>();

            stream.Position = 0;
            Byte[] leadingText = null;
            // Offsets are used in begin/end pairs, and an odd last one is ignored: 3 offsets yield
            // one block.
            int pairCount = offsets.Count % 2 == 0 ? offsets.Count : offsets.Count - 1;
            for (int index = 0; index < pairCount; index += 2)
            {
                long start = offsets[index];
                long end = offsets[index + 1];

                // Text before the first block is kept and added as a text/plain part after all
                // attachments.
                if (index == 0 && start != 0)
                {
                    leadingText = new Byte[start];
                    stream.Read(leadingText, 0, leadingText.Length);
                }

                stream.Position = start;
                Byte[] data = new Byte[end - start];
                stream.Read(data, 0, data.Length);

                UuencodeDecoder decoder = (UuencodeDecoder)EncodingFactory.ohy(ValueEncoding.UUEncode);

                MemoryStream decoded = new MemoryStream();
                using ( Stream source = new MemoryStream(data) ) {
                    decoder.frn(source, decoded);
                }

                decoded.Seek(0, SeekOrigin.Begin);

                MimePart attachment = new MimePart();
                attachment.SetNamedBody(decoded, decoder.GetDecodedText(), "application/octet-stream");
                parts.Add(attachment);
            }

            if (leadingText != null)
            {
                MimePart textPart = new MimePart();
                textPart.SetNamedBody(new MemoryStream(leadingText), "", "text/plain");
                parts.Add(textPart);
            }

            return parts;
        }
        
        return null;
    }

    /// <summary>
    /// Matching ignores case but not whitespace, so null, unlisted names or " base64" all map to
    /// Unknown.
    /// </summary>
    static ValueEncoding GetTransferEncoding(string name) {
        if (name == null)
            return ValueEncoding.Unknown;

        switch (name.ToLowerInvariant())
        {
            case "base64":
                return ValueEncoding.Base64;
            case "binary":
                return ValueEncoding.Binary;
            case "mac-binhex40":
                return ValueEncoding.BinHex;
            case "8bit":
                return ValueEncoding.EightBit;
            case "quoted-printable":
                return ValueEncoding.QuotedPrintable;
            case "7bit":
                return ValueEncoding.SevenBit;
            case "uuencode":
            case "x-uuencode":
            case "x-uue":
                return ValueEncoding.UUEncode;
            default:
                return ValueEncoding.Unknown;
        }
    }

    /// <summary>
    /// Applies only when the reader's pgn value is a lone CR or LF: every occurrence of that byte
    /// is written as CRLF into a new rewound stream, and the input is closed.
    /// </summary>
    Stream NormalizeLineEndings(Stream stream)
    {
        if (string.IsNullOrEmpty(this.reader.pgn()) || (this.reader.pgn() != "\r" && this.reader.pgn() != "\n"))
        {
            return stream;
        }

        Byte[] buffer = new Byte[10240];
        int count = 10240;
        Byte[] lineBreak = new Byte[2] { 13, 10 };
        bool pendingFragment = false;
        MemoryStream result = new MemoryStream();
        do
        {
            count = stream.Read(buffer, 0, count);
            int lineStart = 0;
            for (int index = 0; index < count; index++)
            {
                if (buffer[index] == this.reader.pgn()[0])
                {
                    result.Write(buffer, lineStart, index - lineStart);
                    result.Write(lineBreak, 0, 2);
                    lineStart = index + 1;
                    pendingFragment = false;
                }
            }
            // A trailing fragment without a break is carried on to the next buffer; CRLF is
            // appended only after the last fragment of the stream.
            if (lineStart < count)
            {
                result.Write(buffer, lineStart, count - lineStart);
                pendingFragment = true;
            }
        }
        while (count > 0);
        // With pgn "\n", the bytes a, LF, b are written as a, CRLF, b; the empty read ends the
        // loop, and since b had no break, a final CRLF is appended.
        if (pendingFragment)
            result.Write(lineBreak, 0, 2);

        stream.Close();
        result.Seek(0, SeekOrigin.Begin);
        return result;
    }
}
