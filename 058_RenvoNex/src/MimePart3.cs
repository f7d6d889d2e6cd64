/*
 * Extends Attachment4 as a MIME part. Every constructor and factory method clears
 * hasEncodedHeaders on the underlying part. It keeps its own header collection, created on first
 * use, and disposes that collection together with the base. Clone copies each header item and
 * clones the body. The factory helpers build text or typed-string parts, defaulting to
 * quoted-printable.
 */
using System;
using System.IO;

internal class MimePart3 : Attachment4
{
	internal object userData;

	private DisposableItemCollection PartCollection;

	public MimePart3(string path)
		: base(path)
	{
		base.Part.hasEncodedHeaders = false;
	}

	public MimePart3(string file, string name)
		: base(file, name)
	{
		base.Part.hasEncodedHeaders = false;
	}

	public MimePart3(string file, RenvoNex.ContentType type)
		: base(file, type)
	{
		base.Part.hasEncodedHeaders = false;
	}

	public MimePart3(Stream stream)
		: base(stream)
	{
		base.Part.hasEncodedHeaders = false;
	}

	public MimePart3(Stream stream, string file)
		: base(stream, file)
	{
		base.Part.hasEncodedHeaders = false;
	}

	public MimePart3(Stream stream, RenvoNex.ContentType type)
		: base(stream, type)
	{
		base.Part.hasEncodedHeaders = false;
	}

	internal MimePart3()
	{
		base.Part.hasEncodedHeaders = false;
	}

	internal MimePart3(MimeBodyPart ce)
		: base(ce)
	{
		base.Part.hasEncodedHeaders = false;
	}

	/// <summary>
	/// Throws once disposed and creates the collection on first access; until then the field stays
	/// null, which Clone and Dispose7 both check for.
	/// </summary>
	public DisposableItemCollection Headers
	{
		get
		{
			if (base.IsDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			if (PartCollection == null)
			{
				PartCollection = new DisposableItemCollection();
			}
			return PartCollection;
		}
	}

	public System.Uri ContentLocation
	{
		get
		{
			return Location;
		}
		set
		{
			Location = value;
		}
	}

	/// <summary>
	/// Builds the copy through the internal parameterless constructor. Headers are copied one item
	/// at a time via Copy, and userData is not carried over.
	/// </summary>
	internal MimePart3 Clone()
	{
		MimePart3 clone = new MimePart3();
		if (PartCollection != null)
		{
			clone.PartCollection = new DisposableItemCollection();
			int num = 0;
			while (num < PartCollection.Count)
			{
				clone.PartCollection.Add(PartCollection[num].Copy());
				num++;
			}
		}
		clone.Body = Body.Clone2();
		// The cloned body replaces whatever the new part held, so its flag is cleared again here.
		clone.Body.hasEncodedHeaders = false;
		return clone;
	}

	public static MimePart3 CreateFromText(string text)
	{
		MimePart3 part = new MimePart3();
		// Passes a null encoding and an empty charset, leaving both choices to SetTextBody.
		part.SetTextBody(text, null, "", RenvoNex.Mime.TransferEncoding.QuotedPrintable);
		part.Part.hasEncodedHeaders = false;
		return part;
	}

	public static MimePart3 CreateFromTextWithEncoding(string text, System.Text.Encoding encoding, string charset)
	{
		MimePart3 part = new MimePart3();
		part.SetTextBody(text, encoding, charset, RenvoNex.Mime.TransferEncoding.QuotedPrintable);
		part.Part.hasEncodedHeaders = false;
		return part;
	}

	public static MimePart3 CreateWithContentType(string text, RenvoNex.ContentType type)
	{
		MimePart3 part = new MimePart3();
		part.SetStringContentEncoded(text, type, RenvoNex.Mime.TransferEncoding.QuotedPrintable);
		part.Part.hasEncodedHeaders = false;
		return part;
	}

	public static MimePart3 CreateWithContentTypeAndEncoding(string text, RenvoNex.ContentType type, RenvoNex.Mime.TransferEncoding encoding)
	{
		MimePart3 part = new MimePart3();
		part.SetStringContentEncoded(text, type, encoding);
		part.Part.hasEncodedHeaders = false;
		return part;
	}

	/// <summary>
	/// Runs at most once. The header collection is disposed only when disposing is true, after
	/// which the base cleanup runs.
	/// </summary>
	protected override void Dispose7(bool disposing)
	{
		if (!base.IsDisposed)
		{
			if (disposing && PartCollection != null)
			{
				PartCollection.Dispose();
			}
			base.Dispose4(disposing);
		}
	}
}
