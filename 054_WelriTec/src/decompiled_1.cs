using System;
using System.IO;
using System.Text;
using WelriTec;

internal class DocumentWriter : AttributeSink
{
	internal DocumentWriter(BookmarkRecord record, bool ownsStream)
		: base((Stream)record.dhp(), (Encoding)new UTF8Encoding(encoderShouldEmitUTF8Identifier: false), ownsStream, false)
	{
	}

	internal void WriteTitleBlock()
	{
		int num = 11;
		jhl(BookmarkStart.b("", num));
		WriteDocumentProperties();
	}

	internal void WriteSummary()
	{
		int num = 1;
		jhl(BookmarkStart.b("", num));
		WriteDocumentProperties();
	}

	internal void WriteDetailsBlock()
	{
		int num = 9;
		jhl(BookmarkStart.b("", num));
		WriteRootAttributes();
	}

	internal void WriteFooterBlock()
	{
		int num = 3;
		jhl(BookmarkStart.b("", num));
		WriteNamespaceAttributes();
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
	}

	internal void WriteNotes()
	{
		int num = 14;
		jhl(BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
	}

	private void WriteDocumentProperties()
	{
		int num = 15;
		WriteRootAttributes();
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
	}

	private void WriteRootAttributes()
	{
		int num = 0;
		WriteNamespaceAttributes();
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
	}

	private void WriteNamespaceAttributes()
	{
		int num = 11;
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
		jhs(BookmarkStart.b("", num), BookmarkStart.b("", num));
	}

	internal void WriteSignature(string value)
	{
		int num = 17;
		jhs(string.Format(BookmarkStart.b("", num), value));
	}

	internal void WriteHeading(string text)
	{
		int num = 6;
		jhs(string.Format(BookmarkStart.b("", num), text));
	}

	internal void WriteKeyValue(string key, string value)
	{
		int num = 11;
		if (value != null)
		{
			jhu(string.Format(BookmarkStart.b("", num), key, value.Replace(BookmarkStart.b("", num), "")));
		}
	}

	internal void WriteSignature(string key, string value)
	{
		int num = 10;
		WriteKeyValue(key, value);
		jhs(BookmarkStart.b("", num));
	}

	internal void WriteFileEntries(string path)
	{
		string text = UnitConverter4.nuj(path);
		string text2 = UnitConverter4.nui(path);
		pvq(BookmarkStart.b("", 2), text);
		if (text2 != text)
		{
			pvq(BookmarkStart.b("", 2), text2);
		}
	}
}
internal class SectionWriter2 : Bounds
{
}
internal class StyleSet
{
	private BorderFormat2 header;

	private BorderFormat2 footer;

	private BorderFormat2 body;

	private BorderFormat2 sidebar;

	internal BorderFormat2 Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal BorderFormat2 Footer
	{
		get
		{
			return footer;
		}
		set
		{
			footer = value;
		}
	}

	internal BorderFormat2 Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	internal BorderFormat2 Sidebar
	{
		get
		{
			return sidebar;
		}
		set
		{
			sidebar = value;
		}
	}
}
