/*
 * Builds a document in the export's stream and keeps a header, a font table and a color table as
 * instance state. The Write methods emit fixed fragments and the table entries. When a font or
 * color that is not yet in its table is requested, a new entry is added. Its text, encoded with
 * the export's current encoding, is then spliced into the already-written stream by InsertBytes at
 * an offset built from the header and table values. The entry's index is then formatted for use by
 * the caller.
 */
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.Common;
using Spire.DataExport.RTF;
using System.Drawing;
using System.IO;

internal class RtfDocumentWriter : sprgs
{
	public RtfDocumentWriter(ExportBase export, Stream stream, TextWriter writer) : base(export, stream, writer)
	{
	}

	public void WriteDocumentStart()
	{
		this.g(HyperlinksCollectionEditor.b("", 13));
	}

	public void WriteGroupStart()
	{
		int num = 9;
		this.g(HyperlinksCollectionEditor.b("", num));
	}

	public void WriteDocumentEnd()
	{
		this.h(HyperlinksCollectionEditor.b("", 17));
	}

	public void WriteHeaderInfo()
	{
		int num = 19;
		this.g(string.Format(HyperlinksCollectionEditor.b("", num), this.header.a()));
		this.g(string.Format(HyperlinksCollectionEditor.b("", num), this.header.c()));
		this.g(string.Format(HyperlinksCollectionEditor.b("", num), this.header.f()));
		this.h(string.Format(HyperlinksCollectionEditor.b("", num), this.header.d()));
	}

	public void WriteFontTable()
	{
		int num = 9;
		this.g(HyperlinksCollectionEditor.b("", num));
		// Entries are emitted in table order, each as its e() text, between two fragments fetched
		// with the same key.
		foreach (sprh0 font in this.fontTable)
		{
			this.g(font.e());
		}
		this.h(HyperlinksCollectionEditor.b("", num));
	}

	public void WriteColorTable()
	{
		int num = 1;
		this.g(HyperlinksCollectionEditor.b("", num));
		foreach (sprw color in this.colorTable)
		{
			this.g(color.f());
		}
		this.h(HyperlinksCollectionEditor.b("", num));
	}

	public void AddFont(sprh0 font)
	{
		this.fontTable.a(font);
	}

	public void AddColor(sprw color)
	{
		this.colorTable.a(color);
	}

	/// <summary>
	/// Looks the font up by name and, when it is absent, adds a new entry and splices it in one
	/// byte before the computed offset. The result joins the index with the size doubled, so a 10.5
	/// point font gives 21. It is always assigned to result but passed to h only when write is
	/// true.
	/// </summary>
	public void FormatFont(Font font, bool write, ref string result)
	{
		int num = 5;
		int index = this.fontTable.a(font.Name);
		if (index == -1)
		{
			int position = this.header.b() + this.fontTable.a();
			sprh0 entry = new sprh0(this.fontTable.c(), HyperlinksCollectionEditor.b("", num), font.Name);
			this.AddFont(entry);
			byte[] bytes = ((TextExport)this.n()).CurrentEncoding.GetBytes(entry.e());
			this.InsertBytes(position - 1, bytes, bytes.Length);
			index = entry.d();
		}
		result = string.Format(HyperlinksCollectionEditor.b("", num), index) + string.Format(HyperlinksCollectionEditor.b("", num), font.Size * 2f);
		if (write)
		{
			this.h(result);
		}
	}

	/// <summary>
	/// Uses the same lookup and insertion as FormatFont, but inserts at the computed offset itself
	/// and returns only the formatted index.
	/// </summary>
	public string GetFontIndex(Font font, bool write)
	{
		string result = string.Empty;
		int index = this.fontTable.a(font.Name);
		if (index == -1)
		{
			int position = this.header.b() + this.fontTable.a();
			sprh0 entry = new sprh0(this.fontTable.c(), HyperlinksCollectionEditor.b("", 7), font.Name);
			this.AddFont(entry);
			byte[] bytes = ((TextExport)this.n()).CurrentEncoding.GetBytes(entry.e());
			this.InsertBytes(position, bytes, bytes.Length);
			index = entry.d();
		}
		result = string.Format(HyperlinksCollectionEditor.b("", 7), index);
		return result;
	}

	public string GetColorIndex(Color color, RtfColorType colorType)
	{
		string format;
		// Text, Background and Highlight each pick a format. Any other type leaves it empty, so
		// the method returns an empty string while a missing color is still added.
		if (colorType != RtfColorType.Text)
		{
			if (colorType != RtfColorType.Background)
			{
				if (colorType != RtfColorType.Highlight)
				{
					format = string.Empty;
				}
				else
				{
					format = HyperlinksCollectionEditor.b("", 13);
				}
			}
			else
			{
				format = HyperlinksCollectionEditor.b("", 13);
			}
		}
		else
		{
			format = HyperlinksCollectionEditor.b("", 13);
		}
		int index = this.colorTable.a(color);
		if (index == -1)
		{
			// The offset is computed before the entry is added and sums the header, font table and
			// color table values.
			int position = this.header.b() + this.fontTable.a() + this.colorTable.a();
			sprw entry = new sprw(color);
			this.AddColor(entry);
			byte[] bytes = ((TextExport)this.n()).CurrentEncoding.GetBytes(entry.f());
			this.InsertBytes(position, bytes, bytes.Length);
			index = this.colorTable.c();
		}
		return string.Format(format, index);
	}

	/// <summary>
	/// Shifts everything from position to the end forward by count bytes: the tail is buffered,
	/// data is written at position, and the tail follows it, leaving the stream at its new end.
	/// Position must lie between zero and the stream length, or the buffer length goes negative.
	/// </summary>
	public void InsertBytes(int position, byte[] data, int count)
	{
		int length = (int)(this.o().Length - position);
		byte[] array = new byte[length];
		this.o().Position = position;
		this.o().Read(array, 0, length);
		this.o().Position = position;
		this.o().Write(data, 0, count);
		this.o().Write(array, 0, length);
	}

	/// <summary>
	/// Left, Center and Right each map to a looked-up string, and any other value gives an empty
	/// string.
	/// </summary>
	public override string a(ColumAlign align)
	{
		string result;
		switch (align)
		{
		case ColumAlign.Left:
			result = HyperlinksCollectionEditor.b("", 16);
			break;
		case ColumAlign.Center:
			result = HyperlinksCollectionEditor.b("", 16);
			break;
		case ColumAlign.Right:
			result = HyperlinksCollectionEditor.b("", 16);
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	public spram Header
	{
		get
		{
			return this.header;
		}
		set
		{
			// Null and the current instance are ignored, so the header can never be cleared
			// through this setter.
			if (value != null && value != this.header)
			{
				this.header = value;
			}
		}
	}

	private spram header = new spram();

	private sprbb fontTable = new sprbb();

	private sprdx colorTable = new sprdx();
}
