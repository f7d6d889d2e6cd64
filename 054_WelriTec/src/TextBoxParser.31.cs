/*
 * Turns parsed XML into document content: images are registered by key with shared entries and
 * reference counts, attribute values are gathered from an XML stream, matching names are assigned
 * to paragraph items, and any pending character format is moved onto a picture. RegisterImage
 * keeps a key-to-index cache in IndexCounts so that repeated keys reuse one entry in the
 * document's image collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

internal partial class TextBoxParser : IDisposable
{
	private bool RegisterImage(XmlParagraphItem item, string name)
	{
		ImageEntry image = null;
		bool startsWithPrefix = this.partName.StartsWith(BookmarkStart.b("", 19));
		string key = this.LookupValue(name, startsWithPrefix, false);
		// The first time a key is seen, its bytes are decoded and stored, and the returned index
		// is cached; if the data is null or empty, nothing is cached and the method returns false.
		if (!this.IndexCounts().ContainsKey(key))
		{
			byte[] data = this.DecodeImageData(key);
			if (data != null && data.Length > 0)
			{
				image = this.document.Images.frs(data);
				this.IndexCounts().Add(key, image.lqj());
			}
		}
		else
		{
			// For a key already cached, the existing entry is fetched by its stored index, and one
			// is added to the value read through lqo.
			image = this.document.Images.frr(this.IndexCounts()[key]);
			image.lqp(image.lqo() + 1);
		}
		// An existing mapping for the name is kept; a second registration under the same name does
		// not replace it.
		if (image != null && !item.yna().ContainsKey(name))
		{
			item.yna().Add(name, image);
		}
		return image != null;
	}

	private List<string> ReadAttributeValues(Stream stream)
	{
		// Rewinds the stream so reading always starts from the beginning.
		stream.Position = 0;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		List<string> values = new List<string>();
		bool added = false;
		do
		{
			added = false;
			reader.Read();
			string first = string.Empty;
			string second = string.Empty;
			string localName = reader.LocalName;
			int index;
			if (localName != null)
			{
				// The element-name table is built once and kept in a static field for later calls.
				if (LookupTables.ahsi == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(9);
					table.Add(BookmarkStart.b("", 6), 0);
					table.Add(BookmarkStart.b("", 6), 1);
					table.Add(BookmarkStart.b("", 6), 2);
					table.Add(BookmarkStart.b("", 6), 3);
					table.Add(BookmarkStart.b("", 6), 4);
					table.Add(BookmarkStart.b("", 6), 5);
					table.Add(BookmarkStart.b("", 6), 6);
					table.Add(BookmarkStart.b("", 6), 7);
					table.Add(BookmarkStart.b("", 6), 8);
					LookupTables.ahsi = table;
				}
				if (LookupTables.ahsi.TryGetValue(localName, out index))
				{
					switch (index)
					{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							second = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							break;
						case 7:
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							break;
						// This case adds up to four non-empty attributes directly and sets added,
						// so the shared step below does not add first again.
						case 8:
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							if (!string.IsNullOrEmpty(first))
							{
								values.Add(first);
							}
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							if (!string.IsNullOrEmpty(first))
							{
								values.Add(first);
							}
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							if (!string.IsNullOrEmpty(first))
							{
								values.Add(first);
							}
							first = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
							if (!string.IsNullOrEmpty(first))
							{
								values.Add(first);
							}
							added = true;
							break;
					}
				}
			}
			if (!string.IsNullOrEmpty(first) && !added)
			{
				values.Add(first);
			}
			if (!string.IsNullOrEmpty(second))
			{
				values.Add(second);
			}
		} while (!reader.EOF);
		return values;
	}

	private void AssignNames(XmlParagraphItem item, List<string> names)
	{
		int count = names.Count;
		for (int i = 0; i < count; i++)
		{
			string name = names[i];
			// Each match overwrites ymi, so the last matching name in the list wins.
			if (this.FlagMap().ContainsKey(name))
			{
				item.ymi = name;
			}
		}
	}

	private ParagraphBase ApplyPictureFormat(XmlReader reader, DocPicture picture)
	{
		if (this.characterFormat != null)
		{
			picture.CharacterFormat.ImportContainer(this.characterFormat);
		}
		// Clears the pending format after it is applied once, so it does not carry over to later
		// pictures.
		this.characterFormat = null;
		ReadAnchorPicture(reader, picture);
		return picture;
	}
}
