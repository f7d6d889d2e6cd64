/*
 * Parses a readable stream into a tree of MIME message parts. ParseEntity calls ParsePart with no
 * boundary. ParsePart reads the headers, reads the body up to the current delimiter, turns lone CR
 * or LF line endings into CRLF, and decodes the transfer encoding. For a multipart type it calls
 * itself once per child, using that part's own boundary. A top-level non-multipart body with no
 * Content-Transfer-Encoding header is also searched for uuencoded blocks. Every step advances the
 * one shared MimeStreamReader, so the order of calls matters, and nothing may run after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Implementation.Parsing.Mime;
using RenvoNex.Outlook;

#nullable disable

internal class MimeReader : IDisposable
{
	/// <summary>Кодировка по умолчанию.</summary>
	private static readonly Encoding defaultEncoding;

	/// <summary>Признак того, что ресурсы уже освобождены.</summary>
	private bool disposed;

	/// <summary>Внутренний обработчик ввода.</summary>
	private MimeStreamReader reader;

	static MimeReader()
	{
		defaultEncoding = Encoding.UTF8;
	}

	/// <summary>
	/// Конструктор с параметрами.
	/// </summary>
	/// <param name="stream">Поток, содержащий данные ввода.</param>
	public MimeReader(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new NotSupportedException("Stream can not be read");
		}
		// A seekable stream that has already been read to its end is rewound, so the whole message
		// is parsed.
		if (stream.CanSeek && stream.Position == stream.Length)
		{
			stream.Seek(0L, SeekOrigin.Begin);
		}
		reader = new MimeStreamReader(stream);
	}

	/// <summary>
	/// UTF-8 turns Content-Type header bytes into text and turns boundary strings into the byte
	/// delimiters that ParsePart matches.
	/// </summary>
	internal static Encoding GetDefaultEncoding()
	{
		return MimeReader.defaultEncoding;
	}

	/// <summary>
	/// Returns the same reader object that ParsePart advances, so using it elsewhere moves the
	/// parse position.
	/// </summary>
	internal MimeStreamReader GetSource()
	{
		return reader;
	}

	/// <summary>Проверяет, достигнут ли конец входного потока.</summary>
	private bool IsAtEnd()
	{
		// After Dispose the reader is null, so the input counts as finished.
		if (reader != null)
		{
			return reader.IsEndOfStream();
		}
		return true;
	}

	/// <summary>
	/// Освобожение всех ресурсов, используемых этим <see cref="MimeReader" />.
	/// </summary>
	public void Dispose()
	{
		DisposeManaged(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>Заполнение всех сообщений потока в объекте MailMessage.</summary>
	/// <returns>Если сообщение потока не содержит MIME вложения
	/// создается обычный одиночный текст. Если сообщение потока содержит
	/// MIME вложения, то создается многотипный текст.</returns>
	public TaldarenContent ParseEntity()
	{
		if (disposed)
		{
			throw new ObjectDisposedException("Disposed.");
		}
		// Null marks the top level. The cast holds because without a boundary ParsePart builds
		// only TaldarenContent, or returns null when the input is already at its end.
		return (TaldarenContent)ParsePart(null);
	}

	/// <summary>Метод для переноса заголовка сообщения.</summary>
	internal OutlookHeaderCollection ReadHeaders()
	{
		List<MailHeader> list = new List<MailHeader>();
		// Headers are collected until ReadHeader returns null or the input runs out.
		while (!reader.IsEndOfStream())
		{
			MailHeader header = reader.ReadHeader();
			if (header == null)
			{
				break;
			}
			list.Add(header);
		}
		OutlookHeaderCollection outlookHeaderCollection = new OutlookHeaderCollection();
		Encoding encoding = null;
		MailHeader contentTypeHeader = list.Find(MailHeader.IsContentType);
		if (contentTypeHeader != null)
		{
			// CR and LF are removed so that a folded Content-Type header parses as one line. Its
			// charset then becomes the encoding for every header, and it stays null when there is
			// no Content-Type header.
			string text = GetDefaultEncoding().GetString(contentTypeHeader.Data()).Replace("\r", string.Empty).Replace("\n", string.Empty);
			ContentType contentType = new ContentType(text);
			CodePageInfo.TryGetEncoding(contentType.CharSet, out encoding);
		}
		foreach (MailHeader item in list)
		{
			try
			{
				// A header that raises FormatException is dropped, so one malformed header does
				// not stop the others from being added.
				outlookHeaderCollection.wxe(item, encoding);
			}
			catch (FormatException)
			{
			}
		}
		return outlookHeaderCollection;
	}

	/// <summary>Метод анализа Mime текста.</summary>
	/// <param name="boundary">Разделитель родительской части либо null для сообщения верхнего уровня.</param>
	/// <returns>Разобранная часть сообщения либо null.</returns>
	internal MailPart ParsePart(byte[] boundary)
	{
		// Each nesting level recurses once, so very deep nesting throws
		// InsufficientExecutionStackException instead of overflowing the stack.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		if (IsAtEnd())
		{
			return null;
		}
		// A child part begins after the parent's delimiter. If the reader then reports the field
		// complete, no part is built.
		if (boundary != null)
		{
			reader.ConsumeDelimiter(boundary);
			if (reader.IsFieldComplete())
			{
				return null;
			}
		}
		OutlookHeaderCollection outlookHeaderCollection = ReadHeaders();
		ContentType contentType = outlookHeaderCollection.wxg(HeaderNames.gks(MailHeaderID.ContentType)) as ContentType;
		byte[] array;
		// A multipart with a non-empty boundary reads its own content and its children with that
		// boundary; any other part uses the parent's boundary, which is null at the top level.
		// Example: boundary "b1" becomes the bytes 0x62 0x31.
		if (contentType != null && !string.IsNullOrEmpty(contentType.Boundary)
			&& contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
		{
			array = GetDefaultEncoding().GetBytes(contentType.Boundary);
		}
		else
		{
			array = boundary;
		}
		Stream stream = reader.ReadContent(array);
		stream = NormalizeLineEndings(stream);
		Stream content = DecodeStream(stream, outlookHeaderCollection);
		if (contentType != null && contentType.MediaType.StartsWith("multipart", StringComparison.OrdinalIgnoreCase))
		{
			Collection<MailPart> collection = new Collection<MailPart>();
			// Children are parsed with this part's delimiter until the input ends or the field is
			// complete. Null children are skipped.
			while (!IsAtEnd() && !reader.IsFieldComplete())
			{
				MailPart part = ParsePart(array);
				if (part != null)
				{
					collection.Add(part);
				}
				if (reader.IsFieldComplete())
				{
					// After a child that completed the field, the flag stays set only if the next
					// bytes do not match this boundary again, so a further delimiter keeps the
					// loop going.
					reader.SetFieldComplete(!reader.TryMatchBytes(array));
				}
			}
			// Clearing the flag stops this multipart's end from also ending the parent's child
			// loop.
			reader.SetFieldComplete(false);
			// Nested multiparts become MimeMultipart. Only the top level becomes TaldarenContent
			// and keeps any non-empty content read before its children.
			if (boundary != null)
			{
				return new MimeMultipart(outlookHeaderCollection, collection);
			}
			TaldarenContent message = new TaldarenContent(outlookHeaderCollection, collection);
			if (content != null && content.Length > 0)
			{
				message.ebp(content);
			}
			return message;
		}
		MimeBodyPart bodyPart;
		if (boundary != null)
		{
			// A child with no headers is treated as empty and dropped.
			if (outlookHeaderCollection.Count == 0)
			{
				return null;
			}
			bodyPart = new MimeBodyPart(outlookHeaderCollection);
		}
		else
		{
			// If uuencoded blocks are found, the message is retyped as multipart/related and holds
			// those parts instead of a single body.
			Collection<MailPart> collection2 = ExtractUuEncodedParts(content, outlookHeaderCollection);
			if (collection2 != null && collection2.Count != 0)
			{
				outlookHeaderCollection["Content-Type"] = "multipart/related";
				return new TaldarenContent(outlookHeaderCollection, collection2);
			}
			bodyPart = new TaldarenContent(outlookHeaderCollection);
		}
		if (content != null && content.Length > 0)
		{
			bodyPart.SetContent(content);
		}
		return bodyPart;
	}

	/// <summary>Освобожение, либо вызывающее «освобождение» из финализатора.</summary>
	/// <param name="disposing">Вызвано из процесса «освобожде».</param>
	protected virtual void DisposeManaged(bool disposing)
	{
		// The reader is disposed only on the Dispose path, and disposed is set on every call, so
		// ParseEntity throws from then on.
		if (!disposed)
		{
			if (disposing)
			{
				reader.Dispose();
			}
			reader = null;
		}
		disposed = true;
	}

	/// <summary>
	/// Возвращение декодированного потока (по типу передаваемой кодировки).
	/// Если поток не закодирован, функция возвращает входной параметр.
	/// </summary>
	/// <param name="messageStream">Поток данных (тело сообщения)</param>
	/// <param name="headers">Заголовки письма.</param>
	/// <returns>Декодированный поток.</returns>
	private static Stream DecodeStream(Stream messageStream, OutlookHeaderCollection headers)
	{
		MemoryStream memoryStream = null;
		// A missing header gives Unknown. When the factory gives no transform for the type, the
		// stream is returned unchanged.
		string encodingName = headers[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)];
		ContentTransferEncoding contentTransferType = ParseTransferEncoding(encodingName);
		Base64Transform transform = EncoderFactory.lgf(contentTransferType);
		if (transform != null && messageStream != null)
		{
			memoryStream = new MemoryStream();
			// The source stream is disposed once it is decoded, and the rewound copy takes its
			// place.
			using (messageStream)
			{
				transform.epo(messageStream, memoryStream);
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			return memoryStream;
		}
		return messageStream;
	}

	/// <summary>
	/// Получение коллекции текстовых сообщений, закодированных по схеме UUEncode.
	/// Каждое письмо может содержать в себе один или несколько закодированых
	/// текстовых фрагментов, поэтому коллекция текстовых сообщений, а не одно сообщение.
	/// </summary>
	/// <param name="messageStream">Поток с данными письма.</param>
	/// <param name="headers">Коллекция заголовков текущего письма.</param>
	/// <returns>Коллекция текстовых сообщений.</returns>
	private static Collection<MailPart> ExtractUuEncodedParts(Stream messageStream, OutlookHeaderCollection headers)
	{
		if (messageStream == null)
		{
			return null;
		}
		string text = null;
		if (headers != null)
		{
			text = headers[HeaderNames.gks(MailHeaderID.ContentTransferEncoding)];
		}
		IList<long> list = new List<long>();
		long num = 0L;
		// Any Content-Transfer-Encoding header, even 7bit, stops the scan, so only bodies without
		// one are searched.
		if (text != null)
		{
			return null;
		}
		StreamReader streamReader = new StreamReader(messageStream);
		string text2 = null;
		// This pass records byte offsets and assumes each line ends in two bytes (CRLF). A "begin
		// NNN name" line records where it starts. A "`" line followed by "end" records the offset
		// just past both lines: 1+2+3+2 = 8 bytes.
		while (!streamReader.EndOfStream)
		{
			text2 = streamReader.ReadLine();
			if (text2 == null)
			{
				continue;
			}
			if (System.Text.RegularExpressions.Regex.IsMatch(text2, "^begin \\d{3} .+$"))
			{
				list.Add(num);
			}
			if (text2 == "`")
			{
				text2 = streamReader.ReadLine();
				if (text2 == "end")
				{
					list.Add(num + 8);
				}
				num += 3;
				// If the input ends right after "`", the loop stops before it takes the length of
				// a null line.
				if (text2 == null)
				{
					break;
				}
			}
			num += Encoding.ASCII.GetBytes(text2).LongLength + 2;
		}
		// Fewer than two offsets means there is no start/end pair, so the body stays a single
		// part.
		if (list.Count < 2)
		{
			return null;
		}
		Collection<MailPart> collection = new Collection<MailPart>();
		messageStream.Position = 0L;
		byte[] array = null;
		// Offsets are taken in start/end pairs, and an odd trailing start is ignored. Example:
		// [40, 300, 500] gives one pair, (40, 300), which reads 260 bytes.
		int num3 = (list.Count % 2 == 0) ? list.Count : (list.Count - 1);
		for (int i = 0; i < num3; i += 2)
		{
			long num4 = list[i];
			long num5 = list[i + 1];
			// Bytes before the first begin line are kept as leading text, read from position 0.
			if (i == 0 && num4 != 0)
			{
				array = new byte[num4];
				messageStream.Read(array, 0, array.Length);
			}
			messageStream.Position = num4;
			byte[] array2 = new byte[num5 - num4];
			messageStream.Read(array2, 0, array2.Length);
			// Each block is decoded by a fresh decoder. Its DecodedText result goes into the new
			// part along with the application/octet-stream type.
			UuDecoder decoder = (UuDecoder)EncoderFactory.lgf(ContentTransferEncoding.UUEncode);
			MemoryStream memoryStream = new MemoryStream();
			using (MemoryStream input = new MemoryStream(array2))
			{
				decoder.epo(input, memoryStream);
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			MimeBodyPart attachmentPart = new MimeBodyPart();
			attachmentPart.SetContentWithHeaders(memoryStream, decoder.DecodedText(), "application/octet-stream");
			collection.Add(attachmentPart);
		}
		// The leading text becomes a text/plain part placed after the decoded blocks.
		if (array != null)
		{
			MimeBodyPart textPart = new MimeBodyPart();
			textPart.SetContentWithHeaders(new MemoryStream(array), "", "text/plain");
			collection.Add(textPart);
		}
		return collection;
	}

	/// <summary>Метод преобразования типа в ContentTransferEncoding.</summary>
	/// <param name="contentTransferString">Значение заголовка Content-Transfer-Encoding.</param>
	/// <returns>Тип кодировки передачи.</returns>
	private static ContentTransferEncoding ParseTransferEncoding(string contentTransferString)
	{
		if (contentTransferString != null)
		{
			// Lowercasing makes the match case-insensitive, so "BASE64" maps to Base64. Unlisted
			// names such as "x-token" give Unknown.
			string key = contentTransferString.ToLowerInvariant();
			// The table is built on first use and kept in a shared static field. All three
			// uuencode spellings map to UUEncode.
			if (AddressTypeLookup.wsu == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add("base64", 0);
				dictionary.Add("binary", 1);
				dictionary.Add("mac-binhex40", 2);
				dictionary.Add("8bit", 3);
				dictionary.Add("quoted-printable", 4);
				dictionary.Add("7bit", 5);
				dictionary.Add("uuencode", 6);
				dictionary.Add("x-uuencode", 7);
				dictionary.Add("x-uue", 8);
				AddressTypeLookup.wsu = dictionary;
			}
			if (AddressTypeLookup.wsu.TryGetValue(key, out var value))
			{
				switch (value)
				{
				case 0:
					return ContentTransferEncoding.Base64;
				case 1:
					return ContentTransferEncoding.Binary;
				case 2:
					return ContentTransferEncoding.BinHex;
				case 3:
					return ContentTransferEncoding.EightBit;
				case 4:
					return ContentTransferEncoding.QuotedPrintable;
				case 5:
					return ContentTransferEncoding.SevenBit;
				case 6:
				case 7:
				case 8:
					return ContentTransferEncoding.UUEncode;
				}
			}
		}
		return ContentTransferEncoding.Unknown;
	}

	/// <summary>Приведение одиночных окончаний строк к CRLF.</summary>
	/// <param name="input">Исходный поток.</param>
	/// <returns>Поток с окончаниями строк CRLF либо исходный поток.</returns>
	private Stream NormalizeLineEndings(Stream input)
	{
		// The body is rewritten only when the pending ending is a lone "\r" or "\n". An empty
		// ending or "\r\n" returns the input as is.
		if (string.IsNullOrEmpty(reader.PendingLineEnding()))
		{
			return input;
		}
		if (reader.PendingLineEnding() != "\r" && reader.PendingLineEnding() != "\n")
		{
			return input;
		}
		byte[] array = new byte[10240];
		// num starts at the buffer size so the loop runs at least once; after that it holds the
		// count read, and a read of 0 ends the loop.
		int num = 10240;
		byte[] buffer = new byte[2] { 13, 10 };
		bool tail = false;
		MemoryStream memoryStream = new MemoryStream();
		while (num > 0)
		{
			num = input.Read(array, 0, num);
			int num3 = 0;
			for (int num2 = 0; num2 < num; num2++)
			{
				// Each occurrence of that byte is replaced by 13 10: the bytes since the last
				// break are copied first, then CRLF.
				if (array[num2] == reader.PendingLineEnding()[0])
				{
					memoryStream.Write(array, num3, num2 - num3);
					memoryStream.Write(buffer, 0, 2);
					num3 = num2 + 1;
					tail = false;
				}
			}
			if (num3 < num)
			{
				memoryStream.Write(array, num3, num - num3);
				tail = true;
			}
		}
		// tail means bytes followed the last break, so a CRLF is added at the end. Example with
		// "\n": "a\nb" becomes "a\r\nb\r\n".
		if (tail)
		{
			memoryStream.Write(buffer, 0, 2);
		}
		// The source stream is closed and the rewound copy takes its place.
		input.Close();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		return memoryStream;
	}
}
