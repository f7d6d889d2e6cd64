// Written from its callers (MimeReader, MimeEntity, MailMessage2): a multipart MIME part holding child parts.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class MimeBundle : BasePart
{
	private static int boundaryCount;
	private Collection<AsciiValidator> parts = new Collection<AsciiValidator>();

	internal MimeBundle()
	{
	}

	internal MimeBundle(ResponseStatus kind)
	{
		string subType = kind == ResponseStatus.Alternative ? "alternative" : kind == ResponseStatus.Related ? "related" : "mixed";
		ContentType contentType = new ContentType("multipart/" + subType);
		contentType.Boundary = NextBoundary();
		SetContentType(contentType);
	}

	internal MimeBundle(OutlookHeaderCollection headers, Collection<AsciiValidator> parts) : base(headers)
	{
		this.parts = parts ?? new Collection<AsciiValidator>();
	}

	/// <summary>
	/// Starts the boundary numbering again for a message being built.
	/// </summary>
	internal static void Initialize()
	{
		boundaryCount = 0;
	}

	private static string NextBoundary()
	{
		int number = System.Threading.Interlocked.Increment(ref boundaryCount) - 1;
		return "--boundary_" + number + "_" + Guid.NewGuid().ToString();
	}

	internal Collection<AsciiValidator> Parts()
	{
		return parts;
	}

	internal Collection<AsciiValidator> GetParts()
	{
		return parts;
	}

	internal Collection<AsciiValidator> GetChildParts()
	{
		return parts;
	}

	internal Collection<AsciiValidator> GetChildren()
	{
		return parts;
	}

	/// <summary>
	/// Writes the headers, then each child between boundary lines, then the closing boundary.
	/// </summary>
	internal override void Send(IMimeSink writer, bool headersWritten)
	{
		ContentType contentType = GetMimeType();
		if (string.IsNullOrEmpty(contentType.Boundary))
			contentType.Boundary = NextBoundary();
		if (!headersWritten)
			writer.WriteHeaders(GetHeaders());
		Stream output = writer.GetContentStream();
		WriteParts(output, contentType.Boundary);
		output.Close();
	}

	private void WriteParts(Stream output, string boundary)
	{
		byte[] open = Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
		foreach (AsciiValidator part in parts)
		{
			output.Write(open, 0, open.Length);
			StringBuilder headers = new StringBuilder();
			OutlookHeaderCollection partHeaders = part.GetHeaders();
			foreach (string name in partHeaders.OutllookKey)
			{
				string[] values = partHeaders.GetValues(name);
				if (values == null)
					continue;
				foreach (string value in values)
					headers.Append(name).Append(": ").Append(value).Append("\r\n");
			}
			headers.Append("\r\n");
			byte[] head = Encoding.UTF8.GetBytes(headers.ToString());
			output.Write(head, 0, head.Length);
			MimeBundle bundle = part as MimeBundle;
			if (bundle != null)
			{
				ContentType inner = bundle.GetMimeType();
				if (string.IsNullOrEmpty(inner.Boundary))
					inner.Boundary = NextBoundary();
				bundle.WriteParts(output, inner.Boundary);
			}
			else
			{
				BasePart body = part as BasePart;
				if (body != null)
					body.WriteContent(output);
			}
			output.Write(new byte[] { 13, 10 }, 0, 2);
		}
		byte[] close = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
		output.Write(close, 0, close.Length);
	}
}
