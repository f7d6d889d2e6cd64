/*
 * Builds the embedded-object payload and related strings for DOCX export of OLE objects.
 * GetObjectStream picks a stream for each object type: wrapped native bytes for the listed
 * document types, otherwise a new compound storage filled with streams copied from the object's
 * container. BuildStorageStream and FindStorageClassId find the object's substorage by the same
 * rule, a fixed prefix plus OleStorageName. Other helpers turn a ProgID into a generated name,
 * build a size style for inline pictures, and read a value from XML before handing it to
 * InitializeTokens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Picks the payload for each type. The listed document types get NativeData wrapped in a
	/// MemoryStream. The remaining types, and any type not listed, get a rebuilt compound storage.
	/// An Undefined object returns docOleObj.yt unchanged when it is non-null.
	/// </summary>
	private Stream GetObjectStream(DocOleObject docOleObj)
	{
		switch (docOleObj.OleObjectType)
		{
			case OleObjectType.Undefined:
				{
					if (docOleObj.yt != null)
					{
						return docOleObj.yt;
					}
					return BuildStorageStream(docOleObj);
				}
			// These types never use NativeData; their streams are always copied out of the
			// container's substorage.
			case OleObjectType.AdobeAcrobatDocument:
			case OleObjectType.BitmapImage:
			case OleObjectType.MediaClip:
			case OleObjectType.Equation:
			case OleObjectType.GraphChart:
			case OleObjectType.PowerPoint_97_2003_Slide:
				return BuildStorageStream(docOleObj);
			case OleObjectType.Excel_97_2003_Worksheet:
			case OleObjectType.ExcelBinaryWorksheet:
			case OleObjectType.ExcelChart:
			case OleObjectType.ExcelMacroWorksheet:
			case OleObjectType.ExcelWorksheet:
			case OleObjectType.PowerPoint_97_2003_Presentation:
			case OleObjectType.PowerPointMacroPresentation:
			case OleObjectType.PowerPointMacroSlide:
			case OleObjectType.PowerPointPresentation:
			case OleObjectType.PowerPointSlide:
			case OleObjectType.Word_97_2003_Document:
			case OleObjectType.WordDocument:
			case OleObjectType.WordMacroDocument:
			case OleObjectType.VisioDrawing_2013:
				// A null NativeData makes the MemoryStream constructor throw
				// ArgumentNullException.
				return new MemoryStream(docOleObj.NativeData);
		}

		return BuildStorageStream(docOleObj);
	}

	/// <summary>
	/// Copies every stream of the object's substorage into a new storage, then writes that storage
	/// into a fresh MemoryStream that the caller owns.
	/// </summary>
	private Stream BuildStorageStream(DocOleObject docOleObj)
	{
		// A container left at its end, for example by an earlier read, is rewound to 0 so the
		// storage can be parsed from the start. A container at any other position is read from
		// where it stands.
		if (docOleObj.Container.Position == docOleObj.Container.Length)
		{
			docOleObj.Container.Position = 0L;
		}

		CompoundStorage source = new CompoundStorage(docOleObj.Container);
		CompoundStorage2 sourceStorage = source.__n5feceb66ffc86f38d952786c().__nef2d127de37b942baad06145(BookmarkStart.b("", 5) + docOleObj.OleStorageName);

		CompoundStorage target;
		// Undefined objects keep the class id recorded in the source storage. Typed objects get a
		// target named after the substorage and the class id mapped from their type.
		if (docOleObj.OleObjectType == OleObjectType.Undefined)
		{
			target = new CompoundStorage();
			target.__n6b86b273ff34fce19d6b804e().acet()[0].fsg(FindStorageClassId(source, docOleObj));
		}
		else
		{
			target = new CompoundStorage(BookmarkStart.b("", 5) + docOleObj.OleStorageName, true);
			target.__n6b86b273ff34fce19d6b804e().acet()[0].fsg(OleObjectMapper.GetOleObjectClassId(docOleObj.OleObjectType));
		}

		// For each entry, a stream with the same name is created in target and the source stream
		// is copied into it. Both streams are closed and disposed before the next entry.
		int count = sourceStorage.__n6b86b273ff34fce19d6b804e().Length;
		for (int i = 0; i < count; i++)
		{
			NamedStream targetStream = target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(sourceStorage.__n6b86b273ff34fce19d6b804e()[i]);
			NamedStream sourceStream = sourceStorage.__n6b86b273ff34fce19d6b804e(sourceStorage.__n6b86b273ff34fce19d6b804e()[i]);
			sourceStream.__n5feceb66ffc86f38d952786c(targetStream);
			sourceStream.Close();
			sourceStream.Dispose();
			targetStream.Close();
			targetStream.Dispose();
		}

		// source is disposed only after all copies finish, because sourceStorage reads through it.
		// target is written to result before it is disposed.
		source.Dispose();
		MemoryStream result = new MemoryStream();
		target.__n5feceb66ffc86f38d952786c((Stream)result);
		target.Dispose();
		return result;
	}

	/// <summary>
	/// Starts from the class id mapped from the type. It is replaced by the class id of the first
	/// root entry whose name equals the prefixed storage name; with no match, the mapped id is
	/// returned.
	/// </summary>
	private Guid FindStorageClassId(CompoundStorage storage, DocOleObject docOleObj)
	{
		Guid classId = OleObjectMapper.GetOleObjectClassId(docOleObj.OleObjectType);
		foreach (StorageItem item in storage.__n6b86b273ff34fce19d6b804e().acet())
		{
			if (item.fsg() == BookmarkStart.b("", 5) + docOleObj.OleStorageName)
			{
				classId = item.fsp();
				break;
			}
		}
		return classId;
	}

	/// <summary>
	/// Makes three call sequences on writer, each with the same prefix and namespaceMap entry; only
	/// the third passes EscapeMarker before the name.
	/// </summary>
	private void WriteObjectElement()
	{
		writer.aexu(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
		writer.aext(BookmarkStart.b("", 17));
		writer.aexs();
		writer.aexu(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
		writer.aext(BookmarkStart.b("", 17));
		writer.aexs();
		writer.aexu(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
		writer.aext(EscapeMarker + BookmarkStart.b("", 17));
		writer.aexs();
	}

	/// <summary>
	/// Maps the type's ProgID to an index in a shared 14-key table and returns the next
	/// NextSequence() value between a prefix and suffix chosen by that index. A null or unknown
	/// ProgID keeps index -1 and takes the default branch. Every call advances the sequence once.
	/// </summary>
	private string GetProgIdForType(OleObjectType type)
	{
		string progId = OleObjectMapper.GetOleObjectProgId(type, false);
		int index = -1;
		if (progId != null)
		{
			// The table is built on first use and cached in LookupTables.ahot for later calls; Add
			// throws ArgumentException on a duplicate key.
			if (LookupTables.ahot == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(14);
				table.Add(BookmarkStart.b("", 19), 0);
				table.Add(BookmarkStart.b("", 19), 1);
				table.Add(BookmarkStart.b("", 19), 2);
				table.Add(BookmarkStart.b("", 19), 3);
				table.Add(BookmarkStart.b("", 19), 4);
				table.Add(BookmarkStart.b("", 19), 5);
				table.Add(BookmarkStart.b("", 19), 6);
				table.Add(BookmarkStart.b("", 19), 7);
				table.Add(BookmarkStart.b("", 19), 8);
				table.Add(BookmarkStart.b("", 19), 9);
				table.Add(BookmarkStart.b("", 19), 10);
				table.Add(BookmarkStart.b("", 19), 11);
				table.Add(BookmarkStart.b("", 19), 12);
				table.Add(BookmarkStart.b("", 19), 13);
				LookupTables.ahot = table;
			}
			if (!LookupTables.ahot.TryGetValue(progId, out index))
			{
				index = -1;
			}
		}

		switch (index)
		{
			case 0:
			case 1:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 2:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 3:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 4:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 5:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 6:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 7:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 8:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 9:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 10:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 11:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 12:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			case 13:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
			default:
				return BookmarkStart.b("", 19) + NextSequence().ToString() + BookmarkStart.b("", 19);
		}
	}

	/// <summary>
	/// Uses the same lookup with a 10-key table cached in LookupTables.ahou. Indices 0 through 9
	/// take the first return; anything else, including a null ProgID, takes the second.
	/// </summary>
	private string GetOleTypeName(OleObjectType type)
	{
		string progId = OleObjectMapper.GetOleObjectProgId(type, false);
		int index = -1;
		if (progId != null)
		{
			if (LookupTables.ahou == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(10);
				table.Add(BookmarkStart.b("", 4), 0);
				table.Add(BookmarkStart.b("", 4), 1);
				table.Add(BookmarkStart.b("", 4), 2);
				table.Add(BookmarkStart.b("", 4), 3);
				table.Add(BookmarkStart.b("", 4), 4);
				table.Add(BookmarkStart.b("", 4), 5);
				table.Add(BookmarkStart.b("", 4), 6);
				table.Add(BookmarkStart.b("", 4), 7);
				table.Add(BookmarkStart.b("", 4), 8);
				table.Add(BookmarkStart.b("", 4), 9);
				LookupTables.ahou = table;
			}
			if (!LookupTables.ahou.TryGetValue(progId, out index))
			{
				index = -1;
			}
		}

		if (index >= 0 && index <= 9)
		{
			return BookmarkStart.b("", 4);
		}
		return BookmarkStart.b("", 4);
	}

	/// <summary>
	/// Inline pictures get a style built from their scaled size; for example, Width 200 with
	/// WidthScale 50 gives 200 * 50 / 100 = 100. Other wrapping styles defer to GetPictureLayout.
	/// </summary>
	private string BuildPictureStyle(DocPicture picture)
	{
		if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			string style = string.Empty;
			float size = picture.Width * picture.WidthScale / 100f;
			// float.ToString() follows the current culture, and Replace rewrites part of that text
			// before it goes between the fixed pieces.
			style = BookmarkStart.b("", 5) + size.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
			style += BookmarkStart.b("", 5);
			size = picture.Height * picture.HeightScale / 100f;
			style = style + BookmarkStart.b("", 5) + size.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
			return style;
		}
		return GetPictureLayout(picture);
	}

	/// <summary>
	/// Reads one attribute from a child of node and passes its value to InitializeTokens. A missing
	/// attribute leaves the tokens untouched.
	/// </summary>
	private void ProcessXmlAttribute(XmlNode node)
	{
		XmlNode child = XmlNodeHelper.xik(node, BookmarkStart.b("", 2));
		if (node == null)
		{
			return;
		}
		XmlAttribute xmlAtt = child.Attributes[BookmarkStart.b("", 2)];
		if (xmlAtt != null)
		{
			InitializeTokens(xmlAtt.Value);
		}
	}

	/// <summary>
	/// Moves the reader to the first matching element in the mapped namespace. If none is found,
	/// LocalName does not match and the method returns; a missing attribute also returns.
	/// </summary>
	private void ProcessXmlStream(Stream stream)
	{
		XmlReader xmlReader = XmlReaderFactory.cmi(stream);
		xmlReader.ReadToFollowing(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
		if (xmlReader.LocalName != BookmarkStart.b("", 10))
		{
			return;
		}
		string value = xmlReader.GetAttribute(BookmarkStart.b("", 10));
		if (value == null)
		{
			return;
		}
		// The element is consumed in full before InitializeTokens runs on the saved attribute
		// value.
		xmlReader.ReadOuterXml();
		InitializeTokens(value);
	}
}
