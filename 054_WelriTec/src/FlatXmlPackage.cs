/*
 * Reads and writes a package kept as one XML document in which each part sits in its own element.
 * Load first collects every part element into EmbeddedFile objects, keeping XML content as text
 * and decoding base64 content to bytes, then calls ParseParts on the result. LoadFromStream goes
 * the other way and writes all parts to the given stream, inlining XML parts and base64-encoding
 * the rest.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using WelriTec;

internal class FlatXmlPackage : StreamLoader
{
	public FlatXmlPackage()
	{
	}

	public FlatXmlPackage(string path)
	{
		// The file is opened read-only and is closed when Load returns or throws.
		using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			Load(stream);
		}
	}

	public FlatXmlPackage(Stream stream)
	{
		Load(stream);
	}

	private void Load(Stream stream)
	{
		// Parsing runs only after every part has been read into Parts().
		ReadParts(stream);
		ParseParts();
	}

	private void ReadParts(Stream stream)
	{
		int num = 7;
		ContentReader reader = new ContentReader(stream);
		while (reader.ReadToElement(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", num)))
		{
			// Elements whose name does not match are skipped together with their content.
			if (reader.Name() != BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", num))
			{
				reader.Skip();
			}
			else
			{
				EmbeddedFile item = ReadPart(reader);
				Parts().Add(item);
			}
		}
	}

	private static EmbeddedFile ReadPart(ContentReader reader)
	{
		string text = reader.ReadAttribute(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8), "");
		string contentType = reader.ReadAttribute(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8), "");
		// The value of this third attribute is discarded.
		reader.ReadAttribute(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8), BookmarkStart.b("\ue937\uf5ae\u1478\u30fc\u1d56\uca15\u1d4b\u18c6\ua9db\u0211\ueb1a\ufc36\u5513\ua5bb\u499c\uc68c\ua4b8\u59cb\uf1d3", 8));
		EmbeddedFile embeddedFile = new EmbeddedFile(text, contentType);
		reader.ReadToElement(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8));
		text = reader.Name();
		// When no element follows, Name() is null, the part is kept, and nothing is written to its
		// data.
		if (text != null)
		{
			if (text == BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8))
			{
				// The writer is flushed rather than disposed, because disposing it would also
				// close the part's Data stream.
				StreamWriter streamWriter = new StreamWriter(embeddedFile.Data());
				reader.ReadToElement(BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8));
				streamWriter.Write(reader.ReadInnerXml());
				streamWriter.Flush();
			}
			else if (text == BookmarkStart.b("\ue98b\uf539\u145b\u3077\u1dbb\ucabc\u1dd6\u1963\ua96e\u02c7\ueb97\ufc0d\u5509\ua531\u4937\uc63b\ua413\u55fb\uf186", 8))
			{
				string encoded = reader.ReadString();
				// FromBase64String throws FormatException on text that is not valid base64, which
				// ends the whole load.
				byte[] bytes = Convert.FromBase64String(encoded);
				embeddedFile.Data().Write(bytes, 0, bytes.Length);
			}
		}
		// The stream is rewound so later readers of the part start at its first byte.
		embeddedFile.Data().Position = 0L;
		return embeddedFile;
	}

	public override void LoadFromStream(Stream stream)
	{
		PackageWriter packageWriter = new PackageWriter(stream, true);
		packageWriter.Writer().WriteStartDocument(true);
		packageWriter.Writer().WriteProcessingInstruction(BookmarkStart.b("\ue962\uf5b0\u1450\u3021\u1dfe\uca3f\u1da6\u19e6\ua97f\u0257\ueb10\ufc06\u5560\ua5ed\u4902\uc647\ua48a\u55e0\uf110", 18), BookmarkStart.b("\ue8a8\uf466\u141a\u303a\u1de4\uca26\u1ddd\u198b\ua975\u0225\ueb51\ufc6f\u5569\ua5bb\u4915\uc654\ua4e7\u59f7\uf137", 18));
		packageWriter.WriteStartElement(BookmarkStart.b("\ue962\uf5b0\u1450\u3021\u1dfe\uca3f\u1da6\u19e6\ua97f\u0257\ueb10\ufc06\u5560\ua5ed\u4902\uc647\ua48a\u55e0\uf110", 18));
		packageWriter.WriteAttribute(BookmarkStart.b("\ue97b\uf5ae\u1450\u3017\u1dff\uca20\u1def", 18), BookmarkStart.b("\ue962\uf5a1\u1469\u3021\u1dff\uca20\u1def", 18));
		// The explicit cast in foreach throws InvalidCastException for any item that is not an
		// EmbeddedFile.
		foreach (EmbeddedFile item in (IEnumerable)Parts())
		{
			// The position is reset because an earlier read, such as a previous save, may have
			// left the stream at its end.
			item.Data().Position = 0L;
			packageWriter.WriteStartElement(BookmarkStart.b("\ue97b\uf5ae\u1428\u3017\u1dfe\uca3f\u1dc3", 18));
			packageWriter.WriteAttribute(BookmarkStart.b("\ue962\uf5b0\u145b\u301b\u1df9", 18), item.Name());
			packageWriter.WriteAttribute(BookmarkStart.b("\ue962\uf5b0\u145b\u301b\u1df9", 18), item.ContentType());
			if (item.ContentType().EndsWith(BookmarkStart.b("\ue99f\uf565\u1451\u306c\u1dd8\uca12\u1dca\u1920\ua9b4\u024b\ueb6a\ufc22\u5554\ua5a8\u4907\uc64a\ua488\u55fd", 18)))
			{
				StreamReader streamReader = new StreamReader(item.Data());
				string text = streamReader.ReadToEnd();
				Regex regex = new Regex(BookmarkStart.b("\ue99f\uf565\u1451\u306c\u1dd8\uca12\u1dca\u1920\ua9b4\u024b\ueb6a\ufc22\u5554\ua5a8\u4907\uc64a\ua488\u55fd\u09fa\u5530\ua5bb\u4920\uc654\ua4e9\u5902\uf109\u0216\u2006\u2036\u2437\u2423\u23a7\u1d8b\uca6f\u1db9\u1920\ua97b\u0239\ueb7b\ufc10\u5556\ua51e\u49df\uc609\ua435\u58d0\uf160", 18));
				// Matches of the pattern are removed before the text is written raw, meaning
				// unescaped, so what remains must be well-formed markup.
				text = regex.Replace(text, "");
				packageWriter.WriteStartElement(BookmarkStart.b("\ue98b\uf540\u145b\u3031\u1dfe\uca3f\u1dc3", 18));
				packageWriter.WriteRaw(text);
				packageWriter.WriteEndElement();
			}
			else
			{
				// This attribute must be written before the child element starts, since XML
				// attributes cannot follow element content.
				packageWriter.WriteAttribute(BookmarkStart.b("\ue97b\uf5ae\u1450\u3017\u1dff\uca20\u1def", 18), BookmarkStart.b("\ue6f9\uf607\u1478\u3033\u1dfe\uca26\u19d9\u19c3\ua949\u02ca\ueb4f\ufc2f\u5542\ua5b0\u4945\uc65c\ua5c0\u5930\uf142\u0219\u2030\u2529\u2529\u2531", 18));
				packageWriter.WriteStartElement(BookmarkStart.b("\ue97b\uf5ae\u1450\u3017\u1dff\uca20\u1def", 18));
				packageWriter.WriteBase64(item.Data());
				packageWriter.WriteEndElement();
			}
			packageWriter.WriteEndElement();
		}
		packageWriter.Close();
	}
}
