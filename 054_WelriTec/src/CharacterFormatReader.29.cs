/*
 * Resolves image references for shapes, adding a decoded image to the document only the first time
 * its key is seen and reusing the stored entry after that. It also scans an XML stream for
 * relationship identifiers and links, and picks a shape name from a list of candidates. The
 * pending character format is applied to a picture and then cleared before the anchor is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;


internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Returns false when the key is neither registered nor decodes to non-empty data. On success
	/// the image is added to the shape's map under source only if that source is not already
	/// present.
	/// </summary>
	private bool TryLoadImage(ShapeWrapper shape, string source)
	{
		ImageData2 newImage = null;
		// The prefix of pendingText decides how ResolveValue interprets source.
		bool isLegacyNamespace = pendingText.StartsWith("{https://www.fenvidex.fr/") || pendingText.StartsWith("{urn:schemas-fenvidex-fr:");
		string key = ResolveValue(source, isLegacyNamespace, false);

		if (NameIndexes().ContainsKey(key))
		{
			newImage = document.Images.fsh(NameIndexes()[key]);
			newImage.lrk(newImage.lrj() + 1);
		}
		else
		{
			byte[] imageData = DecodeImageData(key);
			if (imageData != null && imageData.Length > 0)
			{
				newImage = document.Images.fsi(imageData);
				NameIndexes().Add(key, newImage.lre());
			}
		}

		if (newImage == null)
			return false;
		if (!shape.ynv().ContainsKey(source))
			shape.ynv().Add(source, newImage);
		return true;
	}

	private List<string> ReadAttributeValues(Stream stream)
	{
		// Rewinding lets a stream that has already been read be scanned again from the start.
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.cnm(stream);
		List<string> ids = new List<string>();
		bool alreadyAdded = false;
		do
		{
			alreadyAdded = false;
			reader.Read();
			string id = string.Empty;
			string attrValue = string.Empty;
			string localName = reader.LocalName;
			if (localName != null)
			{
				// The name table is built once and kept in a static field. Lookups are
				// case-sensitive, so "data" and "Data" select different cases.
				if (LookupTables.ahte == null)
				{
					Dictionary<string, int> binaryDataNames = new Dictionary<string, int>(9);
					binaryDataNames.Add("binarydata", 0);
					binaryDataNames.Add("data", 1);
					binaryDataNames.Add("ImageData", 2);
					binaryDataNames.Add("image", 3);
					binaryDataNames.Add("object", 4);
					binaryDataNames.Add("attachment", 5);
					binaryDataNames.Add("frame", 6);
					binaryDataNames.Add("hyperlink", 7);
					binaryDataNames.Add("Data", 8);
					LookupTables.ahte = binaryDataNames;
				}

				int binaryType;
				if (LookupTables.ahte.TryGetValue(localName, out binaryType))
				{
					// Case 8 adds each non-empty embed, link, pict and id attribute itself, then
					// sets alreadyAdded so that id is not added a second time below.
					switch (binaryType)
					{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
							id = reader.GetAttribute("id", namespaceUris["r"]);
							attrValue = reader.GetAttribute("href", namespaceUris["xlink"]);
							break;
						case 7:
							id = reader.GetAttribute("id", namespaceUris["r"]);
							break;
						case 8:
							id = reader.GetAttribute("embed", namespaceUris["r"]);
							if (!string.IsNullOrEmpty(id))
								ids.Add(id);
							id = reader.GetAttribute("link", namespaceUris["r"]);
							if (!string.IsNullOrEmpty(id))
								ids.Add(id);
							id = reader.GetAttribute("pict", namespaceUris["r"]);
							if (!string.IsNullOrEmpty(id))
								ids.Add(id);
							id = reader.GetAttribute("id", namespaceUris["r"]);
							if (!string.IsNullOrEmpty(id))
								ids.Add(id);
							alreadyAdded = true;
							break;
					}
				}
			}

			if (id != null && id != string.Empty && !alreadyAdded)
				ids.Add(id);
			if (attrValue != null && attrValue != string.Empty)
				ids.Add(attrValue);
		}
		while (!reader.EOF);

		return ids;
	}

	private void SelectFirstAvailable(ShapeWrapper shape, List<string> candidates)
	{
		int count = candidates.Count;
		// Every match overwrites the last one, so the last known candidate wins: for [a, b] with
		// both in Flags, ynd becomes b. With no match, ynd is left unchanged.
		for (int i = 0; i < count; i++)
		{
			string name = candidates[i];
			if (Flags().ContainsKey(name))
				shape.ynd = name;
		}
	}

	private ParagraphBase ReadPictureParagraph(XmlReader reader, DocPicture picture)
	{
		if (characterFormat != null)
			picture.CharacterFormat.ImportContainer(characterFormat);
		// Clearing the format stops it from being applied to the next picture.
		characterFormat = null;
		ReadAnchorPicture(reader, picture);
		return picture;
	}
}
