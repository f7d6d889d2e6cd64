/*
 * Reads a set of resources from an XML stream into the relationship collection and writes them
 * back in the same shape. Each matching child element becomes a ResourceFile whose content stream
 * holds either the element's inner XML as text or base64-decoded bytes. Load fills Relationships()
 * through ReadItems before calling LoadRelationships, so that step sees every item. WriteTo emits
 * each resource as an element carrying its path and content type, inlining textual content after a
 * regex cleanup and base64-encoding the rest.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;

internal class StreamDocumentLoader : RelationshipPartBase
{

	//
	// Constructors
	//

	public StreamDocumentLoader() : base()
	{
	}

	public StreamDocumentLoader(string A_0)
	{
		// The file is opened read-only and closed once loading has finished.
		using (Stream stream = new FileStream(A_0, FileMode.Open, FileAccess.Read))
		{
			Load(stream);
		}
	}

	public StreamDocumentLoader(Stream A_0)
	{
		Load(A_0);
	}

	//
	// Methods
	//

	private void Load(Stream A_0)
	{
		ReadItems(A_0);
		LoadRelationships();
	}

	private void ReadItems(Stream A_0)
	{
		ContentReaderBase reader = new ContentReaderBase(A_0);
		// Non-matching children are skipped so only the expected elements become resources.
		while (reader.ReadInside(BookmarkStart.b("☯縱郳꒷", 6)))
		{
			if (reader.LocalName() != BookmarkStart.b("☯縱郳꒷", 6))
			{
				reader.Skip();
				continue;
			}

			ResourceFile _item = ReadItem(reader);
			Relationships().Add(_item);
		}
	}

	static private ResourceFile ReadItem(ContentReaderBase A_0)
	{
		string opt;
		string id = A_0.GetAttribute(BookmarkStart.b("☯縱郳꒷", 18), "");
		string name = A_0.GetAttribute(BookmarkStart.b("☯縱郳꒷", 18), "");
		// This attribute read's result is not kept.
		A_0.GetAttribute(BookmarkStart.b("☯縱郳꒷", 18), BookmarkStart.b("☯縱郳꒷", 18));

		ResourceFile _info = new ResourceFile(id, name);

		A_0.ReadInside(BookmarkStart.b("☯縱郳꒷", 18));
		if ((opt = A_0.LocalName()) != null)
		{
			if (opt == BookmarkStart.b("☯縱郳꒷", 18))
			{
				// Flush, not disposal, moves the text into the content stream, so that stream
				// stays open for later reads.
				StreamWriter sw = new StreamWriter(_info.ContentStream());
				A_0.ReadInside(BookmarkStart.b("☯縱郳꒷", 18));
				sw.Write(A_0.ReadInnerXml());
				sw.Flush();
			}
			else if (opt == BookmarkStart.b("☯縱郳꒷", 18))
			{
				string data = A_0.ReadText();
				// Base64 text is decoded to raw bytes and written as they are.
				var buff = Convert.FromBase64String(data);
				_info.ContentStream().Write(buff, 0, buff.Length);
			}
		}

		// Rewinding lets callers read the content from its start, since writing left the position
		// at the end.
		_info.ContentStream().Position = 0;

		return _info;
	}

	public override void WriteTo(Stream A_0)
	{
		AttributeWriter2 _writer = new AttributeWriter2(A_0, true);
		_writer.Options().SetIndent(true);
		_writer.Options().AddNamespace(BookmarkStart.b("☯縱郳ꑷ", 2), BookmarkStart.b("☯縱郳ꑷ", 2));
		_writer.WriteStartElement(BookmarkStart.b("☯縱郳ꑷ", 2));
		_writer.WriteAttribute(BookmarkStart.b("☯縱郳ꑷ", 2), BookmarkStart.b("☯縱郳ꑷ", 2));

		foreach (ResourceFile _info in Relationships())
		{
			// The stream is rewound because an earlier read may have left it at its end.
			_info.ContentStream().Position = 0;
			_writer.WriteStartElement(BookmarkStart.b("☯縱郳ꑷ", 2));
			_writer.WriteAttribute(BookmarkStart.b("☯縱郳ꑷ", 2), _info.FilePath());
			_writer.WriteAttribute(BookmarkStart.b("☯縱郳ꑷ", 2), _info.ContentType());
			// Content types ending with this suffix are written as cleaned text; all others as
			// base64 with an extra attribute.
			if (_info.ContentType().EndsWith(BookmarkStart.b("☯縱郳ꑷ", 2)))
			{
				var sr = new StreamReader(_info.ContentStream());
				String value = sr.ReadToEnd();
				var regex = new Regex(BookmarkStart.b("☯縱郳ꑷ", 2));
				// Every match of the pattern is removed from the text before it is written.
				value = regex.Replace(value, "");
				_writer.WriteStartElement(BookmarkStart.b("☯縱郳ꑷ", 2));
				_writer.WriteString(value);
				_writer.WriteEndElement();
			}
			else
			{
				_writer.WriteAttribute(BookmarkStart.b("☯縱郳ꑷ", 2), BookmarkStart.b("☯縱郳ꑷ", 2));
				_writer.WriteStartElement(BookmarkStart.b("☯縱郳ꑷ", 2));
				_writer.WriteBase64(_info.ContentStream());
				_writer.WriteEndElement();
			}
			_writer.WriteEndElement();
		}

		// Closing the writer completes the root element and the output.
		_writer.Close();
	}
}
