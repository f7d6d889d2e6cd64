/*
 * Builds a small XML packet when the object is constructed and later writes it out as a PDF stream
 * object with Type XObject and Subtype XML. The packet goes into a fixed 1500-byte buffer through
 * a MemoryStream, and the stream's position serves as the byte count. The getters and setters only
 * change the fields, so a setter called after construction does not rebuild bytes already written.
 * The title fills the issuer attribute and the author fills the role attribute.
 */
using System;
using System.IO;
using LanvoDex.Annotations;

internal partial class DocumentInfoWriter : ContentElement
{
	public DocumentInfoWriter(ContextWrapper context, DateTime creationDate, string title, string author) : base(context)
	{
		string s;
		
		this.creationDate = creationDate;
		
		this.documentTitle = title;
		this.documentAuthor = author;
		// A MemoryStream over a fixed array cannot grow, so the whole packet must fit in these
		// 1500 bytes.
		this.buffer = new byte[1500];
		this.stream = new MemoryStream(this.buffer);
		this.stream.Position = 0L;
		// With DateTime.MinValue nothing is written, so the position stays at 0 and the stream is
		// emitted with Length 0 and no content.
		if (creationDate == DateTime.MinValue)
		{
			return;
		}
		s = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
		// ASCII gives one byte per character, so s.Length equals the byte count passed here.
		this.stream.Write(System.Text.Encoding.ASCII.GetBytes(s), 0, s.Length);
		this.stream.WriteByte(239);
		this.stream.WriteByte(187);
		this.stream.WriteByte(191);
		s = "<DsigningInfo";
		s += " xmlns=\"http://ns.adobe.com/DsigningInfo/1.0/\"";
		s += " date=\"___date___\"";
		s += " issuer=\"___issuer___\"";
		s += " role=\"___role___\"";
		s += "/>";
		s = s.Replace("___date___", ColorFormatter.qhm(this.creationDate));
		s = s.Replace("___issuer___", this.documentTitle);
		s = s.Replace("___role___", this.documentAuthor);
		this.stream.Write(System.Text.Encoding.ASCII.GetBytes(s), 0, s.Length);
	}

	public DateTime GetCreationDate()
	{
		return this.creationDate;
	}

	public void SetCreationDate(DateTime value)
	{
		this.creationDate = value;
	}

	internal string GetTitle()
	{
		return this.documentTitle;
	}

	internal void SetTitle(string value)
	{
		this.documentTitle = value;
	}

	internal string GetAuthor()
	{
		return this.documentAuthor;
	}

	internal void SetAuthor(string value)
	{
		this.documentAuthor = value;
	}

	public override void WriteDocumentInfo(XrefTableWriter writer)
	{
		// Records where the object starts before anything is written, so the position is the
		// object's first byte.
		writer.RecordOffset(this);
		writer.qhq();
		writer.qhp(PdfDictionary.Names.Type, PdfDictionary.Names.XObject);
		writer.qhp(PdfDictionary.Names.Subtype, PdfDictionary.Names.XML);
		// Position counts the bytes written since 0, so Length matches the bytes copied below.
		writer.qhm(PdfDictionary.Names.Length, (float)((int)this.stream.Position));
		writer.qho();
		writer.qhk(" stream\r\n");
		writer.qhk(this.buffer, 0, (int)this.stream.Position);
		writer.qhk("\r\nendstream");
		writer.WriteHeader();
	}
}
