/*
 * Builds a metadata packet once, at construction, in a fixed 1500-byte buffer: an ASCII header,
 * the UTF-8 byte order mark, then a template with the date, title and author put in. WriteTo emits
 * the bytes as a stream object whose length is the number of bytes written. The properties only
 * change the fields, so setting them afterwards leaves the written bytes as they were.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal class XmpMetadataStream : ActionBase 
{
	private string author;
	private string title;
	private byte[] buffer;
	private MemoryStream stream;
	private DateTime modifiedDate;

	public XmpMetadataStream(ActionOwner loader, DateTime modifiedDate, string title, string author):
	    base(loader)
	{
	    int key = 19;
	    this.modifiedDate = modifiedDate;
	    this.title = title;
	    this.author = author;
		// A MemoryStream over a supplied array cannot grow, so the whole packet must fit in 1500
		// bytes.
		buffer = new byte[1500];
		stream = new MemoryStream(buffer);
		stream.Position = 0;
		
		// With DateTime.MinValue nothing is written, Position stays 0, and WriteTo emits a length
		// of 0 and no data.
		if (modifiedDate == DateTime.MinValue) 
		{
			return;
		}
		
		string strToWrite = PdfNamedAction.b("|/B'1~_!33a..8_3e_", key);
		// ASCII gives one byte per character, so the string length equals the byte count;
		// characters outside ASCII become '?'.
		stream.Write(Encoding.ASCII.GetBytes(strToWrite), 0, strToWrite.Length);
		
		// EF BB BF is the UTF-8 byte order mark.
		stream.WriteByte(0xef);
		stream.WriteByte(0xbb);
		stream.WriteByte(0xbf);
		
		strToWrite = 
			PdfNamedAction.b("#PH@@*H5`5c.3e_", key) + 
			PdfNamedAction.b("<cB.>28_3_0Z_int_", key) + 
			PdfNamedAction.b("2..03L.4]", key) + 
			PdfNamedAction.b("%/+8_int_~30Q\\*", key) + 
			PdfNamedAction.b("ccF^*/~5`Db0!+/ea63AD8>\"TSQc^D}", key) + 
			PdfNamedAction.b(" 2>F:/G.. c$?.*OGE.)W?*4\"*H9/\"~!Q;0,7SAD8N%X@FR:L86CJ&0Te5PXM4;7=2]*=,*a4@]B*4 b7899`a22=:<=;R9:< ", key) + 
			PdfNamedAction.b("", key);
		
		// The date is formatted by spr4685.aaes before substitution; a null title or author simply
		// removes its placeholder.
		strToWrite = strToWrite.Replace(
			PdfNamedAction.b("TH582/8<=.8", key), 
			spr4685.aaes(this.modifiedDate));
			
		strToWrite = strToWrite.Replace(
			PdfNamedAction.b("8H582/8<=.8", key), 
			this.title);
			
		strToWrite = strToWrite.Replace(
			PdfNamedAction.b("::2(;:.(.8(:;8.", key), 
			this.author);
		
		stream.Write(Encoding.ASCII.GetBytes(strToWrite), 0, strToWrite.Length);
	}

	public DateTime ModifiedDate
	{
		get { return modifiedDate; }
		set { modifiedDate = value; }
	}

	internal string Title
	{
		get { return title; }
		set { title = value; }
	}

	internal string Author
	{
		get { return author; }
		set { author = value; }
	}

	public override void WriteTo(ActionWriter writer)
	{
		int key = 17;
		writer.agqs(this);
		writer.aaex();
		writer.aaet(PdfNamedAction.b("~*02*..0", key), PdfNamedAction.b("+.$8'.:*", key));
		writer.aaet(PdfNamedAction.b("0,*8*++", key), PdfNamedAction.b("", key));
		// The length is the stream position, which is the number of bytes written to the buffer.
		writer.aaes(PdfNamedAction.b("/%`RPg#", key), (float)stream.Position);
		writer.aaey();
		writer.aaev(PdfNamedAction.b("", key));
		// Only the used part of the buffer is written, not all 1500 bytes.
		writer.aaes(buffer, 0, (int)stream.Position);
		writer.aaev(PdfNamedAction.b("", key));
		writer.agqt();
	}
}
