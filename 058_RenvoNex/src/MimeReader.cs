/*
 * Parses a MIME message from a stream into a tree of entities. ReadEntity starts ParseMessage with
 * no boundary, and ParseMessage reads headers through the shared MultipartReader, reads the body
 * up to a boundary, rewrites bare CR or LF line endings as CRLF, decodes the transfer encoding,
 * and for multipart types recurses with the part's own boundary. A top-level non-multipart body is
 * also scanned for uuencoded blocks, which become attachment parts. The single reader is state
 * that every call advances, so calls must run in stream order; Dispose releases it, and ReadEntity
 * throws after that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using RenvoNex;
using RenvoNex.Outlook;

class MimeReader : IDisposable
{
    #region Fields

    static private readonly System.Text.Encoding defaultEncoding = Encoding.UTF8;
    private bool disposed = false;
    private MultipartReader reader;

    #endregion

    #region Constructors

    public MimeReader(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead)
        {
            throw new NotSupportedException("Stream can not be read");
        }
        // A seekable stream left at its end is rewound so parsing starts at the beginning;
        // otherwise reading starts at the current position.
        if (stream.CanSeek && stream.Position == stream.Length)
        {
            stream.Seek(0, SeekOrigin.Begin);
        }
        this.reader = new MultipartReader(stream);
    }

    #endregion

    #region Properties

    /// <summary>
    /// A null reader, as left by ReleaseResources, counts as end of input, so ParseMessage returns
    /// null instead of using it.
    /// </summary>
    private bool IsAtEnd
    {
        get
        {
            if (this.reader == null)
            {
                return true;
            }
            return this.reader.EndOfStream;
        }
    }

    #endregion

    #region Methods

    internal static System.Text.Encoding GetEncoding()
    {
        return defaultEncoding;
    }

    internal MultipartReader GetReader()
    {
        return this.reader;
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    public MimeEntity ReadEntity()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException("Disposed.");
        }
        // With a null boundary every non-null result of ParseMessage is a MimeEntity, so the cast
        // holds; at end of input the result is null.
        return (MimeEntity)this.ParseMessage(null);
    }

    internal OutlookHeaderCollection ReadHeaders()
    {
        MimePart part;
        OutlookHeaderCollection outlookHeaderCollection;
        Encoding encoding;
        List<MimePart> list;
        MimePart contentTypePart;
        list = new List<MimePart>();
        // All header parts are collected before any is added, because the charset has to be known
        // before any header is decoded.
        while (!this.reader.EndOfStream)
        {
            part = this.reader.ReadPart();
            if (part == null)
            {
                break;
            }
            list.Add(part);
        }
        outlookHeaderCollection = new OutlookHeaderCollection();
        encoding = null;
        contentTypePart = list.Find(new Predicate<MimePart>(MimePart.MatchesName));
        if (contentTypePart != null)
        {
            // The matching part's data is read as UTF-8 with every CR and LF removed, so a folded
            // value becomes one line before it is parsed as a content type.
            string value = GetEncoding().GetString(contentTypePart.Data()).Replace("\r", string.Empty).Replace("\n", string.Empty);
            ContentType contentType = new ContentType(value);
            CharsetResolver.TryResolve(contentType.CharSet, out encoding);
        }
        // The encoding stays null when no part matches, and null is then passed to every
        // AddHeaderWithEncoding call.
        foreach (MimePart header in list)
        {
            try
            {
                // A header that throws FormatException is dropped, so one malformed header does
                // not abort the parse.
                outlookHeaderCollection.AddHeaderWithEncoding(header, encoding);
            }
            catch (System.FormatException)
            {
            }
        }
        return outlookHeaderCollection;
    }

    internal AsciiValidator ParseMessage(byte[] boundary)
    {
        if (this.IsAtEnd)
        {
            return null;
        }
        // A non-null boundary means this call parses one child of a multipart parent, and the
        // delimiter line must be consumed first.
        if (boundary != null)
        {
            this.reader.ReadBoundaryLine(boundary);
            // LineEnded set after that delimiter means no part follows it at this level, so null
            // is returned.
            if (this.reader.LineEnded)
            {
                return null;
            }
        }
        OutlookHeaderCollection headers = ReadHeaders();
        ContentType contentType = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.ContentType)) as ContentType;
        byte[] partBoundary = boundary;
        // A multipart entity with a boundary parameter reads its body up to its own boundary; for
        // example, boundary="xyz" makes partBoundary the UTF-8 bytes of xyz.
        if (contentType != null
            && !string.IsNullOrEmpty(contentType.Boundary)
            && contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
        {
            partBoundary = GetEncoding().GetBytes(contentType.Boundary);
        }
        Stream body = this.reader.ReadBody(partBoundary);
        // Line endings are rewritten before transfer decoding, so decoders and the uuencode scan
        // see CRLF lines.
        body = this.NormalizeLineEndings(body);
        Stream content = DecodeContent(body, headers);
        if (contentType != null && contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
        {
            Collection<AsciiValidator> children = new Collection<AsciiValidator>();
            // Each pass parses one child bounded by partBoundary. When the reader marks LineEnded,
            // MatchBoundary decides the flag: a match clears it and the loop goes on, and no match
            // leaves it set and ends the loop.
            while (!this.IsAtEnd && !this.reader.LineEnded)
            {
                AsciiValidator child = this.ParseMessage(partBoundary);
                if (child != null)
                {
                    children.Add(child);
                }
                if (this.reader.LineEnded)
                {
                    this.reader.SetLineEnded(!this.reader.MatchBoundary(partBoundary));
                }
            }
            // The flag is cleared after this level's children so the enclosing level's loop is not
            // stopped by it.
            this.reader.SetLineEnded(false);
            // A nested multipart becomes a MimeBundle, while the top level becomes a MimeEntity
            // that also loads any remaining content.
            if (boundary != null)
            {
                return new MimeBundle(headers, children);
            }
            MimeEntity entity = new MimeEntity(headers, children);
            if (content != null && content.Length > 0)
            {
                entity.LoadContent(content);
            }
            return entity;
        }
        BasePart result;
        if (boundary != null)
        {
            // A part with no headers inside a multipart returns null, and the parent loop skips
            // null children.
            if (headers.Count == 0)
            {
                return null;
            }
            result = new BasePart(headers);
        }
        else
        {
            // Only a top-level non-multipart body is scanned; when blocks are found, Content-Type
            // is overwritten as multipart/related and the body is carried by the extracted parts
            // instead of being loaded directly.
            Collection<AsciiValidator> uuencodedParts = ExtractUuencodedParts(content, headers);
            if (uuencodedParts != null && uuencodedParts.Count > 0)
            {
                headers["Content-Type"] = "multipart/related";
                return new MimeEntity(headers, uuencodedParts);
            }
            result = new MimeEntity(headers);
        }
        if (content != null && content.Length > 0)
        {
            result.Load(content);
        }
        return result;
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // A second call returns at once, so disposing twice is harmless.
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            {
                this.reader.Dispose();
            }
        }
        this.reader = null;
        this.disposed = true;
    }

    private static Stream DecodeContent(Stream stream, OutlookHeaderCollection headers)
    {
        // A missing or unrecognised Content-Transfer-Encoding maps to Unspecified; when no decoder
        // exists for it, the body comes back unchanged.
        string encodingMethod = headers[HeaderNames.GetName(ErrorCode4.ContentTransferEncoding)];
        RetryPolicy3 transferEncoding = ParseTransferEncoding(encodingMethod);
        EncoderBase decoder = TextDecoding.CreateDecoder(transferEncoding);
        if (decoder == null || stream == null)
        {
            return stream;
        }
        MemoryStream decoded = new MemoryStream();
        // The input stream is disposed after decoding, and the caller gets a new MemoryStream
        // rewound to the start.
        using (stream)
        {
            decoder.Decode(stream, decoded);
        }
        decoded.Seek(0L, System.IO.SeekOrigin.Begin);
        return decoded;
    }

    private static Collection<AsciiValidator> ExtractUuencodedParts(Stream stream, OutlookHeaderCollection headers)
    {
        if (stream == null)
        {
            return null;
        }
        string encodingMethod = null;
        if (headers != null)
        {
            encodingMethod = headers[HeaderNames.GetName(ErrorCode4.ContentTransferEncoding)];
        }
        List<long> offsets = new List<long>();
        long position = 0L;
        // Any Content-Transfer-Encoding header, whatever its value, turns off the scan.
        if (encodingMethod != null)
        {
            return null;
        }
        StreamReader streamReader = new StreamReader(stream);
        while (!streamReader.EndOfStream)
        {
            // Offsets count each line as its ASCII byte length plus 2 for CRLF, which matches the
            // CRLF layout that NormalizeLineEndings produces.
            string line = streamReader.ReadLine();
            if (line == null)
            {
                continue;
            }
            // A begin line needs a three-digit mode and a name, e.g. "begin 644 a.bin", and its
            // start offset opens a block.
            if (Regex.IsMatch(line, "^begin \\d{3} .+$"))
            {
                offsets.Add(position);
            }
            if (line == "`")
            {
                line = streamReader.ReadLine();
                if (line != null && line == "end")
                {
                    // For a "`" line at position p followed by "end", 3 + 5 = 8 bytes reach past
                    // the end line, so p + 8 closes the block just after its CRLF.
                    offsets.Add(position + 8L);
                }
                // The "`" line itself takes 3 bytes with its CRLF.
                position += 3L;
                if (line == null)
                {
                    break;
                }
            }
            position += Encoding.ASCII.GetBytes(line).LongLength + 2L;
        }
        // Fewer than two offsets means no complete begin/end pair exists.
        if (offsets.Count < 2)
        {
            return null;
        }
        Collection<AsciiValidator> parts = new Collection<AsciiValidator>();
        stream.Position = 0L;
        byte[] leadingText = null;
        // Offsets pair up in order as start and end, and an unpaired last one is dropped: three
        // offsets give pairLimit 2 and one block.
        int pairLimit = offsets.Count % 2 == 0 ? offsets.Count : offsets.Count - 1;
        for (int index = 0; index < pairLimit; index += 2)
        {
            long start = offsets[index];
            long end = offsets[index + 1];
            // Text before the first begin line is kept and added last as a text/plain part.
            if (index == 0 && start != 0L)
            {
                leadingText = new byte[start];
                stream.Read(leadingText, 0, leadingText.Length);
            }
            stream.Position = start;
            byte[] encoded = new byte[end - start];
            stream.Read(encoded, 0, encoded.Length);
            // Each block is decoded with its own UuDecoder into a new stream and loaded as
            // application/octet-stream.
            UuDecoder decoder = (UuDecoder)TextDecoding.CreateDecoder(RetryPolicy3.UUEncode);
            MemoryStream decoded = new MemoryStream();
            using (Stream source = new MemoryStream(encoded))
            {
                decoder.Decode(source, decoded);
            }
            decoded.Seek(0L, System.IO.SeekOrigin.Begin);
            BasePart attachment = new BasePart();
            attachment.Load(decoded, decoder.DecodedText(), "application/octet-stream");
            parts.Add(attachment);
        }
        if (leadingText != null)
        {
            BasePart textPart = new BasePart();
            textPart.Load(new MemoryStream(leadingText), "", "text/plain");
            parts.Add(textPart);
        }
        return parts;
    }

    private static RetryPolicy3 ParseTransferEncoding(string name)
    {
        if (name == null)
        {
            return RetryPolicy3.Unspecified;
        }
        string lowered;
        int index;
        // Lowercasing makes the lookup case-insensitive; for example, "Base64" becomes "base64",
        // maps to 0 and returns Base64.
        if ((lowered = name.ToLowerInvariant()) != null)
        {
            Dictionary<string, int> dictionary = NameIdMaps.NameIdMap38;
            // The name table is built on first use and cached in NameIdMaps.NameIdMap38 for later
            // calls.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, int>(9)
					{
						{ "base64", 0 },
						{ "binary", 1 },
						{ "mac-binhex40", 2 },
						{ "8bit", 3 },
						{ "quoted-printable", 4 },
						{ "7bit", 5 },
						{ "uuencode", 6 },
						{ "x-uuencode", 7 },
						{ "x-uue", 8 }
					};
                NameIdMaps.NameIdMap38 = dictionary;
            }
            if (dictionary.TryGetValue(lowered, out index))
            {
                switch (index)
                {
                    case 0:
                        return RetryPolicy3.Base64;
                    case 1:
                        return RetryPolicy3.Binary;
                    case 2:
                        return RetryPolicy3.BinHex;
                    case 3:
                        return RetryPolicy3.EightBit;
                    case 4:
                        return RetryPolicy3.QuotedPrintable;
                    case 5:
                        return RetryPolicy3.SevenBit;
                    case 6:
                    // The uuencode, x-uuencode and x-uue names all map to UUEncode.
                    case 7:
                    case 8:
                        return RetryPolicy3.UUEncode;
                    default:
                        return RetryPolicy3.Unspecified;
                }
            }
        }
        return RetryPolicy3.Unspecified;
    }

    private Stream NormalizeLineEndings(Stream stream)
    {
        if (string.IsNullOrEmpty(this.reader.NewLine))
        {
            return stream;
        }
        // Only a single-character newline of CR or LF is rewritten; any other value, CRLF
        // included, leaves the stream as it is.
        if (this.reader.NewLine != "\r" && this.reader.NewLine != "\n")
        {
            return stream;
        }
        byte[] buffer = new byte[10240];
        int count = buffer.Length;
        byte[] crlf = new byte[]
			{
				13,
				10
			};
        MemoryStream output = new MemoryStream();
        bool lineOpen = false;
        do
        {
            count = stream.Read(buffer, 0, count);
            int start = 0;
            for (int index = 0; index < count; index++)
            {
                // Each byte equal to the newline character is replaced by CRLF; for example, with
                // NewLine "\n", "a\nb" becomes "a\r\nb\r\n".
                if (buffer[index] == this.reader.NewLine[0])
                {
                    output.Write(buffer, start, index - start);
                    output.Write(crlf, 0, 2);
                    start = index + 1;
                    lineOpen = false;
                }
            }
            if (start < count)
            {
                output.Write(buffer, start, count - start);
                lineOpen = true;
            }
        } while (count > 0);
        // A final line without a newline still gets CRLF, so the output always ends in CRLF when
        // it has content.
        if (lineOpen)
        {
            output.Write(crlf, 0, 2);
        }
        // The source stream is closed, and the rewound copy replaces it for the caller.
        stream.Close();
        output.Seek(0L, System.IO.SeekOrigin.Begin);
        return output;
    }

    #endregion
}
