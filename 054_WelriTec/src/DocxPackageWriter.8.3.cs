/*
 * Writes parts of a document package. Relationship entries built from image, entry, header and
 * string dictionaries go to a caller-supplied stream through WriteRelationship, while image bytes
 * and resource streams are stored as package entries through adis.afjq. Images are deduplicated by
 * a content hash kept in hyperlinkTargets, which persists across calls. Headers and footers are
 * taken from the admi() map in a fixed order of six types. The background writer emits nested
 * elements through writer, where each vcr opens an element that a later vcq closes.
 */
using System;
using System.IO;
using WelriTec;
using System.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using System.Collections.Generic;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class DocxPackageWriter : IDisposable {
	/// <summary>
	/// A null dictionary writes nothing; a null image inside it still gets a relationship entry but
	/// no stored bytes.
	/// </summary>
	private void WriteEntries(MemoryStream stream, Dictionary<string, BlipImage> images) {
		if (images == null) {
			return;
		}
		// Created lazily and kept on the instance, so a later call with the same image bytes
		// reuses the path recorded earlier.
		if (hyperlinkTargets == null) {
			hyperlinkTargets = new Dictionary<string, string>();
		}
		string path = string.Empty;
		foreach (string key in images.Keys)
		{
			BlipImage image = images[key];
			if (image == null) {
				path = "";
				WriteRelationship(stream, key, "", path.Replace("rId", ""));
				continue;
			}
			// The hash of the image bytes is the deduplication key, so the first key that carries
			// given bytes fixes their path and later keys share it.
			string hash = ContentHasher.aeoy(image.hrw());
			if (hyperlinkTargets.ContainsKey(hash)) {
				path = hyperlinkTargets[hash];
			} else if (image.hrw() != null) {
				string folder = "";
				// The entry name comes from the relationship key with "rId" removed, so "rId7"
				// gives "7".
				string name = key.Replace("rId", "");
				string extension = image.hsa() ? "" : "";
				path = folder + name + extension;
				hyperlinkTargets.Add(hash, path);
				// A result of -1 from afjo is treated as the entry not existing yet, so identical
				// bytes are stored only once.
				if (adis.afjo(path.Replace("rId", "")) == -1) {
					adis.afjq(path, new MemoryStream(image.hrw()), false, FileAttributes.Archive);
				}
			}
			WriteRelationship(stream, key, "", path.Replace("rId", ""));
		}
	}
	/// <summary>
	/// The outer key becomes the relationship id, and the inner entry's Key and Value, cast to
	/// string, supply the other two arguments.
	/// </summary>
	private void WriteEntries(MemoryStream stream, Dictionary<string, DictionaryEntry> elements) {
		if (elements.Count != 0) {
			string value = string.Empty;
			string name = string.Empty;
			foreach (string key in elements.Keys)
			{
				DictionaryEntry dictionaryEntry = elements[key];
				name = (string)dictionaryEntry.Key;
				value = (string)dictionaryEntry.Value;
				WriteRelationship(stream, key, name, value);
			}
		}
	}
	/// <summary>
	/// A null or empty dictionary writes nothing; each value is written with the same fixed second
	/// argument.
	/// </summary>
	private void WriteEntries(MemoryStream stream, Dictionary<string, string> headers) {
		if (headers != null && headers.Count > 0) {
			foreach (string key in headers.Keys)
			{
				string value = headers[key];
				WriteRelationship(stream, key, "rId23", value);
			}
		}
	}
	/// <summary>
	/// Each resource stream is stored under its key with a fixed prefix added in front.
	/// </summary>
	private void WriteEmbeddedFiles(Dictionary<string, Stream> resources) {
		if (resources.Count > 0) {
			string name = null;
			foreach (KeyValuePair<string, Stream> resource in resources)
			{
				name = "background.xml" + resource.Key;
				adis.afjq(name, resource.Value, false, FileAttributes.Archive);
			}
		}
	}
	/// <summary>
	/// Relationships are written in this order; any type without entries in admi() is skipped.
	/// </summary>
	private void WriteHeaderFooters(MemoryStream stream) {
		WriteHeaderFooter(HeaderFooterType.FooterEven, stream);
		WriteHeaderFooter(HeaderFooterType.HeaderEven, stream);
		WriteHeaderFooter(HeaderFooterType.FooterFirstPage, stream);
		WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, stream);
		WriteHeaderFooter(HeaderFooterType.FooterOdd, stream);
		WriteHeaderFooter(HeaderFooterType.HeaderOdd, stream);
	}
	private void WriteHeaderFooter(HeaderFooterType type, MemoryStream stream) {
		string value = string.Empty;
		string empty = string.Empty;
		if (!admi().ContainsKey(type)) {
			return;
		}
		Dictionary<string, HeaderFooter> dictionary = admi()[type];
		foreach (string key in dictionary.Keys)
		{
			// The default branch catches all three footer types and gives a w:ftr root, while the
			// three header types give w:hdr; the key with "rId" removed is appended inside the
			// opening tag.
			switch (type) {
			default:
				value = "<w:ftr xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:v=\"urn:schemas-microsoft-com:vml\"" + key.Replace("rId", "") + ">";
				empty = "</w:ftr>";
				break;
			case HeaderFooterType.HeaderEven:
			case HeaderFooterType.HeaderFirstPage:
			case HeaderFooterType.HeaderOdd:
				value = "<w:hdr xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:w14=\"http://schemas.microsoft.com/office/word/2010/wordml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:v=\"urn:schemas-microsoft-com:vml\"" + key.Replace("rId", "") + ">";
				empty = "</w:hdr>";
				break;
			}
			// The closing tag goes in as the second argument and the opening tag as the third.
			WriteRelationship(stream, key, empty, value);
		}
	}
	private void WriteBackground(WelriTec.Background background) {
		// Returning before the outer element is opened keeps every vcr matched by a vcq.
		if (background.Type == BackgroundType.NoBackground) {
			return;
		}
		writer.vcr("", namespaceMap[""]);
		switch (background.Type) {
		case BackgroundType.Color:
			writer.vcq("", namespaceMap[""], ColorToHex(background.Color));
			break;
		case BackgroundType.Gradient: {
			BackgroundGradient gradient = background.Gradient;
			writer.vcq("", namespaceMap[""], ColorToHex(gradient.Color1));
			WriteGradient(gradient);
			break;
		}
		case BackgroundType.Picture:
		case BackgroundType.Texture:
			// Picture or texture backgrounds without image bytes emit only the outer element.
			if (background.ImageBytes != null) {
				writer.vcq("", namespaceMap[""], ColorToHex(background.Color));
				writer.vcr("", namespaceMap[""]);
				if (background.FillType != BackgroundFillType.msofillPicture) {
					writer.vco("", ColorToHex(background.Color));
				}
				writer.vcr("", namespaceMap[""]);
				// The bytes are loaded into a DocPicture so its image record can be registered,
				// and the returned key is written as an attribute.
				WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(background.Document);
				docPicture.LoadImage(background.ImageBytes);
				TrackPictureType(docPicture);
				string id = GetOrAddPictureKey(adnt(), docPicture.ImageRecord);
				writer.vcq("", namespaceMap[""], id);
				writer.vcq("", namespaceMap[""], background.FillBlipName);
				writer.vco("", "" + ColorToHex(background.Gradient.Color2));
				if (background.FillType == BackgroundFillType.msofillPattern) {
					writer.vco("", "");
				} else {
					writer.vco("", background.Type == BackgroundType.Picture ? "" : "");
				}
				// These two calls close the two inner elements opened before the picture was
				// loaded.
				writer.vcq();
				writer.vcq();
			}
			break;
		}
		writer.vcq();
	}
	/// <summary>
	/// Opens two nested elements, writes Color1 only when it is not white, then delegates stops and
	/// settings before closing both.
	/// </summary>
	private void WriteGradient(BackgroundGradient gradient) {
		writer.vcr("", namespaceMap[""]);
		if (gradient.Color1 != Color.White) {
			writer.vco("", "" + ColorToHex(gradient.Color1));
		}
		writer.vcr("", namespaceMap[""]);
		WriteGradientColors(gradient);
		WriteBackgroundGradient(gradient);
		writer.vcq();
		writer.vcq();
	}
}
